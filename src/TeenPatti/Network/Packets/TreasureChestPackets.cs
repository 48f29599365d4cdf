using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets
{
    /// <summary>
    /// Client to server. The client collects the treasure chest and expects the server to send the updated chip balance.
    /// </summary>
    public class CM_COLLECT_TREASURE_CHEST : Packet
    {
        public CM_COLLECT_TREASURE_CHEST() : base()
        {
        }

        /// <summary>
        /// This message has no body, so both read and write leave the buffer untouched.
        /// </summary>
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
        }
    }

    /// <summary>
    /// Server to client. The collection failed.
    /// </summary>
    public class SM_TREASURE_CHEST_COLLECTION_FAILED : Packet
    {
        public SM_TREASURE_CHEST_COLLECTION_FAILED() : base()
        {
        }

        /// <summary>
        /// Failure carries no reason or data; the message type alone is the signal.
        /// </summary>
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
        }
    }

    /// <summary>
    /// Server to client. The collection was successfull.
    /// </summary>
    public class SM_TREASURE_CHEST_COLLECTION_SUCCESS : Packet
    {
        public int chips;

        public SM_TREASURE_CHEST_COLLECTION_SUCCESS() : base()
        {
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The chip balance after collecting, read as a 32-bit int.
            this.chips = protocol.ReadInt(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, chips);
        }
    }

    /// <summary>
    /// Server to client. The amount of seconds the timer on the client should count down from until the player can collect again.
    /// </summary>
    public class SM_TREASURE_CHEST_TIME : Packet
    {
        public int nextCollectionInSeconds;

        public SM_TREASURE_CHEST_TIME() : base()
        {
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The countdown length in seconds; the client counts down from this value until the
            // chest can be collected again.
            this.nextCollectionInSeconds = protocol.ReadInt(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, nextCollectionInSeconds);
        }
    }
}
