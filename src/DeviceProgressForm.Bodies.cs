/*
 * Writes the settings file to a device through ProSerialPort on a BackgroundWorker: open,
 * handshake, read, write record by record, read back and compare, then close. Each step's status
 * passes through Report, which runs HandleStatus on the UI thread with Invoke and logs it. Report
 * returns false once a cancel is asked, so the next step is skipped. _isBusy blocks a second
 * start, turns Close into Cancel, and makes closing while busy a cancel request instead.
 */
using JALBETIX.IO.Ports.Protocol_v1;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

public sealed partial class DeviceProgressForm
{
	private sealed partial class StatusEventArgs
	{
		[Body("[KX.L\\$riU")]
		private void InitializeBody(string message, StatusCode code)
		{
			_message = message;
			_code = code;
		}

		public string GetMessage()
		{
			return _message;
		}

		public StatusCode GetCode()
		{
			return _code;
		}
	}

	[Body("MXS$`\\$riU")]
	private static void InitializeFieldsBody(ref RecordWriter recordWriter)
	{
		recordWriter = new RecordWriter();
	}

	[Body("+n)nL\\$riU")]
	private void InitializeBody(bool startOnShown)
	{
		InitializeComponent();
		// True starts the run as soon as the dialog is shown, as F5 in the settings window asks;
		// false waits for Start.
		if (startOnShown)
		{
			Shown += HandleFormShown;
		}
	}

	[Body("9Z+?K\\$riU")]
	private void InitializeComponentBody()
	{
		components = new Container();
		tableLayoutPanel = new TableLayoutPanel();
		progressBar = new ProgressBar();
		statusLabel = new Label();
		logTextBox = new TextBox();
		startButton = new Button();
		closeButton = new Button();
		backgroundWorker = new BackgroundWorker();

		tableLayoutPanel.Name = "tableLayoutPanel";
		tableLayoutPanel.Dock = DockStyle.Fill;
		tableLayoutPanel.ColumnCount = 2;
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		tableLayoutPanel.Controls.Add(progressBar, 0, 0);
		tableLayoutPanel.SetColumnSpan(progressBar, 2);
		tableLayoutPanel.Controls.Add(statusLabel, 0, 1);
		tableLayoutPanel.SetColumnSpan(statusLabel, 2);
		tableLayoutPanel.Controls.Add(logTextBox, 0, 2);
		tableLayoutPanel.SetColumnSpan(logTextBox, 2);
		tableLayoutPanel.Controls.Add(startButton, 0, 3);
		tableLayoutPanel.Controls.Add(closeButton, 1, 3);

		progressBar.Name = "progressBar";
		progressBar.Dock = DockStyle.Fill;
		statusLabel.Name = "statusLabel";
		statusLabel.AutoSize = true;
		logTextBox.Name = "logTextBox";
		logTextBox.Dock = DockStyle.Fill;
		logTextBox.Multiline = true;
		logTextBox.ReadOnly = true;
		logTextBox.ScrollBars = ScrollBars.Vertical;
		startButton.Name = "startButton";
		startButton.Text = "Start";
		startButton.Anchor = AnchorStyles.Right;
		startButton.Click += HandleStartClick;
		closeButton.Name = "closeButton";
		closeButton.Text = "Close";
		closeButton.Anchor = AnchorStyles.Left;
		closeButton.Click += HandleCloseClick;

		// ReportProgress and CancelAsync throw unless these flags are set.
		backgroundWorker.WorkerReportsProgress = true;
		backgroundWorker.WorkerSupportsCancellation = true;
		backgroundWorker.DoWork += HandleDoWork;
		backgroundWorker.ProgressChanged += HandleProgressChanged;
		backgroundWorker.RunWorkerCompleted += HandleRunWorkerCompleted;

		Name = "DeviceProgressForm";
		Text = "Writing to the device";
		ClientSize = new Size(500, 350);
		Controls.Add(tableLayoutPanel);
		FormClosing += HandleFormClosing;
	}

