/*
 * Holds one byte array with a read cursor and a write cursor, used to build and parse binary
 * messages. Set methods append at _wr_ptr through BitConverter, so multi-byte values use the
 * machine's byte order. Get methods read at _rd_ptr and advance it through rd_ptr. length() is the
 * unread span between the cursors, and crunch slides that span back to index 0 to free room at the
 * end. Strings and nested buffers carry a two-byte length prefix.
 */
using System;
using System.Text;

public class LorbeVioBuffer
{
	/// <summary>
	/// The cap on capacity and on both cursors; 1048576 is 1024 × 1024.
	/// </summary>
	public const int MAX_SIZE = 1048576;
	public int _rd_ptr;		//current position of read
	public int _wr_ptr;		//current position of write
	public int _capacity;	//size of tHe buffer
	public DateTime _recv_msg_time;//time for received
	public byte[] _buffer;

	public LorbeVioBuffer()
	{
		int msgLen = 512;
		init(msgLen);
	}

	public LorbeVioBuffer(int msgLen)
	{
		init(msgLen);
	}

	public void reset() {
		_rd_ptr = 0;
		_wr_ptr = 0;
	}

	/// <summary>
	/// Larger requests are clamped to MAX_SIZE; the array is zero-filled and both cursors reset, so
	/// init also discards any content.
	/// </summary>
	public void init(int msgLen)
	{
		if (msgLen > MAX_SIZE){
			msgLen = MAX_SIZE;
		}

		_buffer = new byte[msgLen];
		_capacity = msgLen;
		if(_buffer != null){
			for(var i=0;i<msgLen;i++){
				_buffer[i] = 0;
			}
		}

		_rd_ptr = 0;
		_wr_ptr = 0;
	}
	
	/// <summary>
	/// The comparison is strict, so filling to exactly the capacity is refused: capacity 10,
	/// _wr_ptr 6 and newLen 4 give 10 &lt; 10, which is false.
	/// </summary>
	public bool has_space(int newLen) {
		return (newLen + this._wr_ptr < this._capacity); 
	}

	public int space() {
		if (this._capacity > this._wr_ptr){
			return (this._capacity - this._wr_ptr); 
		}

		return 0;
	}
	
	public int length() {
		return this._wr_ptr - this._rd_ptr; 
	}
	
	public void peekUInt16(ref ushort i)
	{
		i = System.BitConverter.ToUInt16(this._buffer, _rd_ptr);
	}
	
	/// <summary>
	/// The only limit checked is MAX_SIZE; an advance past it is logged and skipped, leaving the
	/// cursor unchanged.
	/// </summary>
	public void rd_ptr(int offset)
	{
		if (_rd_ptr + offset > MAX_SIZE) { 
			System.Console.WriteLine("if (_rd_ptr + offset > MAX_SIZE)");
			return ;
		}

		_rd_ptr += offset;
	}

	public void wr_ptr(int offset)
	{
		if (_wr_ptr + offset > MAX_SIZE) { 
			System.Console.WriteLine("if (_wr_ptr + offset > MAX_SIZE)");
			return ;
		}
		
		_wr_ptr += offset;
	}

	/// <summary>
	/// Moves the unread bytes to the front. With _rd_ptr 5 and _wr_ptr 12, bytes 5..11 go to 0..6,
	/// leaving _wr_ptr 7 and _rd_ptr 0. An empty buffer just resets both.
	/// </summary>
	public void crunch()
	{
		if (_rd_ptr <= 0) { 
			return ;
		}
		
		if (_wr_ptr == _rd_ptr) { 
			_wr_ptr = _rd_ptr = 0;
			return ;
		}
		
		for (int i = _rd_ptr; i < _wr_ptr; i ++) {
			_buffer[i - _rd_ptr] = _buffer[i];
		}
		
		_wr_ptr = _wr_ptr - _rd_ptr;
		
		if (_wr_ptr < 0) {
			_wr_ptr = 0;
		}

		_rd_ptr = 0;
	}

	/// <summary>
	/// The set methods check no space; writing past the array end throws IndexOutOfRangeException.
	/// </summary>
	public void setInt8(byte i)
	{
		_buffer[_wr_ptr++] = i;
	}

