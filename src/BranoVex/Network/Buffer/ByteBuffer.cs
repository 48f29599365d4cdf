using System;
using BranoVex.Network.Buffer.Exceptions;
using BranoVex.Network.Exceptions;

namespace BranoVex.Network.Buffer
{
    /// <summary>
    /// A byte buffer in the Java NIO manner: a window (offset, capacity) on a byte array with a
    /// position, a limit and a mark, 0 &lt;= mark &lt;= position &lt;= limit &lt;= capacity.
    /// Multi-byte values are big-endian (ByteOrder.BIG_ENDIAN).
    /// </summary>
    public class ByteBuffer
    {
        private readonly byte[] hb;
        private readonly int offset;
        private readonly int cap;
        private int pos;
        private int lim;
        private int markPos = -1;

        private ByteBuffer(byte[] hb, int offset, int cap)
        {
            this.hb = hb;
            this.offset = offset;
            this.cap = cap;
            this.lim = cap;
        }

        public static ByteBuffer allocate(int capacity)
        {
            if (capacity < 0)
            {
                throw new IllegalArgumentException("Negative capacity: " + capacity);
            }
            return new ByteBuffer(new byte[capacity], 0, capacity);
        }

        public int Capacity
        {
            get { return cap; }
        }

        public int Position
        {
            get { return pos; }
            set { position(value); }
        }

        public int Limit
        {
            get { return lim; }
            set { limit(value); }
        }

        /// <summary>
        /// Drops the mark if it lies beyond the new position.
        /// </summary>
        public ByteBuffer position(int newPosition)
        {
            if (newPosition > lim || newPosition < 0)
            {
                throw new IllegalArgumentException("Bad position " + newPosition + " (limit " + lim + ")");
            }
            if (markPos > newPosition)
            {
                markPos = -1;
            }
            pos = newPosition;
            return this;
        }

        /// <summary>
        /// Pulls the position back to the new limit if it lies beyond it; drops a mark beyond it.
        /// </summary>
        public ByteBuffer limit(int newLimit)
        {
            if (newLimit > cap || newLimit < 0)
            {
                throw new IllegalArgumentException("Bad limit " + newLimit + " (capacity " + cap + ")");
            }
            lim = newLimit;
            if (pos > lim)
            {
                pos = lim;
            }
            if (markPos > lim)
            {
                markPos = -1;
            }
            return this;
        }

        public ByteBuffer mark()
        {
            markPos = pos;
            return this;
        }

        public ByteBuffer reset()
        {
            if (markPos < 0)
            {
                throw new InvalidMarkException();
            }
            pos = markPos;
            return this;
        }

        /// <summary>
        /// Ready for writing from the start: position 0, limit at capacity, no mark.
        /// </summary>
        public ByteBuffer clear()
        {
            pos = 0;
            lim = cap;
            markPos = -1;
            return this;
        }

        /// <summary>
        /// Ready for reading what was written: limit at the position, position 0, no mark.
        /// </summary>
        public ByteBuffer flip()
        {
            lim = pos;
            pos = 0;
            markPos = -1;
            return this;
        }

        /// <summary>
        /// A new buffer on the same array, spanning this one's remaining bytes; changes to the
        /// bytes show in both, positions and limits are separate.
        /// </summary>
        public ByteBuffer slice()
        {
            return new ByteBuffer(hb, offset + pos, remaining());
        }

        /// <summary>
        /// Moves the unread bytes (position to limit) to index 0 and leaves them readable there:
        /// position 0, limit at their count, so new data is appended at Limit.
        /// </summary>
        public ByteBuffer compactForReading()
        {
            int rem = remaining();
            Array.Copy(hb, offset + pos, hb, offset, rem);
            pos = 0;
            lim = rem;
            markPos = -1;
            return this;
        }

        public int remaining()
        {
            return lim - pos;
        }

        public bool hasRemaining()
        {
            return pos < lim;
        }

        public byte[] array()
        {
            return hb;
        }

        public int arrayOffset()
        {
            return offset;
        }

        /// <summary>
        /// Index in the array of the next n bytes to read, moving the position past them.
        /// </summary>
        private int nextGetIndex(int n)
        {
            if (lim - pos < n)
            {
                throw new BufferUnderflowException();
            }
            int i = offset + pos;
            pos += n;
            return i;
        }

        /// <summary>
        /// Index in the array of the next n bytes to write, moving the position past them.
        /// </summary>
        private int nextPutIndex(int n)
        {
            if (lim - pos < n)
            {
                throw new BufferOverflowException();
            }
            int i = offset + pos;
            pos += n;
            return i;
        }

        private long getBigEndian(int n)
        {
            int i = nextGetIndex(n);
            long v = 0;
            for (int k = 0; k < n; k++)
            {
                v = (v << 8) | hb[i + k];
            }
            return v;
        }

        private ByteBuffer putBigEndian(long v, int n)
        {
            int i = nextPutIndex(n);
            for (int k = n - 1; k >= 0; k--)
            {
                hb[i + k] = (byte) v;
                v >>= 8;
            }
            return this;
        }

        public byte get()
        {
            return hb[nextGetIndex(1)];
        }

        public ByteBuffer get(byte[] dst, int dstOffset, int length)
        {
            if (dstOffset < 0 || length < 0 || dstOffset > dst.Length - length)
            {
                throw new IndexOutOfBoundsException();
            }
            Array.Copy(hb, nextGetIndex(length), dst, dstOffset, length);
            return this;
        }

        public short getShort()
        {
            return (short) getBigEndian(2);
        }

        public int getInt()
        {
            return (int) getBigEndian(4);
        }

        public long getLong()
        {
            return getBigEndian(8);
        }

        public float getFloat()
        {
            return BitConverter.Int32BitsToSingle(getInt());
        }

        public double getDouble()
        {
            return BitConverter.Int64BitsToDouble(getLong());
        }

        public char getChar()
        {
            return (char) getBigEndian(2);
        }

        public ByteBuffer put(byte b)
        {
            hb[nextPutIndex(1)] = b;
            return this;
        }

        public ByteBuffer put(byte[] src)
        {
            Array.Copy(src, 0, hb, nextPutIndex(src.Length), src.Length);
            return this;
        }

        public ByteBuffer putShort(short value)
        {
            return putBigEndian(value, 2);
        }

        public ByteBuffer putInt(int value)
        {
            return putBigEndian(value, 4);
        }

        public ByteBuffer putLong(long value)
        {
            return putBigEndian(value, 8);
        }

        public ByteBuffer putFloat(float value)
        {
            return putBigEndian(BitConverter.SingleToInt32Bits(value), 4);
        }

        public ByteBuffer putDouble(double value)
        {
            return putBigEndian(BitConverter.DoubleToInt64Bits(value), 8);
        }

        public ByteBuffer putChar(char value)
        {
            return putBigEndian(value, 2);
        }

        public override string ToString()
        {
            return "ByteBuffer[pos=" + pos + " lim=" + lim + " cap=" + cap + "]";
        }
    }
}
