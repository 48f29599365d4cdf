/*
 * Reports the outcome of a theme purchase as a ThemePurchaseResult and the theme id it concerns.
 */
using BranoVex.Network.Packets;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using TeenPatti.Themes;

namespace TeenPatti.Network.Packets
{
    public class SM_THEME_PURCHASE_RESULT : Packet
    {
        public ThemePurchaseResult result;
        public int themeId;

        public SM_THEME_PURCHASE_RESULT() : base() { }
        
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            result = (ThemePurchaseResult)protocol.ReadEnum(buffer, typeof(ThemePurchaseResult));
            themeId = protocol.ReadInt(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // Unlike the theme change failure packet, the result byte comes before the int id
            // here, and its values must fit in one byte.
            protocol.WriteByte (buffer, (byte)result);
            protocol.WriteInt (buffer, themeId);
        }
    }
}