	public void setInt16(short i)
	{
		byte[] tmp = System.BitConverter.GetBytes(i);

		_buffer[_wr_ptr++] = tmp[0];
		_buffer[_wr_ptr++] = tmp[1];
	}

	public void setUInt16(ushort i)
	{
		byte[] tmp = System.BitConverter.GetBytes(i);
		
		_buffer[_wr_ptr++] = tmp[0];
		_buffer[_wr_ptr++] = tmp[1];
	}

	public void setInt32(int i)
	{
		byte[] tmp = System.BitConverter.GetBytes(i);
		
		_buffer[_wr_ptr++] = tmp[0];
		_buffer[_wr_ptr++] = tmp[1];
		_buffer[_wr_ptr++] = tmp[2];
		_buffer[_wr_ptr++] = tmp[3];
	}

	public void setUInt32(uint i)
	{
		byte[] tmp = System.BitConverter.GetBytes(i);
		
		_buffer[_wr_ptr++] = tmp[0];
		_buffer[_wr_ptr++] = tmp[1];
		_buffer[_wr_ptr++] = tmp[2];
		_buffer[_wr_ptr++] = tmp[3];
	}

	public void setInt64(long i)
	{
		byte[] tmp = System.BitConverter.GetBytes(i);
		
		_buffer[_wr_ptr++] = tmp[0];
		_buffer[_wr_ptr++] = tmp[1];
		_buffer[_wr_ptr++] = tmp[2];
		_buffer[_wr_ptr++] = tmp[3];
		_buffer[_wr_ptr++] = tmp[4];
		_buffer[_wr_ptr++] = tmp[5];
		_buffer[_wr_ptr++] = tmp[6];
		_buffer[_wr_ptr++] = tmp[7];
	}

	public void setUInt64(ulong i)
	{
		byte[] tmp = System.BitConverter.GetBytes(i);
		
		_buffer[_wr_ptr++] = tmp[0];
		_buffer[_wr_ptr++] = tmp[1];
		_buffer[_wr_ptr++] = tmp[2];
		_buffer[_wr_ptr++] = tmp[3];
		_buffer[_wr_ptr++] = tmp[4];
		_buffer[_wr_ptr++] = tmp[5];
		_buffer[_wr_ptr++] = tmp[6];
		_buffer[_wr_ptr++] = tmp[7];
	}

	public void setFloat(float f)
	{
		byte[] tmp = System.BitConverter.GetBytes(f);
		
		_buffer[_wr_ptr++] = tmp[0];
		_buffer[_wr_ptr++] = tmp[1];
		_buffer[_wr_ptr++] = tmp[2];
		_buffer[_wr_ptr++] = tmp[3];
	}

	public void setDouble(double d)
	{
		byte[] tmp = System.BitConverter.GetBytes(d);
		
		_buffer[_wr_ptr++] = tmp[0];
		_buffer[_wr_ptr++] = tmp[1];
		_buffer[_wr_ptr++] = tmp[2];
		_buffer[_wr_ptr++] = tmp[3];
		_buffer[_wr_ptr++] = tmp[4];
		_buffer[_wr_ptr++] = tmp[5];
		_buffer[_wr_ptr++] = tmp[6];
		_buffer[_wr_ptr++] = tmp[7];
	}
	
	/// <summary>
	/// The two-byte prefix is the UTF-8 byte count, not the character count, so "é" writes prefix 2
	/// then two bytes; the count is cut to 16 bits by the ushort cast.
	/// </summary>
	public void setString(string s)
	{
		byte[] tmpbuf = Encoding.UTF8.GetBytes(s);
		
		ushort len = (ushort)(tmpbuf.Length);
		byte[] tmp = System.BitConverter.GetBytes(len);
		_buffer[_wr_ptr++] = tmp[0];
		_buffer[_wr_ptr++] = tmp[1];
		
		for(int i=0; i<len; i++)
		{
			_buffer[_wr_ptr++] = tmpbuf[i];
		}
	}
	
