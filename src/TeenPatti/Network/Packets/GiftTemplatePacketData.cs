/*
 * Describes one gift template: id, name, level required, cost and its type, category, featured
 * flag, display order and a version byte. The fields are written in declaration order and read
 * back in the same order. SM_GIFT_TEMPLATES carries arrays of these records, putting a length
 * prefix before each one.
 */
using TeenPatti.Gifts;
using TeenPatti.StaticData;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

	public class GiftTemplatePacketData : Packet {

		public int Id;
		public string Name;
		public int RequiredLevel;
		public int Cost;
		public CostType CostType;
		public GiftCategory GiftCategory;
		public bool Featured;
		public short DisplayOrder;
		public byte Version;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
			Id = protocol.ReadInt(buffer);
			Name = protocol.ReadString(buffer);
			RequiredLevel = protocol.ReadInt(buffer);
			Cost = protocol.ReadInt(buffer);
			CostType = (CostType) protocol.ReadEnum(buffer, typeof(CostType));
			GiftCategory = (GiftCategory) protocol.ReadEnum(buffer, typeof(GiftCategory));
			Featured = protocol.ReadBool(buffer);
			DisplayOrder = protocol.ReadShort(buffer);
			Version = protocol.ReadByte(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
			protocol.WriteInt(buffer, Id);
			protocol.WriteString(buffer, Name);
			protocol.WriteInt(buffer, RequiredLevel);
			protocol.WriteInt(buffer, Cost);
			// Both enums are cast to single bytes on write and decoded with ReadEnum on read.
			protocol.WriteByte(buffer, (byte)CostType);
			protocol.WriteByte(buffer, (byte)GiftCategory);
			protocol.WriteBool(buffer, Featured);
			protocol.WriteShort(buffer, DisplayOrder);
			protocol.WriteByte(buffer, Version);
		}

		/// <summary>
		/// Derived from Id alone: an Id of 7 yields "gift_7".
		/// </summary>
		public string TextureName {
			get { return "gift_" + Id; }
		}
	}
}
