/*
 * Reads values in sequence from a byte array through a cursor. Each Read method reads at the
 * current position and advances it by the size of the value. Multi-byte values go through
 * BitConverter, so they use the machine's byte order. Replacing bytes resets the cursor to 0.
 */
using UnityEngine;
using System;

public class ByteReader {
	protected byte[] _bytes;
	protected int _position;
	
	public byte[] bytes {
		get { return this._bytes; }
		set {
			this._bytes = value;
			_position = 0;
		}
	}
	public int length {
		get { return _bytes.Length; }
	}
	public int position {
		get { return _position; }
	}
	
	public ByteReader() {
		_bytes = null;
		_position = 0;
	}
	
	public ByteReader(byte[] data) {
		_bytes = data;
		_position = 0;
	}
	
	/// <summary>
	/// Does nothing on an empty array. A target outside 0 to Length minus 1 logs a warning and
	/// leaves the position unchanged.
	/// </summary>
	public void Seek(int amount, System.IO.SeekOrigin origin){
		if(_bytes.Length <= 0)
			return;
		
		int start = _position;
		if(origin == System.IO.SeekOrigin.Begin){
			start = 0;			
		} else if (origin == System.IO.SeekOrigin.End){
			// End is measured from the last index, not from Length. With 10 bytes, Seek(0, End)
			// lands on 9 and Seek(-2, End) lands on 7.
			start = _bytes.Length-1;
		}
		int seekPos = start + amount;
		if(seekPos >= _bytes.Length || seekPos < 0){
			Debug.LogWarning("Seek is out of range, aborted!");
			return;
		}
		_position = seekPos;
	}
	
	public byte ReadByte() {
		byte ret = _bytes[_position];
		_position++;
		return ret;
	}
	
	public sbyte ReadSByte() {
		// The byte is read with an offset of 128. So 0 becomes -128, 128 becomes 0, and 255
		// becomes 127.
		sbyte ret = (sbyte)(_bytes[_position] - 128);
		_position++;
		return ret;
	}
	
	public short ReadInt16() {
		short ret = BitConverter.ToInt16(_bytes, _position);
		_position+=2;
		return ret;
	}
	
	public int ReadInt32() {
		int ret = BitConverter.ToInt32(_bytes, _position);	
		_position+=4;
		return ret;
	}
	
	public long ReadInt64() {
		long ret = BitConverter.ToInt64(_bytes, _position);
		_position+=8;
		return ret;
	}
	
	public ushort ReadUInt16() {
		ushort ret = BitConverter.ToUInt16(_bytes, _position);
		_position+=2;
		return ret;
	}
	
	public uint ReadUInt32() {
		uint ret = BitConverter.ToUInt32(_bytes, _position);
		_position+=4;
		return ret;
	}
	
	public ulong ReadUInt64() {
		ulong ret = BitConverter.ToUInt64(_bytes, _position);
		_position+=8;
		return ret;
	}
	
	public bool ReadBool() {
		// Uses one byte, and any nonzero value reads as true.
		bool ret = BitConverter.ToBoolean(_bytes, _position);
		_position++;
		return ret;
	}
	
	public float ReadSingle() {
		float ret = BitConverter.ToSingle(_bytes, _position);
		_position+=4;
		return ret;
	}
	
	public double ReadDouble() {
		double ret = BitConverter.ToDouble(_bytes, _position);
		_position+=8;
		return ret;
	}	
}
