/*
 * Encodes table options as three bools and a template byte. It differs from
 * CM_CREATE_PRIVATE_TABLE only in the third field, which is a bool here and a PrivateTableType
 * byte there. The two bodies line up field for field, and only that third value is interpreted
 * differently.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class OLD_CM_CREATE_PRIVATE_TABLE_1200 : Packet
	{
		public bool isLimitedTable;

		public bool isFastTable;

		public bool fairDeal;

		public byte tableConfigTemplate;

		public OLD_CM_CREATE_PRIVATE_TABLE_1200()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.isLimitedTable = protocol.ReadBool(buffer);
			this.isFastTable = protocol.ReadBool(buffer);
			this.fairDeal = protocol.ReadBool(buffer);
			this.tableConfigTemplate = protocol.ReadByte(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteBool(buffer, this.isLimitedTable);
			protocol.WriteBool(buffer, this.isFastTable);
			protocol.WriteBool(buffer, this.fairDeal);
			protocol.WriteByte(buffer, this.tableConfigTemplate);
		}
	}
}
