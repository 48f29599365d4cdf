/*
 * Has no fields; both methods leave the buffer untouched, so the body is empty and adding a field
 * means editing both in step.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class SM_NO_SWEEP_STAKES : Packet {

        public SM_NO_SWEEP_STAKES () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        }


    }
}
