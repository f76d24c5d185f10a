// Stand-in for the protocol library JALBETIX.IO.Ports.Protocol_v1, which can't be had here.
// No serial port is opened: the device behind ProSerialPort is a plain stand-in held in memory,
// which answers the handshake, keeps what is written and gives it back when read.
using System;
using System.IO;

namespace JALBETIX.IO.Ports.Protocol_v1
{
	public enum StatusCode
	{
		Success,
		Failure
	}

	internal sealed class ProSerialPort
	{
		private static readonly MemoryStream _device = new MemoryStream();

		private readonly SerialPortSettings _settings;

		private bool _isOpen;

		public ProSerialPort(SerialPortSettings settings)
		{
			_settings = settings;
		}

		public StatusCode Open()
		{
			_isOpen = true;
			return StatusCode.Success;
		}

		public StatusCode Handshake()
		{
			return _isOpen ? StatusCode.Success : StatusCode.Failure;
		}

		public byte[] Read()
		{
			return _isOpen ? _device.ToArray() : new byte[0];
		}

		public StatusCode Write(int address, byte[] buffer, int offset, int count)
		{
			if (!_isOpen)
			{
				return StatusCode.Failure;
			}
			_device.Position = address;
			_device.Write(buffer, offset, count);
			return StatusCode.Success;
		}

		public void Close()
		{
			_isOpen = false;
		}

		public override string ToString()
		{
			return _settings.GetPortName() + ", " + _settings.BaudRate() + " baud, " + _settings.DataBits() + " data bits, parity " + _settings.Parity() + ", stop bits " + _settings.StopBits() + ", timeout " + _settings.ReadTimeout() + " ms";
		}
	}

	internal sealed class RecordWriter
	{
		private const int RecordSize = 16;

		public int GetRecordCount(int length)
		{
			return (length + RecordSize - 1) / RecordSize;
		}

		public StatusCode Write(ProSerialPort port, byte[] data, int record)
		{
			int offset = record * RecordSize;
			return port.Write(offset, data, offset, Math.Min(RecordSize, data.Length - offset));
		}
	}
}
