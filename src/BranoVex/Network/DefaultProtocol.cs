/*
 * Encodes and decodes primitive values, strings, byte arrays, enum ordinals and packet ids on a
 * ByteBuffer, with the width of the packet id fixed per instance by the PacketIdType given to the
 * constructor. Each Write method has a matching Read method that consumes the same bytes in the
 * same order, so a reader and a writer built with the same id type stay aligned. Strings and byte
 * arrays carry a two-byte count in front of their contents.
 */
using System;
using BranoVex.Network.Buffer;
using UnityEngine;

namespace BranoVex.Network
{
    public class DefaultProtocol : IProtocol
	{
	    private static readonly byte FALSE = 0;
	    private static readonly byte TRUE = 1;

        /// <summary>
        /// ReadPacketId, WritePacketId and GetPacketIdLenght each switch on this value, so a new
        /// member needs a case in all three or they throw ArgumentOutOfRangeException.
        /// </summary>
        public enum PacketIdType
	    {
	        BYTE,
	        SHORT,
	        INT
	    }    

        private readonly PacketIdType IdType;

	    public DefaultProtocol(PacketIdType IdType)
	    {
	        this.IdType = IdType;
	    }

		/// <summary>
		/// BYTE ids come through get() as 0 to 255, while SHORT ids are sign-extended from a short,
		/// so the bytes 0xFFFF read back as -1.
		/// </summary>
		public int ReadPacketId(ByteBuffer byteBuffer)
		{
            switch (IdType)
            {
                case PacketIdType.BYTE:
                    return byteBuffer.get();
                case PacketIdType.SHORT:
                    return byteBuffer.getShort();
                case PacketIdType.INT:
                    return byteBuffer.getInt();
                default:
                    throw new ArgumentOutOfRangeException();
            }
		}

        /// <summary>
        /// The value is narrowed by a cast, so with BYTE an id of 300 is written as 44 (300 - 256),
        /// and with SHORT only the low 16 bits are kept.
        /// </summary>
        public void WritePacketId(ByteBuffer byteBuffer, int value)
        {
            switch (IdType)
            {
                case PacketIdType.BYTE:
                    WriteByte(byteBuffer, value);
                    break;
                case PacketIdType.SHORT:
                    WriteShort(byteBuffer, value);
                    break;
                case PacketIdType.INT:
                    WriteInt(byteBuffer, value);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

	    /// <summary>
	    /// The number of bytes WritePacketId writes and ReadPacketId consumes for the configured id
	    /// type.
	    /// </summary>
	    public int GetPacketIdLenght()
	    {
	        switch (IdType)
	        {
	            case PacketIdType.BYTE:
	                return 1;
	            case PacketIdType.SHORT:
	                return 2;
	            case PacketIdType.INT:
	                return 4;
	            default:
	                throw new ArgumentOutOfRangeException();
	        }
	    }

	    public bool ReadBool(ByteBuffer byteBuffer)
		{
			// Only the byte 1 reads as true; any other byte, such as 2, reads as false.
			return byteBuffer.get() == 1;
		}

		public void WriteBool(ByteBuffer byteBuffer, bool value)
		{
			byteBuffer.put(value ? TRUE : FALSE);
		}

		public byte ReadByte(ByteBuffer byteBuffer)
		{
			return byteBuffer.get();
		}

		public void WriteByte(ByteBuffer byteBuffer, int value)
		{
			byteBuffer.put((byte) value);
		}

		public short ReadShort(ByteBuffer byteBuffer)
		{
			return byteBuffer.getShort();
		}

		public void WriteShort(ByteBuffer byteBuffer, int value)
		{
			byteBuffer.putShort((short) value);
		}

		public int ReadInt(ByteBuffer byteBuffer)
		{
			return byteBuffer.getInt();
		}

		public void WriteInt(ByteBuffer byteBuffer, int value)
		{
			byteBuffer.putInt(value);
		}

		public long ReadLong(ByteBuffer byteBuffer)
		{
			return byteBuffer.getLong();
		}

		public void WriteLong(ByteBuffer byteBuffer, long value)
		{
			byteBuffer.putLong(value);
		}

		public float ReadFloat(ByteBuffer byteBuffer)
		{
			return byteBuffer.getFloat();
		}

		public void WriteFloat(ByteBuffer byteBuffer, float value)
		{
			byteBuffer.putFloat(value);
		}

		public double ReadDouble(ByteBuffer byteBuffer)
		{
			return byteBuffer.getDouble();
		}

		public void WriteDouble(ByteBuffer byteBuffer, double value)
		{
			byteBuffer.putDouble(value);
		}

		public string ReadString(ByteBuffer buf)
		{
			// The count is a signed short and counts chars, not bytes; each char is read with
			// getChar, and a negative count makes the StringBuilder constructor throw.
			int length = ReadShort(buf);
		    System.Text.StringBuilder sb = new System.Text.StringBuilder(length);
		    while (length-- > 0)
		    {
		        sb.Append(buf.getChar());
		    }
		    return sb.ToString();
		}

		public void WriteString(ByteBuffer buf, string value)
		{
			// A null string and an empty string produce the same bytes, a zero count and no chars,
			// so null reads back as an empty string.
			int length = value != null ? value.Length : 0;
			WriteShort(buf, length);
			for (int i = 0; i < length; i++)
			{
				buf.putChar(value[i]);
			}
		}

		public byte[] ReadBytes(ByteBuffer buf)
		{
			// The count is read as a signed short and exactly that many bytes are copied into a
			// new array.
			short length = buf.getShort();
			byte[] tmp = new byte[length];
			buf.get(tmp, 0, tmp.Length);
			return tmp;
		}

		public void WriteBytes(ByteBuffer buf, byte[] value)
		{
            // An array longer than 32767 bytes is logged and nothing is written, not even the
            // count.
            if (value.Length > Int16.MaxValue)
		    {
		        Debug.LogError(String.Format("Attempted to write bytes greated than max protocol size of SHORT: {0}", Int16.MaxValue));
                return;
		    }

			buf.putShort((short) value.Length);
			buf.put(value);
		}

		public Enum ReadEnum(ByteBuffer buf, Type enumType)
		{
			// The byte is an index into Enum.GetValues, which lists values in ascending order of
			// their underlying value, not in declaration order; for an enum {A = 5, B = 1}, index
			// 0 gives B, and an index past the end throws from Array.GetValue.
			int ordinal = ReadByte(buf);
			Array a = Enum.GetValues(enumType);
			Enum e = (Enum) a.GetValue(ordinal);
			return e;
		}
	}
}
