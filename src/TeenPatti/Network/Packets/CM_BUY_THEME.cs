/*
 * Carries a single int theme id as its whole body; ReadPacketData and WritePacketData touch only
 * this field, so adding another means changing both in the same order.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class CM_BUY_THEME : Packet {
        public int themeId;

        public CM_BUY_THEME () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            themeId = protocol.ReadInt (buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteInt (buffer, themeId);
        }
    }
}
