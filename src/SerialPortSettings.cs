/*
 * Holds a serial port name and reports fixed line settings: 4800 baud, 8 data bits, no parity, one
 * stop bit and a read timeout of 300. Only the port name can change.
 */
using System.IO.Ports;

internal sealed partial class SerialPortSettings
{
	private string SerialPortName;

	public SerialPortSettings(string portName)
	{
		// The constructor does not assign SerialPortName itself; it passes the instance and
		// portName to Initialize.
		Initialize(portName);
	}

	public string GetPortName()
	{
		return SerialPortName;
	}

	public void SetPortName(string value)
	{
		// Any value, including null or an empty string, is stored without checks.
		SerialPortName = value;
	}

	public int BaudRate()
	{
		return 4800;
	}

	public int DataBits()
	{
		return 8;
	}

	public Parity Parity()
	{
		return System.IO.Ports.Parity.None;
	}

	public StopBits StopBits()
	{
		return System.IO.Ports.StopBits.One;
	}

	public int ReadTimeout()
	{
		return 300;
	}

	private void Initialize(string portName)
	{
		object[] array = new object[2]
		{
			this,
			portName
		};
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "'[X7s\\$riU", array);
	}
}
