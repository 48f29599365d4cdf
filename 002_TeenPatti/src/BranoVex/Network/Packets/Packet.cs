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
        /// Writes the id before the data, matching the read order in APacketFactory.CreatePacket.
        /// </summary>
        public void WritePacketBody(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WritePacketId(buffer, PacketId.Id);
            WritePacketData(protocol, buffer, pf);
        }

        protected abstract void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf);
        protected abstract void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf);
    }
}
