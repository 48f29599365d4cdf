/*
 * Carries a single int template id as its whole body, written and read through the protocol so
 * that the one field occupies the same slot on both sides.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class CM_JOIN_SNG : Packet {
        public int sngTemplateId;

        public CM_JOIN_SNG () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            sngTemplateId = protocol.ReadInt (buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteInt (buffer, sngTemplateId);
        }


    }
}
