/*
 * Carries one long id as its entire body, in the same layout as CM_SWEEPSTAKE_DETAILS; changing
 * the field's type would change the width both sides read and write.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class CM_SWEEPSTAKE_RANKING : Packet {
        public long id;

        public CM_SWEEPSTAKE_RANKING () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            id = protocol.ReadLong (buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteLong (buffer, id);
        }


    }
}
