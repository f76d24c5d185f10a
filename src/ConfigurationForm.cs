/*
 * A Windows Forms dialog for serial-link settings, laid out as a grid of text and drop-down
 * columns, five clone buttons and a quantity spinner. Every method except the constructor puts its
 * arguments into an object array and passes it, with a string key, to RuntimeBridge.me(): bcd for
 * methods that return nothing and agw for methods that return a value. The array always starts
 * with the form instance when the method is an instance method, followed by the method's
 * parameters in declaration order. The constructor runs the static InitializeSettings before
 * InitializeComponent. Parameters passed by reference are copied back out of the array afterwards.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

public sealed partial class ConfigurationForm : Form
{
	private int selectedRowIndex;

	private int CurrentCloneIndex;

	private string selectedButton;

	/// <summary>
	/// This field and the eight string fields after it, except valueC, are filled through
	/// InitializeSettings when the form is constructed.
	/// </summary>
	private string stopBitsChoices;

	private string arrDChoices;

	private string startBitsChoices;

	private string wordLengthChoices;

	private string baudRateChoices;

	private string parityChoices;

	private string systemChoices;

	private string valueA;

	private string valueB;

	private string valueC;

	private bool GotoC_alone;

	private string currentValue;

	private string previousValue;

	private IContainer components;

	private DataGridViewTextBoxColumn Column1;

	private DataGridViewTextBoxColumn Column2;

	private DataGridViewTextBoxColumn Column3;

	private DataGridViewComboBoxColumn Column4;

	private DataGridViewComboBoxColumn Column5;

	private DataGridViewComboBoxColumn Column6;

	private DataGridViewComboBoxColumn Column7;

	private DataGridViewComboBoxColumn Column8;

	private DataGridViewComboBoxColumn Column9;

	private DataGridViewComboBoxColumn Column10;

	private TableLayoutPanel tableLayoutPanel1;

	private Button btnClone1;

	private Button btnClone2;

	private Button btnClone3;

	private Button btnClone4;

	private Button btnClone5;

	private TableLayoutPanel tableLayoutPanel2;

	private Label labelClone;

	private Label labelQty;

	private NumericUpDown numericUpDownQty;

	private DataGridView dataGridView;

	public ConfigurationForm()
	{
		// The fields are passed by ref so that the values written into the argument array are
		// stored back into them. This step comes first, so the fields already hold their values
		// before InitializeComponent builds the controls.
		InitializeSettings(ref stopBitsChoices, ref arrDChoices, ref startBitsChoices, ref wordLengthChoices, ref baudRateChoices, ref parityChoices, ref systemChoices, ref valueA, ref valueB);
		InitializeComponent();
	}

	private void ValidButtonsEventHandler(object sender, EventArgs e)
	{
		// The slot order is this, sender, e. The bridge receives the values only by position, so
		// reordering the array changes what the dispatched code sees.
		object[] array = new object[3]
		{
			this,
			sender,
			e
		};
		// bcd is used for calls that return nothing; methods that return a value use agw and cast
		// its result.
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "Jsj$U\\$riU", array);
	}

	private void ShowClone1()
	{
		object[] array = new object[1]
		{
			this
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "\\7`7Z\\$riU", array);
	}

	private void ShowClone2()
	{
		object[] array = new object[1]
		{
			this
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "T4,1;\\$riU", array);
	}

	private void ShowClone3()
	{
		object[] array = new object[1]
		{
			this
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), ".W;c)\\$riU", array);
	}

	private void ShowClone4()
	{
		object[] array = new object[1]
		{
			this
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "mVB8?\\$riU", array);
	}

	private void ShowClone5()
	{
		object[] array = new object[1]
		{
			this
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "6tj$<\\$riU", array);
	}

	private void UpdateGridRows()
	{
		object[] array = new object[1]
		{
			this
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "SQ<2.\\$riU", array);
	}

	private void ReadSettings()
	{
		object[] array = new object[1]
		{
			this
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "JR>jp\\$riU", array);
	}

	private void WriteSettings()
	{
		object[] array = new object[1]
		{
			this
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "##2P8\\$riU", array);
	}

	private void btnClone1_Click(object sender, EventArgs e)
	{
		object[] array = new object[3]
		{
			this,
			sender,
			e
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "%@OW5\\$riU", array);
	}

	private void btnClone2_Click(object sender, EventArgs e)
	{
		object[] array = new object[3]
		{
			this,
			sender,
			e
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "0UT8W\\$riU", array);
	}

	private void btnClone3_Click(object sender, EventArgs e)
	{
		object[] array = new object[3]
		{
			this,
			sender,
			e
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), ",DW\\9\\$riU", array);
	}

	private void btnClone4_Click(object sender, EventArgs e)
	{
		object[] array = new object[3]
		{
			this,
			sender,
			e
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "#)9Op\\$riU", array);
	}

	private void btnClone5_Click(object sender, EventArgs e)
	{
		object[] array = new object[3]
		{
			this,
			sender,
			e
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "0nm$E\\$riU", array);
	}

	private void ConfigurationForm_FormClosed(object sender, FormClosedEventArgs e)
	{
		object[] array = new object[3]
		{
			this,
			sender,
			e
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "Y(F'j\\$riU", array);
	}

	private void dataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
	{
		object[] array = new object[3]
		{
			this,
			sender,
			e
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "6%ZMR\\$riU", array);
	}

	private void dataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
	{
		object[] array = new object[3]
		{
			this,
			sender,
			e
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "m.%Km\\$riU", array);
	}

	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		// msg is a struct, so slot 1 holds a boxed copy. Changes made to the original msg after
		// this line do not reach the array.
		object[] array = new object[3]
		{
			this,
			msg,
			keyData
		};
		try
		{
			// The result is unboxed to bool. A null or non-bool return throws InvalidCastException
			// instead of falling back to the base key handling.
			return (bool)RuntimeBridge.me().agw(RuntimeBridge.mf(), "Kp4#w\\$riU", array);
		}
		finally
		{
			// Running in finally, this copies whatever sits in slot 1 back into the caller's
			// Message even when the call throws. A slot replaced by a non-Message value makes this
			// cast throw.
			msg = (Message)array[1];
		}
	}

	private string GetHelpPage(string page)
	{
		object[] array = new object[2]
		{
			this,
			page
		};
		// A null result casts to a null string; a result of any other type throws
		// InvalidCastException.
		return (string)RuntimeBridge.me().agw(RuntimeBridge.mf(), "f]TZO\\$riU", array);
	}

	private void EnableButtons(int numClones)
	{
		// numClones is boxed as an int, and the dispatched code receives it as slot 1.
		object[] array = new object[2]
		{
			this,
			numClones
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "n)h$e\\$riU", array);
	}

	private void DataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
	{
		object[] array = new object[3]
		{
			this,
			sender,
			e
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "K@dN?\\$riU", array);
	}

	private void DataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
	{
		object[] array = new object[3]
		{
			this,
			sender,
			e
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "i./5E\\$riU", array);
	}

	private void DataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
	{
		object[] array = new object[3]
		{
			this,
			sender,
			e
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "0@dJ>\\$riU", array);
	}

	private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
	{
		object[] array = new object[3]
		{
			this,
			sender,
			e
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "EK7H9\\$riU", array);
	}

	/// <summary>
	/// The bool arrives in slot 1, with no direct call to the base Dispose in this body.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		object[] array = new object[2]
		{
			this,
			disposing
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "S'\\RP\\$riU", array);
	}

	private void InitializeGrid()
	{
		object[] array = new object[1]
		{
			this
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), ";n06E\\$riU", array);
	}

	private static void InitializeSettings(ref string stopBits, ref string arrD, ref string startBits, ref string wordLength, ref string baudRate, ref string parity, ref string system, ref string first, ref string second)
	{
		// Being static, the array has no instance slot. Slots 0 to 8 follow the parameter order,
		// and the finally block below relies on that order.
		object[] args = new object[9]
		{
			stopBits,
			arrD,
			startBits,
			wordLength,
			baudRate,
			parity,
			system,
			first,
			second
		};
		try
		{
			RuntimeBridge.me().bcd(RuntimeBridge.mf(), "EI5.'\\$riU", args);
		}
		finally
		{
			// Each slot is cast back to string whether or not the call succeeded. A null slot
			// yields null, and a non-string slot throws InvalidCastException.
			stopBits = (string)args[0];
			arrD = (string)args[1];
			startBits = (string)args[2];
			wordLength = (string)args[3];
			baudRate = (string)args[4];
			parity = (string)args[5];
			system = (string)args[6];
			first = (string)args[7];
			second = (string)args[8];
		}
	}

	/// <summary>
	/// This runs after the settings fields are filled and receives only the form instance.
	/// </summary>
	private void InitializeComponent()
	{
		object[] array = new object[1]
		{
			this
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "6[H2M\\$riU", array);
	}
}
