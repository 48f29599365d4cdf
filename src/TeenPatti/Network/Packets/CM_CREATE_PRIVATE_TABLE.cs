/*
 * Encodes table options as two bools, a PrivateTableType and a template byte, in that fixed order.
 * The body carries no field tags, so reading and writing must keep the same sequence.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;
	using PrivateTableType = TeenPatti.Table.PrivateTableType;

	public class CM_CREATE_PRIVATE_TABLE : Packet
	{
		public bool isLimitedTable;

		public bool isFastTable;

		public PrivateTableType privateTableType;

		public byte tableConfigTemplate;

		public CM_CREATE_PRIVATE_TABLE()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.isLimitedTable = protocol.ReadBool(buffer);
			this.isFastTable = protocol.ReadBool(buffer);
			this.privateTableType = (PrivateTableType) protocol.ReadEnum(buffer, typeof(PrivateTableType));
			this.tableConfigTemplate = protocol.ReadByte(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteBool(buffer, this.isLimitedTable);
			protocol.WriteBool(buffer, this.isFastTable);
			// The enum goes out as one byte, so its values must fit in 0 to 255. In an unchecked
			// context, a value of 300 would be sent as 44.
			protocol.WriteByte(buffer, (byte) this.privateTableType);
			protocol.WriteByte(buffer, this.tableConfigTemplate);
		}
	}
}
