/*
 * Reports a failed theme change as a theme id and a ThemeChangeFailReason, written as an int and
 * then a byte.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using TeenPatti.Themes;

namespace TeenPatti.Network.Packets
{
    public class SM_TABLE_THEME_CHANGE_FAILED : Packet
    {
        public int themeId;
        public ThemeChangeFailReason failReason;

        public SM_TABLE_THEME_CHANGE_FAILED() : base(){}


        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            this.themeId = protocol.ReadInt(buffer);
            this.failReason = (ThemeChangeFailReason)protocol.ReadEnum(buffer, typeof(ThemeChangeFailReason));
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, themeId);
            // The reason is sent as one byte, so ThemeChangeFailReason values must stay within 0
            // to 255 to survive the cast.
            protocol.WriteByte(buffer, (byte)failReason);
        }
    }
}
