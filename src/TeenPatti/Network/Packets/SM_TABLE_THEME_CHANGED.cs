/*
 * Carries a theme id and a seat byte as an int followed by one byte. Both methods use that order,
 * so changing one side alone would misalign every later field.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets
{
    public class SM_TABLE_THEME_CHANGED : Packet
    {
        public int themeId;
        public byte seatId;

        public SM_TABLE_THEME_CHANGED() : base(){}


        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            this.themeId = protocol.ReadInt(buffer);
            this.seatId = protocol.ReadByte(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, themeId);
            protocol.WriteByte(buffer, seatId);
        }
    }
}
