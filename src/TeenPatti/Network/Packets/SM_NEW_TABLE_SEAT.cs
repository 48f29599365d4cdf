/*
 * Wraps one TableSeatPacketData behind a short length prefix; this is the same seat type
 * SM_TABLE_INFO sends in its seats array. After the factory call, the reader jumps to start plus
 * length, so it ends exactly at the declared end of the seat.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class SM_NEW_TABLE_SEAT : Packet
	{
		public TableSeatPacketData tableSeat;

		public SM_NEW_TABLE_SEAT()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			int length = protocol.ReadShort(buffer);
			int start = buffer.Position;
			this.tableSeat = (TableSeatPacketData) pf.CreatePacket(buffer, null);
			buffer.position(start + length);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort(buffer, 0);
			this.tableSeat.SetPacketId(pf.GetPacketId(this.tableSeat));
			this.tableSeat.WritePacketBody(protocol, buffer, pf);
		}
	}
}
