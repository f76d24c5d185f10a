/*
 * Wraps a stream and XORs each byte read or written with the low byte of the key ORed with that
 * byte's absolute position, so reading from the same position undoes an earlier write. Every other
 * Stream member passes straight to the base stream. Both transforms rely on the base stream
 * reporting Position.
 */
using System;
using System.IO;

internal sealed class XorStream : Stream
{
	#region Constructors
	public XorStream(Stream Stream, int SecretKey)
	{
		this._Stream = Stream;
		this._SecretKey = SecretKey;
	}
	#endregion

	#region Fields
	private readonly int _SecretKey;
	#endregion

	#region Base stream
	private Stream _Stream = null;
	public Stream GetBaseStream()
	{
		return this._Stream;
	}
	#endregion

	#region Methods
	/// <summary>
	/// Example: key 0x10 at position 3 gives 0x13. 0x41 XOR 0x13 is 0x52, and XORing 0x52 with 0x13
	/// again restores 0x41.
	/// </summary>
	private byte Obfuscate(byte Cipher, long Position)
	{
		byte
			NewCipher = (byte)(this._SecretKey | Position);

		return (byte)(Cipher ^ NewCipher);
	}
	#endregion

	#region Overridden methods
	#region Stream
	#region Properties
	#region CanRead
	public override bool CanRead
	{
		get { return this.GetBaseStream().CanRead; }
	}
	#endregion

	#region CanSeek
	public override bool CanSeek
	{
		get { return this.GetBaseStream().CanSeek; }
	}
	#endregion

	#region CanWrite
	public override bool CanWrite
	{
		get { return this.GetBaseStream().CanWrite; }
	}
	#endregion

	#region Length
	public override long Length
	{
		get { return this.GetBaseStream().Length; }
	}
	#endregion

	#region Position
	public override long Position
	{
		get { return this.GetBaseStream().Position; }
		set { this.GetBaseStream().Position = value; }
	}
	#endregion
	#endregion

	#region Methods
	#region Flush
	public override void Flush()
	{
		this.GetBaseStream().Flush();
	}
	#endregion

	#region Read
	public override int Read(byte[] buffer, int index, int count)
	{
		var
			offset = this.Position;

		var
			buffer2 = new byte[count];

		var
			count2 = this.GetBaseStream().Read(buffer2, 0, count);

		// Only the count2 bytes actually read are transformed into buffer, starting at index; the
		// rest of the caller's range is left untouched.
		for (var i = 0; i < count2; i++)
			buffer[i + index] = this.Obfuscate(buffer2[i], (offset + i));

		return count2;
	}
	#endregion

	#region Seek
	public override long Seek(long offset, SeekOrigin origin)
	{
		return this.GetBaseStream().Seek(offset, origin);
	}
	#endregion

	#region SetLength
	public override void SetLength(long value)
	{
		this.GetBaseStream().SetLength(value);
	}
	#endregion

	#region Write
	public override void Write(byte[] buffer, int index, int count)
	{			
		// Transforming a copy leaves the caller's buffer unchanged.
		var
			buffer2 = new byte[count];

		Buffer.BlockCopy(buffer, index, buffer2, 0, count);

		var
			offset = this.Position;

		for (var i = 0; i < count; i++)
			buffer2[i] = this.Obfuscate(buffer2[i], (offset + i));

		this.GetBaseStream().Write(buffer2, 0, count);
	}
	#endregion
	#endregion
	#endregion
	#endregion
}
