/*
 * Defines how packet ids and primitive values are read from and written to a ByteBuffer, so each
 * implementation decides the wire encoding. Each value type has a paired Read and Write method
 * that takes the buffer first.
 */
using System;
using BranoVex.Network.Buffer;

namespace BranoVex.Network
{
	public interface IProtocol
	{
		/// <summary>
		/// GetPacketIdLenght reports the size of the id that ReadPacketId and WritePacketId handle.
		/// </summary>
		int ReadPacketId(ByteBuffer buf);
		void WritePacketId(ByteBuffer buf,int value);
		int GetPacketIdLenght();
		bool ReadBool(ByteBuffer buf);
		void WriteBool(ByteBuffer buf,bool value);
		byte ReadByte(ByteBuffer buf);
		/// <summary>
		/// The byte and short writers take an int, so narrowing to the wire width happens inside
		/// the implementation.
		/// </summary>
		void WriteByte(ByteBuffer buf,int value);
		short ReadShort(ByteBuffer buf);
		void WriteShort(ByteBuffer buf,int value);
		int ReadInt(ByteBuffer buf);
		void WriteInt(ByteBuffer buf,int value);
		long ReadLong(ByteBuffer buf);
		void WriteLong(ByteBuffer buf,long value);
		float ReadFloat(ByteBuffer buf);
		void WriteFloat(ByteBuffer buf,float value);
		double ReadDouble(ByteBuffer buf);
		void WriteDouble(ByteBuffer buf,double value);
		string ReadString(ByteBuffer buf);
		void WriteString(ByteBuffer buf,string value);
		byte[] ReadBytes(ByteBuffer buf);
		void WriteBytes(ByteBuffer buf,byte[] value);
		/// <summary>
		/// The enum type is passed in so the implementation can build a value of it, and callers
		/// cast the returned Enum.
		/// </summary>
		Enum ReadEnum(ByteBuffer buf, Type enumType);
	}
}
