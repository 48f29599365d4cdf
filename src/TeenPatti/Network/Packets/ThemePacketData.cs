/*
 * Describes one theme as its own Packet type. Both methods handle its seven fields in one fixed
 * order, so a new field must go in at the same place in each.
 */
using BranoVex.Network.Packets;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using TeenPatti.Themes;
using TeenPatti.StaticData;

namespace TeenPatti.Network.Packets
{
    public class ThemePacketData : Packet
    {
        public int id;
        public string name;
        public int requiredLevel;
        public int cost;
        /// <summary>
        /// Paired with cost and written as a single byte, so CostType values must fit in 0 to 255.
        /// </summary>
        public CostType costType;
        public bool purchased;
        public byte version;

        public ThemePacketData() : base() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            id = protocol.ReadInt(buffer);
            // As the only variable-length field, the name shifts the offset of every field after
            // it.
            name = protocol.ReadString(buffer);
            requiredLevel = protocol.ReadInt(buffer);
            cost = protocol.ReadInt(buffer);
            costType = (CostType)protocol.ReadEnum(buffer, typeof(CostType));
            purchased = protocol.ReadBool(buffer);
            version = protocol.ReadByte(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, id);
            protocol.WriteString(buffer, name);
            protocol.WriteInt(buffer, requiredLevel);
            protocol.WriteInt(buffer, cost);
            protocol.WriteByte(buffer, (byte)costType);
            protocol.WriteBool(buffer, purchased);
            protocol.WriteByte(buffer, version);
        }
    }
}
