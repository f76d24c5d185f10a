internal sealed partial class SerialPortSettings
{
	/// <summary>
	/// Keeps the port name given, such as "COM1" from OpenConnection.
	/// </summary>
	[Body("'[X7s\\$riU")]
	private void InitializeBody(string portName)
	{
		SerialPortName = portName;
	}
}
