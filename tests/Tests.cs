/*
 * xUnit tests that drive the real windows in this process. They set the spinner and grid, close
 * the settings window to save, reopen it to check the reload, and run the device dialog to read
 * its log. They also print to PDF and read the text back with pdftotext. All tests share the one
 * settings.dat beside the test host, so each test first deletes or rewrites it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using JALBETIX.IO.Ports.Protocol_v1;
using Xunit;

public class Tests
{
	static Tests()
	{
		// The test host, not the program, is what Application.StartupPath names here: ship the help page beside it.
		string help = Path.Combine(Application.StartupPath, "help");
		Directory.CreateDirectory(help);
		// Overwriting is allowed so a rerun finds the copy already in place.
		File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "help", "main.txt"), Path.Combine(help, "main.txt"), true);
	}

	private static ConfigurationForm OpenMainWindow(bool withSettings)
	{
		if (!withSettings)
		{
			// With no file, the window starts with one default row.
			File.Delete(ConfigurationForm.SettingsPath);
		}
		ConfigurationForm form = new ConfigurationForm();
		form.Show();
		// Lets the form finish showing before the test touches it.
		Application.DoEvents();
		return form;
	}

	private static T Find<T>(Control form, string name) where T : Control
	{
		// Searches nested controls by Name; an unknown name throws.
		return (T)form.Controls.Find(name, true)[0];
	}

	private static void SaveClones(params string[] valuesA)
	{
		ConfigurationForm form = OpenMainWindow(false);
		Find<NumericUpDown>(form, "numericUpDownQty").Value = valuesA.Length;
		for (int i = 0; i < valuesA.Length; i++)
		{
			Find<DataGridView>(form, "dataGridView")[1, i].Value = valuesA[i];
		}
		// Closing writes the settings file through FormClosed.
		form.Close();
	}

	private static void WaitUntil(Func<bool> condition)
	{
		Stopwatch watch = Stopwatch.StartNew();
		// Pumps messages so the worker's Invoke calls and its completion run on this thread. After
		// 30 seconds it stops without failing, leaving the asserts to decide.
		while (!condition() && watch.Elapsed.TotalSeconds < 30)
		{
			Application.DoEvents();
			System.Threading.Thread.Sleep(20);
		}
	}

	[Fact]
	public void XorStreamHidesTheBytesAndGivesThemBack()
	{
		byte[] plain = Encoding.UTF8.GetBytes("Clone\tValue A\n1\t0\n");
		MemoryStream file = new MemoryStream();
		new XorStream(file, ConfigurationForm.SettingsKey).Write(plain, 0, plain.Length);
		Assert.NotEqual(plain, file.ToArray());
		file.Position = 0;
		byte[] read = new byte[plain.Length];
		new XorStream(file, ConfigurationForm.SettingsKey).Read(read, 0, read.Length);
		Assert.Equal(plain, read);
	}

	[Fact]
	public void QuantitySetsRowsAndEnabledButtons()
	{
		using (ConfigurationForm form = OpenMainWindow(false))
		{
			DataGridView grid = Find<DataGridView>(form, "dataGridView");
			Assert.Equal(1, grid.Rows.Count);
			Find<NumericUpDown>(form, "numericUpDownQty").Value = 4;
			Assert.Equal(4, grid.Rows.Count);
			// The clone number cell holds a string.
			Assert.Equal("4", grid[0, 3].Value);
			Assert.True(Find<Button>(form, "btnClone4").Enabled);
			Assert.False(Find<Button>(form, "btnClone5").Enabled);
			Find<NumericUpDown>(form, "numericUpDownQty").Value = 2;
			Assert.Equal(2, grid.Rows.Count);
			Assert.False(Find<Button>(form, "btnClone3").Enabled);
		}
	}

	[Fact]
	public void CloneButtonSelectsItsRow()
	{
		using (ConfigurationForm form = OpenMainWindow(false))
		{
			Find<NumericUpDown>(form, "numericUpDownQty").Value = 3;
			Find<Button>(form, "btnClone2").PerformClick();
			DataGridView grid = Find<DataGridView>(form, "dataGridView");
			Assert.True(grid.Rows[1].Selected);
			Assert.False(grid.Rows[0].Selected);
			Assert.Equal(SystemColors.Highlight, Find<Button>(form, "btnClone2").BackColor);
			Assert.NotEqual(SystemColors.Highlight, Find<Button>(form, "btnClone1").BackColor);
		}
	}

	[Fact]
	public void EmptyTextCellIsRefused()
	{
		using (ConfigurationForm form = OpenMainWindow(false))
		{
			DataGridView grid = Find<DataGridView>(form, "dataGridView");
			grid.CurrentCell = grid[2, 0];
			grid.BeginEdit(true);
			grid.EditingControl.Text = "";
			// Validation cancels the edit, so the old "0" stays and the row carries an error.
			Assert.False(grid.EndEdit());
			Assert.Equal("0", grid[2, 0].Value);
			Assert.NotEqual("", grid.Rows[0].ErrorText);
		}
	}

	[Fact]
	public void SettingsOutliveTheWindow()
	{
		SaveClones("first", "second");
		using (ConfigurationForm form = OpenMainWindow(true))
		{
			DataGridView grid = Find<DataGridView>(form, "dataGridView");
			// NumericUpDown.Value is a decimal.
			Assert.Equal(2m, Find<NumericUpDown>(form, "numericUpDownQty").Value);
			Assert.Equal(2, grid.Rows.Count);
			Assert.Equal("second", grid[1, 1].Value);
			Assert.False(Find<Button>(form, "btnClone3").Enabled);
		}
	}

	[Fact]
	public void HelpPageTextComesBack()
	{
		using (ConfigurationForm form = OpenMainWindow(false))
		{
			// GetHelpPage is found by name as a non-public instance method.
			MethodInfo getHelpPage = typeof(ConfigurationForm).GetMethod("GetHelpPage", BindingFlags.Instance | BindingFlags.NonPublic);
			Assert.Contains("F5", (string)getHelpPage.Invoke(form, new object[] { "main" }));
		}
	}

	private static string RunDevice(bool cancel)
	{
		using (DeviceProgressForm dialog = new DeviceProgressForm(false))
		{
			dialog.Show();
			Button startButton = Find<Button>(dialog, "startButton");
			// The dialog was built with false, so the run starts only on this click.
			startButton.PerformClick();
			if (cancel)
			{
				// This is clicked right away, before the UI thread pumps again, so the worker's
				// first Report already sees the cancel.
				Find<Button>(dialog, "closeButton").PerformClick();
			}
			WaitUntil(() => startButton.Enabled);
			// Closing while busy was refused, so the dialog is still shown.
			Assert.True(dialog.Visible);
			return Find<TextBox>(dialog, "logTextBox").Text;
		}
	}

	[Fact]
	public void DeviceRunWritesTheSettingsAndVerifies()
	{
		SaveClones("device");
		string log = RunDevice(false);
		Assert.Contains("Verify", log);
		Assert.Contains("succeeded", log);
		Assert.EndsWith("Outcome: Succeeded" + Environment.NewLine, log);
		byte[] data = File.ReadAllBytes(ConfigurationForm.SettingsPath);
		ProSerialPort port = new ProSerialPort(new SerialPortSettings("COM1"));
		port.Open();
		byte[] held = port.Read();
		// ProSerialPort keeps its device bytes in a static stream, so a new port reads what the
		// run wrote. The device may hold more than the file, so only the file's length is
		// compared.
		Assert.Equal(data, new ArraySegment<byte>(held, 0, data.Length));
	}

	[Fact]
	public void DeviceRunFailsWithoutSettingsAndCanBeCancelled()
	{
		File.Delete(ConfigurationForm.SettingsPath);
		string log = RunDevice(false);
		Assert.Contains("No settings", log);
		// Without a settings file, the run fails before any port is opened.
		Assert.DoesNotContain("Open port", log);
		Assert.Contains("Outcome: Failed", log);
		SaveClones("cancel");
		log = RunDevice(true);
		Assert.DoesNotContain("Verify", log);
		Assert.Contains("Outcome: Cancelled", log);
	}

	[Fact]
	public void PrintingThreeClonesGivesOnePageWithTheirValues()
	{
		SaveClones("a1", "a2", "a3");
		// The default printer is expected to put its PDF in this folder; old PDFs are removed so
		// the wait sees only this print's file.
		string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
		Directory.CreateDirectory(folder);
		foreach (string old in Directory.GetFiles(folder, "*.pdf"))
		{
			File.Delete(old);
		}
		new ReportPrinter().Print();
		WaitUntil(() => Directory.GetFiles(folder, "*.pdf").Length > 0);
		// Gives the printer time to finish writing the file after it appears.
		System.Threading.Thread.Sleep(1000);
		Process pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "-layout \"" + Directory.GetFiles(folder, "*.pdf")[0] + "\" -") { RedirectStandardOutput = true, UseShellExecute = false });
		string text = pdftotext.StandardOutput.ReadToEnd();
		// pdftotext separates pages with form feeds, and exactly one page must have text.
		Assert.Single(text.Split(new char[] { '\f' }, StringSplitOptions.RemoveEmptyEntries), page => page.Trim() != "");
		// [^\f] keeps all three clones on that one page, in order.
		Assert.Matches(new Regex(@"Clone:\s+1\s+Value A:\s+a1\s+[^\f]*Clone:\s+2\s+Value A:\s+a2\s+[^\f]*Clone:\s+3\s+Value A:\s+a3\s"), text);
	}
}
