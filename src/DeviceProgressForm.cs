/*
 * A Windows Forms form holding a progress bar, start and close buttons, a log box, a status label,
 * a BackgroundWorker, a serial-port object and progress counters. Except for the two constructors
 * and GetProgressMaximum, each member puts its receiver and arguments in an object array and
 * passes them, with its own key string, to RuntimeBridge. Members with no result use bcd, and
 * members with a result use agw, casting what comes back to the declared type. Construction fills
 * _recordWriter through InitializeFields and then hands startOnShown to Initialize.
 */
using JALBETIX.IO.Ports.Protocol_v1;
using System;
using System.ComponentModel;
using System.Windows.Forms;

public sealed partial class DeviceProgressForm : Form
{
	private sealed partial class StatusEventArgs : EventArgs
	{
		private string _message;

		private StatusCode _code;

		/// <summary>
		/// Both fields are left to the bridged Initialize, which gets the instance first and then
		/// message and code in that order.
		/// </summary>
		public StatusEventArgs(string message, StatusCode code)
		{
			Initialize(message, code);
		}

		private void Initialize(string message, StatusCode code)
		{
			RuntimeBridge.me().bcd(RuntimeBridge.mf(), "[KX.L\\$riU", new object[] { this, message, code });
		}
	}

	/// <summary>
	/// HandleStatus has exactly this signature, so an instance of this delegate can wrap it.
	/// </summary>
	private delegate bool StatusHandler(object sender, StatusEventArgs e);

	private IContainer components;

	private ProgressBar progressBar;

	private Button startButton;

	private Button closeButton;

	private BackgroundWorker backgroundWorker;

	private TableLayoutPanel tableLayoutPanel;

	private TextBox logTextBox;

	private Label statusLabel;

	private ProSerialPort _serialPort;

	private int _progressValue;

	private int _progressMaximum;

	private RecordWriter _recordWriter;

	private bool _isBusy;

	private bool _isCancelled;

	/// <summary>
	/// InitializeFields is static and gets only the current _recordWriter value, so the field is
	/// set solely through its ref write-back. That happens before Initialize receives the instance.
	/// </summary>
	public DeviceProgressForm(bool startOnShown)
	{
		InitializeFields(ref _recordWriter);
		Initialize(startOnShown);
	}

	protected override void Dispose(bool disposing)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "Wp[@*\\$riU", new object[] { this, disposing });
	}

	private void InitializeComponent()
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "9Z+?K\\$riU", new object[] { this });
	}

	/// <summary>
	/// Unlike its neighbours, this reads the field directly and returns zero until something
	/// assigns _progressMaximum.
	/// </summary>
	private int GetProgressMaximum()
	{
		return _progressMaximum;
	}

	private void HandleFormShown(object sender, EventArgs e)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "*\\b(4\\$riU", new object[] { this, sender, e });
	}

	/// <summary>
	/// Windows Forms reads e.Cancel after this handler returns to decide whether the form stays
	/// open.
	/// </summary>
	private void HandleFormClosing(object sender, FormClosingEventArgs e)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "q`M?s\\$riU", new object[] { this, sender, e });
	}

	private void StartOperation()
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "h);aO\\$riU", new object[] { this });
	}

	private void HandleStartClick(object sender, EventArgs e)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "HU#!K\\$riU", new object[] { this, sender, e });
	}

	private void HandleCloseClick(object sender, EventArgs e)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), ",!NKF\\$riU", new object[] { this, sender, e });
	}

	private void UpdateControls()
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "gGHCK\\$riU", new object[] { this });
	}

	private void ResetControls()
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), ">r/t!\\$riU", new object[] { this });
	}

	private void AppendLog(string value)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "IQY*K\\$riU", new object[] { this, value });
	}

	/// <summary>
	/// The agw result is cast to WorkerResult, so the call must hand back that type or the cast
	/// throws InvalidCastException.
	/// </summary>
	private WorkerResult RunOperation(bool valueIsFilled, BackgroundWorker worker, DoWorkEventArgs e)
	{
		return (WorkerResult)RuntimeBridge.me().agw(RuntimeBridge.mf(), "r8&Qd\\$riU", new object[] { this, valueIsFilled, worker, e });
	}

	/// <summary>
	/// Casting the object result to bool unboxes it, so a null result throws NullReferenceException
	/// and a non-bool throws InvalidCastException. The same holds for Handshake, VerifyData,
	/// CloseConnection and HandleStatus.
	/// </summary>
	private bool OpenConnection(BackgroundWorker worker, DoWorkEventArgs e)
	{
		return (bool)RuntimeBridge.me().agw(RuntimeBridge.mf(), "e2!Vn\\$riU", new object[] { this, worker, e });
	}

	private bool Handshake(BackgroundWorker worker, DoWorkEventArgs e)
	{
		return (bool)RuntimeBridge.me().agw(RuntimeBridge.mf(), "H7=xa\\$riU", new object[] { this, worker, e });
	}

	private void ReadData(BackgroundWorker worker, DoWorkEventArgs e)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "+W%Vs\\$riU", new object[] { this, worker, e });
	}

	private void WriteData(BackgroundWorker worker, DoWorkEventArgs e)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "m1m+>\\$riU", new object[] { this, worker, e });
	}

	private bool VerifyData(BackgroundWorker worker, DoWorkEventArgs e)
	{
		return (bool)RuntimeBridge.me().agw(RuntimeBridge.mf(), "v3(Lz\\$riU", new object[] { this, worker, e });
	}

	private bool CloseConnection()
	{
		return (bool)RuntimeBridge.me().agw(RuntimeBridge.mf(), "c9)Tb\\$riU", new object[] { this });
	}

	/// <summary>
	/// This has the DoWorkEventHandler signature. When attached to a BackgroundWorker it runs on a
	/// pool thread, while ProgressChanged and RunWorkerCompleted are normally raised on the thread
	/// that started the worker.
	/// </summary>
	private void HandleDoWork(object sender, DoWorkEventArgs e)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "FqD-l\\$riU", new object[] { this, sender, e });
	}

	private void HandleRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "QQ3KD\\$riU", new object[] { this, sender, e });
	}

	private void HandleProgressChanged(object sender, ProgressChangedEventArgs e)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "'-\"Ei\\$riU", new object[] { this, sender, e });
	}

	private bool HandleStatus(object sender, StatusEventArgs e)
	{
		return (bool)RuntimeBridge.me().agw(RuntimeBridge.mf(), "s5@Jm\\$riU", new object[] { this, sender, e });
	}

	/// <summary>
	/// The current field value is boxed into args[0] and read back in finally, so the ref field
	/// receives whatever the call left there, even when it throws.
	/// </summary>
	private static void InitializeFields(ref RecordWriter recordWriter)
	{
		object[] args = new object[] { recordWriter };
		try
		{
			RuntimeBridge.me().bcd(RuntimeBridge.mf(), "MXS$`\\$riU", args);
		}
		finally
		{
			recordWriter = (RecordWriter)args[0];
		}
	}

	private void Initialize(bool startOnShown)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "+n)nL\\$riU", new object[] { this, startOnShown });
	}
}
