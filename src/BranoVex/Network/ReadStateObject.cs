/*
 * Holds one connection's 32768-byte receive buffer and its framing state. The buffer starts with
 * limit 0, so the first receive writes from index 0, and the limit then marks the end of the bytes
 * received so far.
 */
using System.Net.Sockets;
using BranoVex.Network.Buffer;

namespace BranoVex.Network
{
    public class ReadStateObject
    {
        private const int DEFAULT_LIMIT = 0;

        public readonly ByteBuffer ReadBuffer;

        public ReadState ReadState;
        public int ReadingPacketSize;

        public ReadStateObject()
        {
            ReadState = ReadState.Start;
            ReadBuffer = ByteBuffer.allocate(32768);
            ReadBuffer.limit(DEFAULT_LIMIT);
        }
    }
}
