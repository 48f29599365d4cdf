/*
 * Carries only a long table id, which has the same type and width as CM_LEAVE_TABLE's body. The
 * two bodies have an identical layout, so only the packet id set for each type tells them apart.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class SM_REMOVED_FROM_TABLE_TIMEDOUT : Packet
	{
		public long tableId;

		public SM_REMOVED_FROM_TABLE_TIMEDOUT()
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
