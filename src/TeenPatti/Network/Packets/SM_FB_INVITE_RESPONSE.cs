/*
 * Carries one int chip reward amount as its whole body, read and written as an int so the value
 * stays within int range on both sides.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {
    public class SM_FB_INVITE_RESPONSE : Packet {
        public int chipsReward;

        public SM_FB_INVITE_RESPONSE () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            chipsReward = protocol.ReadInt (buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteInt (buffer, chipsReward);
        }
    }
}