	/// <summary>
	/// Copies buf from index 0 up to its _wr_ptr, regardless of its _rd_ptr, behind a two-byte
	/// length. If there is no room for the length plus 2, or the length exceeds 65530, it only logs
	/// and writes nothing.
	/// </summary>
	public void setBuf(LorbeVioBuffer buf)
	{
		if (!has_space(buf._wr_ptr + 2)) {
			System.Console.WriteLine("if (!has_space(buf._wr_ptr))");
			return ;
		}
		if (buf._wr_ptr > 65530) {
			System.Console.WriteLine("if (buf._wr_ptr > 65530)");
			return ;
		}
		
		ushort len = (ushort)buf._wr_ptr;
		byte[] tmp = System.BitConverter.GetBytes(len);
		
		_buffer[_wr_ptr++] = tmp[0];
		_buffer[_wr_ptr++] = tmp[1];
		
		for(int i=0; i< buf._wr_ptr; i++)
		{
			_buffer[_wr_ptr++] = buf._buffer[i];
		}
	}
	
	public void getInt8(ref byte i)
	{
		i = (_buffer[_rd_ptr]);
		rd_ptr(1);
	}

	public void getInt16(ref short i)
	{
		i = System.BitConverter.ToInt16(this._buffer, this._rd_ptr);
		rd_ptr(2);
	}
	public void getUInt16(ref ushort i)
	{
		i = System.BitConverter.ToUInt16(this._buffer, this._rd_ptr);
		rd_ptr(2);
	}
	
	public void getInt32(ref int i)
	{
		i = System.BitConverter.ToInt32(this._buffer, this._rd_ptr);
		rd_ptr(4);
	}
	public void getUInt32(ref uint i)
	{
		i = System.BitConverter.ToUInt32(this._buffer, this._rd_ptr);
		rd_ptr(4);
	}
	
	public void getInt64(ref long i)
	{
		i = System.BitConverter.ToInt64(this._buffer, this._rd_ptr);
		rd_ptr(8);
	}
	public void getUInt64(ref ulong i)
	{
		i = System.BitConverter.ToUInt64(this._buffer, this._rd_ptr);
		rd_ptr(8);
	}
	public void getFloat(ref float f)
	{
		f = System.BitConverter.ToSingle(this._buffer, this._rd_ptr);
		rd_ptr(4);
	}
	
	public void getDouble(ref double d)
	{
		d = System.BitConverter.ToDouble(this._buffer, this._rd_ptr);
		rd_ptr(8);
	}
	
	public void getString(ref string s)
	{
		//the first value is a short that represent the length of the data
		ushort tmp = System.BitConverter.ToUInt16(_buffer, _rd_ptr);
		rd_ptr(2);
		
		s = Encoding.UTF8.GetString(_buffer, _rd_ptr, (int)tmp);
		rd_ptr(tmp);
	}

	/// <summary>
	/// Copies len bytes from the read cursor to index 0 of buf and advances this buffer. buf's
	/// cursors are left at 0, so the bytes sit in buf._buffer while buf.length() reports 0.
	/// </summary>
	public void getBuf(ref LorbeVioBuffer buf, ushort len)
	{
		if (this.length() < len) { 
			System.Console.WriteLine("if (this.length() < len)");
			return ;
		}

		if (buf._buffer == null || buf._buffer.Length < len) {
			System.Console.WriteLine("if (buf._buffer.Length < len)");
			return ;
		}
		
		buf.reset();
		
		for (int i=0; i<len; i++) {
			buf._buffer[i] = _buffer[_rd_ptr+i];
		}
		
		rd_ptr(len);
	}
	
	/// <summary>
	/// Appends the length at the write cursor and also writes it into bytes 0 and 1, so the
	/// message's first field holds the value however many bytes came before.
	/// </summary>
	public void setMsgLength(ushort msgLen)
	{
		setUInt16(msgLen);
		//the fist filed of user defined message(IBinarySerializable) is a uint16 that represents it's length

		byte[] tmp = System.BitConverter.GetBytes(msgLen);
		
		_buffer[0] = tmp[0];
		_buffer[1] = tmp[1];
	}
	
	public void getMsgLength(ref ushort msgLen)
	{
		getUInt16(ref msgLen);
	}
	
	/// <summary>
	/// The opcode is written as a plain 16-bit value in machine byte order.
	/// </summary>
	public void setMsgType(mobileClientSim.CL_GS_Opcodes msgID)
	{
		setUInt16((ushort)msgID);
	}

	public void getMsgType(ref mobileClientSim.CL_GS_Opcodes msgID)
	{
		UInt16 tmp = 0;
		getUInt16(ref tmp);
		msgID = (mobileClientSim.CL_GS_Opcodes) tmp;
	}
}
