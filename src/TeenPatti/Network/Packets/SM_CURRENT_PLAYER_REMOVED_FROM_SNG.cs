/*
 * Carries one reason enum value, read through protocol's enum reader and written as a single byte.
 */
using BranoVex.Network.Buffer;
using TeenPatti.Table;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class SM_CURRENT_PLAYER_REMOVED_FROM_SNG : Packet {
        public SngRemovedFromWaitingReason reason;

        public SM_CURRENT_PLAYER_REMOVED_FROM_SNG () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            reason = (SngRemovedFromWaitingReason)protocol.ReadEnum (buffer, typeof(SngRemovedFromWaitingReason));
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // The cast keeps only the low byte, so reason values must fit in 0 to 255 to survive
            // the round trip.
            protocol.WriteByte (buffer, (byte)reason);
        }


    }
}
