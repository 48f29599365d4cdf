/*
 * Serializes two longs, a table id followed by a friend id. Both have the same type, so swapping
 * their order on only one side would not fail to parse; it would silently exchange the two ids.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class CM_SEND_GAME_REQUEST : Packet
	{
		public long tableId;

		public long friendId;

		public CM_SEND_GAME_REQUEST()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.tableId = protocol.ReadLong(buffer);
			this.friendId = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.tableId);
			protocol.WriteLong(buffer, this.friendId);
		}
	}
}
