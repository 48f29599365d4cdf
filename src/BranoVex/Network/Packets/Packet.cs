using BranoVex.Network.Buffer;

namespace BranoVex.Network.Packets
{
    /// <summary>
    /// Base of all packets; subclasses must write fields in the same order they read them.
    /// </summary>
    public abstract class Packet
    {
        internal PacketId PacketId;

        protected Packet()
        {
        }

        public void SetPacketId(PacketId packetId)
        {
            this.PacketId = packetId;
        }

		internal void ReadPacket(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            ReadPacketData(protocol, buffer, pf);
        }

		internal void WritePacket(IProtocol protocol, ByteBuffer byteBuffer, IPacketFactory pf)
        {
            WritePacketData(protocol, byteBuffer, pf);
        }

        /// <summary>
        /// Writes the id before the data, matching the read order in APacketFactory.CreatePacket,
        /// then fills the two-byte length slot every caller writes just before a nested packet.
        /// </summary>
        public void WritePacketBody(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            int start = buffer.Position;
            protocol.WritePacketId(buffer, PacketId.Id);
            WritePacketData(protocol, buffer, pf);
            int end = buffer.Position;
            buffer.position(start - 2);
            protocol.WriteShort(buffer, end - start);
            buffer.position(end);
        }

        protected abstract void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf);
        protected abstract void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf);
    }
}
