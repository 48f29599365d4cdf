/*
 * Has no fields; both read and write leave the buffer untouched, so the body is empty and any new
 * field must be added to both.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class SM_SALE_UNLOCK_FAILED : Packet {

        public SM_SALE_UNLOCK_FAILED () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        }


    }
}
