/*
 * Carries one failure reason, decoded by protocol's enum reader and encoded as a single byte.
 */
using BranoVex.Network.Buffer;
using TeenPatti.Table;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class SM_JOIN_SNG_FAILED : Packet {
        public SngJoinFailReason reason;

        public SM_JOIN_SNG_FAILED () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            reason = (SngJoinFailReason)protocol.ReadEnum (buffer, typeof(SngJoinFailReason));
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // Casting to byte drops anything above 255, so every reason value must fit in one
            // byte.
            protocol.WriteByte (buffer, (byte)reason);
        }


    }
}
