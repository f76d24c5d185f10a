/*
 * Builds the clone settings window. It has a grid with one row per clone (number, two required
 * text values, seven list choices), a quantity spinner that sets the row count and enables the
 * matching Clone buttons, and buttons or clone-number clicks that highlight and select a row. The
 * grid is filled from settings.dat when the form is built and written back when it closes, as a
 * header line and one tab-separated line per row through XorStream. F1 shows help, F5 saves and
 * opens the device dialog, and Ctrl+P saves and prints.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

public sealed partial class ConfigurationForm
{
	/// <summary>
	/// The file sits beside the executable, and the device dialog and the report printer read this
	/// same path.
	/// </summary>
	internal static readonly string SettingsPath = Path.Combine(Application.StartupPath, "settings.dat");

	/// <summary>
	/// Every reader and the writer pass this same key to XorStream; the tests show bytes written
	/// with it read back unchanged with it.
	/// </summary>
	internal const int SettingsKey = 90;

	/// <summary>
	/// These lists are comma-separated, in the form InitializeGrid splits on ','; an item holding a
	/// comma would split in two.
	/// </summary>
	[Body("EI5.'\\$riU")]
	private static void InitializeSettingsBody(ref string stopBits, ref string arrD, ref string startBits, ref string wordLength, ref string baudRate, ref string parity, ref string system, ref string first, ref string second)
	{
		stopBits = "1,1.5,2";
		arrD = "0,1,2,3";
		startBits = "1,2";
		wordLength = "5,6,7,8";
		baudRate = "1200,2400,4800,9600,19200,38400,57600,115200";
		parity = "None,Odd,Even,Mark,Space";
		system = "A,B,C,D";
		first = "0";
		second = "0";
	}

	[Body("6[H2M\\$riU")]
	private void InitializeComponentBody()
	{
		components = new Container();
		tableLayoutPanel1 = new TableLayoutPanel();
		tableLayoutPanel2 = new TableLayoutPanel();
		labelClone = new Label();
		btnClone1 = new Button();
		btnClone2 = new Button();
		btnClone3 = new Button();
		btnClone4 = new Button();
		btnClone5 = new Button();
		labelQty = new Label();
		numericUpDownQty = new NumericUpDown();
		dataGridView = new DataGridView();
		Column1 = new DataGridViewTextBoxColumn();
		Column2 = new DataGridViewTextBoxColumn();
		Column3 = new DataGridViewTextBoxColumn();
		Column4 = new DataGridViewComboBoxColumn();
		Column5 = new DataGridViewComboBoxColumn();
		Column6 = new DataGridViewComboBoxColumn();
		Column7 = new DataGridViewComboBoxColumn();
		Column8 = new DataGridViewComboBoxColumn();
		Column9 = new DataGridViewComboBoxColumn();
		Column10 = new DataGridViewComboBoxColumn();

		tableLayoutPanel1.Name = "tableLayoutPanel1";
		tableLayoutPanel1.Dock = DockStyle.Fill;
		tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
		tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 0);
		tableLayoutPanel1.Controls.Add(dataGridView, 0, 1);

		tableLayoutPanel2.Name = "tableLayoutPanel2";
		tableLayoutPanel2.AutoSize = true;
		tableLayoutPanel2.Dock = DockStyle.Fill;
		tableLayoutPanel2.ColumnCount = 8;
		tableLayoutPanel2.Controls.AddRange(new Control[] { labelClone, btnClone1, btnClone2, btnClone3, btnClone4, btnClone5, labelQty, numericUpDownQty });

		labelClone.Name = "labelClone";
		labelClone.Text = "Clone:";
		labelClone.Anchor = AnchorStyles.Left;
		labelClone.AutoSize = true;
		btnClone1.Name = "btnClone1";
		btnClone1.Text = "Clone 1";
		btnClone1.Click += btnClone1_Click;
		btnClone2.Name = "btnClone2";
		btnClone2.Text = "Clone 2";
		btnClone2.Click += btnClone2_Click;
		btnClone3.Name = "btnClone3";
		btnClone3.Text = "Clone 3";
		btnClone3.Click += btnClone3_Click;
		btnClone4.Name = "btnClone4";
		btnClone4.Text = "Clone 4";
		btnClone4.Click += btnClone4_Click;
		btnClone5.Name = "btnClone5";
		btnClone5.Text = "Clone 5";
		btnClone5.Click += btnClone5_Click;
		labelQty.Name = "labelQty";
		labelQty.Text = "Quantity:";
		labelQty.Anchor = AnchorStyles.Left;
		labelQty.AutoSize = true;
		numericUpDownQty.Name = "numericUpDownQty";
		numericUpDownQty.Minimum = 1;
		// Five matches the five Clone buttons. EnableButtons and ShowClone look up "btnClone" + n
		// up to this Maximum, so a larger value finds no control for the extra numbers.
		numericUpDownQty.Maximum = 5;
		numericUpDownQty.ValueChanged += ValidButtonsEventHandler;

		DataGridViewColumn[] columns = new DataGridViewColumn[] { Column1, Column2, Column3, Column4, Column5, Column6, Column7, Column8, Column9, Column10 };
		// The header texts become the first line of the settings file and the labels of the
		// printed report. Columns 3 to 9 are the list columns InitializeGrid fills in this order.
		string[] headers = new string[] { "Clone", "Value A", "Value B", "Stop bits", "arrD", "Start bits", "Word length", "Baud rate", "Parity", "System" };
		for (int i = 0; i < columns.Length; i++)
		{
			columns[i].Name = "Column" + (i + 1);
			columns[i].HeaderText = headers[i];
		}
		// Clone numbers are generated by UpdateGridRows, so the user cannot edit them.
		Column1.ReadOnly = true;
		dataGridView.Name = "dataGridView";
		dataGridView.Dock = DockStyle.Fill;
		// Rows come and go only through the quantity spinner.
		dataGridView.AllowUserToAddRows = false;
		dataGridView.AllowUserToDeleteRows = false;
		dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
		dataGridView.Columns.AddRange(columns);
		dataGridView.CellContentClick += dataGridView_CellContentClick;
		dataGridView.DataError += dataGridView_DataError;
		dataGridView.EditingControlShowing += DataGridView_EditingControlShowing;
		dataGridView.CellValidating += DataGridView_CellValidating;
		dataGridView.CellValueChanged += dataGridView_CellValueChanged;

		Name = "ConfigurationForm";
		Text = "Clone settings";
		ClientSize = new Size(1000, 300);
		// Made here, as Mono would make it on the first list edit and blank the cell being edited.
		BindingContext = new BindingContext();
		Controls.Add(tableLayoutPanel1);
		FormClosed += ConfigurationForm_FormClosed;
		// The lists must be filled before ReadSettings adds rows, because list cells need values
		// among those items and new rows take Items[0].
		InitializeGrid();
		ReadSettings();
	}

	[Body(";n06E\\$riU")]
	private void InitializeGridBody()
	{
		// The order must match list columns 3 to 9, Stop bits through System.
		string[] lists = new string[] { stopBitsChoices, arrDChoices, startBitsChoices, wordLengthChoices, baudRateChoices, parityChoices, systemChoices };
		for (int i = 0; i < lists.Length; i++)
		{
			((DataGridViewComboBoxColumn)dataGridView.Columns[i + 3]).Items.AddRange(lists[i].Split(','));
		}
	}

	[Body("Jsj$U\\$riU")]
	private void ValidButtonsEventHandlerBody(object sender, EventArgs e)
	{
		EnableButtons((int)numericUpDownQty.Value);
		UpdateGridRows();
	}

	[Body("n)h$e\\$riU")]
	private void EnableButtonsBody(int numClones)
	{
		// With numClones 3, buttons 1 to 3 are enabled and buttons 4 and 5 are disabled.
		for (int n = 1; n <= numericUpDownQty.Maximum; n++)
		{
			tableLayoutPanel2.Controls["btnClone" + n].Enabled = n <= numClones;
		}
	}

	[Body("SQ<2.\\$riU")]
	private void UpdateGridRowsBody()
	{
		int quantity = (int)numericUpDownQty.Value;
		// Removing at index quantity again and again drops rows from the end: going from 4 rows to
		// 2 removes rows 3 and 4 along with their edits.
		while (dataGridView.Rows.Count > quantity)
		{
			dataGridView.Rows.RemoveAt(quantity);
		}
		while (dataGridView.Rows.Count < quantity)
		{
			// A new row is numbered Count + 1, gets the two text defaults and, in the loop below,
			// the first item of each list column.
			object[] cells = new object[] { (dataGridView.Rows.Count + 1).ToString(), valueA, valueB, null, null, null, null, null, null, null };
			for (int c = 3; c < cells.Length; c++)
			{
				cells[c] = ((DataGridViewComboBoxColumn)dataGridView.Columns[c]).Items[0];
			}
			dataGridView.Rows.Add(cells);
		}
	}

	[Body("%@OW5\\$riU")]
	private void btnClone1_ClickBody(object sender, EventArgs e)
	{
		ShowClone1();
	}

	[Body("0UT8W\\$riU")]
	private void btnClone2_ClickBody(object sender, EventArgs e)
	{
		ShowClone2();
	}

	[Body(",DW\\9\\$riU")]
	private void btnClone3_ClickBody(object sender, EventArgs e)
	{
		ShowClone3();
	}

	[Body("#)9Op\\$riU")]
	private void btnClone4_ClickBody(object sender, EventArgs e)
	{
		ShowClone4();
	}

	[Body("0nm$E\\$riU")]
	private void btnClone5_ClickBody(object sender, EventArgs e)
	{
		ShowClone5();
	}

	[Body("\\7`7Z\\$riU")]
	private void ShowClone1Body()
	{
		ShowClone(1);
	}

	[Body("T4,1;\\$riU")]
	private void ShowClone2Body()
	{
		ShowClone(2);
	}

	[Body(".W;c)\\$riU")]
	private void ShowClone3Body()
	{
		ShowClone(3);
	}

	[Body("mVB8?\\$riU")]
	private void ShowClone4Body()
	{
		ShowClone(4);
	}

	[Body("6tj$<\\$riU")]
	private void ShowClone5Body()
	{
		ShowClone(5);
	}

	private void ShowClone(int clone)
	{
		CurrentCloneIndex = clone;
		// Clone n is row n - 1; its button is enabled only while that row exists.
		selectedRowIndex = clone - 1;
		selectedButton = "btnClone" + clone;
		for (int n = 1; n <= numericUpDownQty.Maximum; n++)
		{
			Control button = tableLayoutPanel2.Controls["btnClone" + n];
			button.BackColor = button.Name == selectedButton ? SystemColors.Highlight : SystemColors.Control;
		}
		dataGridView.ClearSelection();
		dataGridView.Rows[selectedRowIndex].Selected = true;
	}

	[Body("6%ZMR\\$riU")]
	private void dataGridView_CellContentClickBody(object sender, DataGridViewCellEventArgs e)
	{
		// Column 0 holds the clone number, and RowIndex -1 is the header row.
		if (e.ColumnIndex == 0 && e.RowIndex >= 0)
		{
			ShowClone(e.RowIndex + 1);
		}
	}

	[Body("i./5E\\$riU")]
	private void DataGridView_CellContentClickBody(object sender, DataGridViewCellEventArgs e)
	{
		dataGridView_CellContentClick(sender, e);
	}

	[Body("0@dJ>\\$riU")]
	private void DataGridView_CellValidatingBody(object sender, DataGridViewCellValidatingEventArgs e)
	{
		// Only Value A and Value B must be filled. Cancelling keeps the editor open and the old
		// value, and any cell that passes clears the row's error text.
		bool isEmpty = (e.ColumnIndex == 1 || e.ColumnIndex == 2) && string.IsNullOrEmpty(Convert.ToString(e.FormattedValue));
		dataGridView.Rows[e.RowIndex].ErrorText = isEmpty ? "A value is required." : "";
		e.Cancel = isEmpty;
	}

	[Body("EK7H9\\$riU")]
	private void dataGridView_CellValueChangedBody(object sender, DataGridViewCellEventArgs e)
	{
		// RowIndex -1 is a header change, which has no cell value to read.
		if (e.RowIndex >= 0)
		{
			currentValue = Convert.ToString(dataGridView[e.ColumnIndex, e.RowIndex].Value);
		}
	}

	[Body("K@dN?\\$riU")]
	private void DataGridView_EditingControlShowingBody(object sender, DataGridViewEditingControlShowingEventArgs e)
	{
		ComboBox list = e.Control as ComboBox;
		if (list != null)
		{
			// The grid can show the same editing control for other cells, so removing the handler
			// first keeps at most one subscription.
			list.SelectionChangeCommitted -= ListCell_SelectionChangeCommitted;
			list.SelectionChangeCommitted += ListCell_SelectionChangeCommitted;
		}
	}

	private void ListCell_SelectionChangeCommitted(object sender, EventArgs e)
	{
		// Committing on pick makes CellValueChanged fire at once, not when the cell loses focus.
		dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
	}

	[Body("m.%Km\\$riU")]
	private void dataGridView_DataErrorBody(object sender, DataGridViewDataErrorEventArgs e)
	{
		// A value the column cannot take, such as a list item not among its choices, is marked on
		// its cell instead of raising the grid's exception.
		dataGridView[e.ColumnIndex, e.RowIndex].ErrorText = e.Exception.Message;
		e.ThrowException = false;
	}

	[Body("JR>jp\\$riU")]
	private void ReadSettingsBody()
	{
		if (File.Exists(SettingsPath))
		{
			using (FileStream file = File.OpenRead(SettingsPath))
			using (StreamReader reader = new StreamReader(new XorStream(file, SettingsKey)))
			{
				reader.ReadLine();
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					// Fields land in columns by position, so the file's field order must match the
					// grid's column order.
					dataGridView.Rows.Add(line.Split('\t'));
				}
			}
			// Value must stay within 1 to 5, so the file is expected to hold one to five rows; if
			// ValueChanged fires, UpdateGridRows finds the count already matching.
			numericUpDownQty.Value = dataGridView.Rows.Count;
		}
		// This is called directly because ValueChanged does not fire when the value is unchanged,
		// as with one saved row or no file. With no file it adds the first default row.
		ValidButtonsEventHandler(numericUpDownQty, EventArgs.Empty);
	}

	[Body("##2P8\\$riU")]
	private void WriteSettingsBody()
	{
		using (FileStream file = new FileStream(SettingsPath, FileMode.Create))
		using (StreamWriter writer = new StreamWriter(new XorStream(file, SettingsKey)))
		{
			string[] cells = new string[dataGridView.Columns.Count];
			for (int c = 0; c < cells.Length; c++)
			{
				cells[c] = dataGridView.Columns[c].HeaderText;
			}
			writer.WriteLine(string.Join("\t", cells));
			foreach (DataGridViewRow row in dataGridView.Rows)
			{
				for (int c = 0; c < cells.Length; c++)
				{
					// An empty cell is written as an empty field; a tab inside a value would shift
					// the later fields when the file is read back.
					cells[c] = Convert.ToString(row.Cells[c].Value);
				}
				writer.WriteLine(string.Join("\t", cells));
			}
		}
	}

	[Body("Y(F'j\\$riU")]
	private void ConfigurationForm_FormClosedBody(object sender, FormClosedEventArgs e)
	{
		WriteSettings();
	}

	[Body("Kp4#w\\$riU")]
	private bool ProcessCmdKeyBody(ref Message msg, Keys keyData)
	{
		if (keyData == Keys.F1)
		{
			// F1 reads help/main.txt beside the executable, and File.ReadAllText throws if the
			// file is missing. Returning true marks the key as handled.
			MessageBox.Show(this, GetHelpPage("main"), Text);
			return true;
		}
		if (keyData == Keys.F5)
		{
			// The settings are saved first because the device dialog reads the settings file, not
			// the grid; true makes the dialog start as soon as it is shown.
			WriteSettings();
			using (DeviceProgressForm form = new DeviceProgressForm(true))
			{
				form.ShowDialog(this);
			}
			return true;
		}
		// Only Ctrl+P exactly is matched; Ctrl+Shift+P falls through to the base handling.
		if (keyData == (Keys.Control | Keys.P))
		{
			// The settings are saved first because the report is built from the file.
			WriteSettings();
			new ReportPrinter().Print();
			return true;
		}
		return base.ProcessCmdKey(ref msg, keyData);
	}

	[Body("f]TZO\\$riU")]
	private string GetHelpPageBody(string page)
	{
		return File.ReadAllText(Path.Combine(Application.StartupPath, "help", page + ".txt"));
	}

	[Body("S'\\RP\\$riU")]
	private void DisposeBody(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
}
