/*
 * Has no fields: both read and write leave the buffer untouched, so its body is empty and any
 * field added must go into both methods.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class CM_CANCEL_SNG_JOIN : Packet {

        public CM_CANCEL_SNG_JOIN () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        }


    }
}