	[Body("Wp[@*\\$riU")]
	private void DisposeBody(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	[Body("*\\b(4\\$riU")]
	private void HandleFormShownBody(object sender, EventArgs e)
	{
		StartOperation();
	}

	[Body("HU#!K\\$riU")]
	private void HandleStartClickBody(object sender, EventArgs e)
	{
		StartOperation();
	}

	[Body("h);aO\\$riU")]
	private void StartOperationBody()
	{
		// A second Start while a run is going does nothing.
		if (_isBusy)
		{
			return;
		}
		_isBusy = true;
		ResetControls();
		UpdateControls();
		bool valueIsFilled = false;
		// At least one line after the header means there is at least one clone to write. The check
		// runs here on the UI thread, and its answer becomes the worker's argument.
		if (File.Exists(ConfigurationForm.SettingsPath))
		{
			using (FileStream file = File.OpenRead(ConfigurationForm.SettingsPath))
			using (StreamReader reader = new StreamReader(new XorStream(file, ConfigurationForm.SettingsKey)))
			{
				reader.ReadLine();
				valueIsFilled = reader.ReadLine() != null;
			}
		}
		backgroundWorker.RunWorkerAsync(valueIsFilled);
	}

	[Body(">r/t!\\$riU")]
	private void ResetControlsBody()
	{
		_isCancelled = false;
		_progressValue = 0;
		progressBar.Value = 0;
		statusLabel.Text = "";
		logTextBox.Clear();
	}

	[Body("gGHCK\\$riU")]
	private void UpdateControlsBody()
	{
		startButton.Enabled = !_isBusy;
		closeButton.Text = _isBusy ? "Cancel" : "Close";
	}

	[Body("IQY*K\\$riU")]
	private void AppendLogBody(string value)
	{
		logTextBox.AppendText(value + Environment.NewLine);
	}

	[Body("FqD-l\\$riU")]
	private void HandleDoWorkBody(object sender, DoWorkEventArgs e)
	{
		// This runs on the worker thread. The returned value reaches HandleRunWorkerCompleted as
		// e.Result, and a thrown exception reaches it as e.Error.
		e.Result = RunOperation((bool)e.Argument, (BackgroundWorker)sender, e);
	}

	[Body("r8&Qd\\$riU")]
	private WorkerResult RunOperationBody(bool valueIsFilled, BackgroundWorker worker, DoWorkEventArgs e)
	{
		if (!valueIsFilled)
		{
			Report("No settings to write: " + ConfigurationForm.SettingsPath + " holds no clone.", StatusCode.Failure);
			return WorkerResult.Failed;
		}
		bool isVerified = false;
		try
		{
			// Each step runs only if the one before it succeeded and was not cancelled; the port
			// is closed in finally even when a step throws.
			if (OpenConnection(worker, e) && Handshake(worker, e))
			{
				ReadData(worker, e);
				if (!_isCancelled)
				{
					WriteData(worker, e);
				}
				// Verify runs even after a failed write, so a partial write ends as a verify
				// failure.
				isVerified = !_isCancelled && VerifyData(worker, e);
			}
		}
		finally
		{
			CloseConnection();
		}
		// Cancel wins over both success and failure.
		if (_isCancelled)
		{
			return WorkerResult.Cancelled;
		}
		return isVerified ? WorkerResult.Succeeded : WorkerResult.Failed;
	}

	private bool Report(string message, StatusCode code)
	{
		// Invoke blocks the worker until the UI thread runs HandleStatus, whose answer is false
		// once the run is cancelled.
		return (bool)Invoke(new StatusHandler(HandleStatus), this, new StatusEventArgs(message, code));
	}

	[Body("e2!Vn\\$riU")]
	private bool OpenConnectionBody(BackgroundWorker worker, DoWorkEventArgs e)
	{
		_serialPort = new ProSerialPort(new SerialPortSettings("COM1"));
		StatusCode code = _serialPort.Open();
		// The status is logged whatever the code, and then only Success counts.
		return Report("Open port " + _serialPort, code) && code == StatusCode.Success;
	}

	[Body("H7=xa\\$riU")]
	private bool HandshakeBody(BackgroundWorker worker, DoWorkEventArgs e)
	{
		StatusCode code = _serialPort.Handshake();
		return Report("Handshake", code) && code == StatusCode.Success;
	}

	[Body("+W%Vs\\$riU")]
	private void ReadDataBody(BackgroundWorker worker, DoWorkEventArgs e)
	{
		Report("Read: the device holds " + _serialPort.Read().Length + " bytes", StatusCode.Success);
	}

	[Body("m1m+>\\$riU")]
	private void WriteDataBody(BackgroundWorker worker, DoWorkEventArgs e)
	{
		// These are the file's bytes as stored on disk, not the text read through XorStream.
		byte[] data = File.ReadAllBytes(ConfigurationForm.SettingsPath);
		// The count rounds up: a 40-byte file with 16-byte records gives 3 records, the last one
		// holding 8 bytes.
		_progressMaximum = _recordWriter.GetRecordCount(data.Length);
		for (int record = 0; record < _progressMaximum; record++)
		{
			StatusCode code = _recordWriter.Write(_serialPort, data, record);
			_progressValue = record + 1;
			worker.ReportProgress(_progressValue);
			/// <summary>
			/// The loop stops at the first failed record or on cancel.
			/// </summary>
			if (!Report("Write record " + _progressValue + " of " + _progressMaximum, code) || code != StatusCode.Success)
			{
				return;
			}
		}
	}

	[Body("v3(Lz\\$riU")]
	private bool VerifyDataBody(BackgroundWorker worker, DoWorkEventArgs e)
	{
		byte[] data = File.ReadAllBytes(ConfigurationForm.SettingsPath);
		byte[] held = _serialPort.Read();
		// The device may hold more bytes than the file from an earlier, longer write, so only the
		// first data.Length bytes are compared; holding fewer bytes fails.
		bool isSame = held.Length >= data.Length;
		for (int i = 0; isSame && i < data.Length; i++)
		{
			isSame = held[i] == data[i];
		}
		StatusCode code = isSame ? StatusCode.Success : StatusCode.Failure;
		return Report("Verify " + data.Length + " bytes: " + (isSame ? "succeeded" : "failed"), code) && isSame;
	}

	[Body("c9)Tb\\$riU")]
	private bool CloseConnectionBody()
	{
		// With no port held it returns false without reporting; clearing the field below makes a
		// second call do the same.
		if (_serialPort == null)
		{
			return false;
		}
		_serialPort.Close();
		_serialPort = null;
		return Report("Close port", StatusCode.Success);
	}

	[Body("s5@Jm\\$riU")]
	private bool HandleStatusBody(object sender, StatusEventArgs e)
	{
		AppendLog(e.GetCode() + ": " + e.GetMessage());
		statusLabel.Text = e.GetMessage();
		// This answer is what Report hands back to the worker.
		return !_isCancelled;
	}

	[Body("'-\"Ei\\$riU")]
	private void HandleProgressChangedBody(object sender, ProgressChangedEventArgs e)
	{
		// Maximum is set before Value because a Value above Maximum throws. ProgressPercentage
		// carries the record count here, not a percent.
		progressBar.Maximum = GetProgressMaximum();
		progressBar.Value = e.ProgressPercentage;
	}

	[Body("QQ3KD\\$riU")]
	private void HandleRunWorkerCompletedBody(object sender, RunWorkerCompletedEventArgs e)
	{
		_isBusy = false;
		// The log gets the WorkerResult name, or the exception message when the worker threw.
		AppendLog("Outcome: " + (e.Error != null ? e.Error.Message : e.Result));
		UpdateControls();
	}

	[Body(",!NKF\\$riU")]
	private void HandleCloseClickBody(object sender, EventArgs e)
	{
		// Close goes through HandleFormClosing, which turns it into a cancel while a run is busy.
		Close();
	}

	[Body("q`M?s\\$riU")]
	private void HandleFormClosingBody(object sender, FormClosingEventArgs e)
	{
		if (_isBusy)
		{
			// The dialog stays open and can be closed once RunWorkerCompleted clears _isBusy.
			e.Cancel = true;
			_isCancelled = true;
			backgroundWorker.CancelAsync();
		}
	}
}
