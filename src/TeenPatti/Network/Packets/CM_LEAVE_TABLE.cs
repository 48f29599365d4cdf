/*
 * Carries a single long table id as its entire body. ReadPacketData and WritePacketData mirror
 * each other, so the layout is just that one value in the protocol's long encoding.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class CM_LEAVE_TABLE : Packet
	{
		public long tableId;

		public CM_LEAVE_TABLE()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.tableId = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.tableId);
		}
	}
}
