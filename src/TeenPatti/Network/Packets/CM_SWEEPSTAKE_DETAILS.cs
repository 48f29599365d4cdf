/*
 * Carries one long id as its entire body, read and written as a long so the field width matches on
 * both sides; its layout is the same as CM_SWEEPSTAKE_RANKING.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class CM_SWEEPSTAKE_DETAILS : Packet {
        public long id;

        public CM_SWEEPSTAKE_DETAILS () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            id = protocol.ReadLong (buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteLong (buffer, id);
        }


    }
}
