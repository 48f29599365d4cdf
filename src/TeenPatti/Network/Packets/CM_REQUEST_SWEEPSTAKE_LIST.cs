/*
 * Has no fields: read and write both leave the buffer untouched, so the request body is empty, and
 * a field added later must go into both methods in the same order.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class CM_REQUEST_SWEEPSTAKE_LIST : Packet {

        public CM_REQUEST_SWEEPSTAKE_LIST () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        }


    }
}
