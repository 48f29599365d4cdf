/*
 * Describes a request as a table id, a boot value and a requester id, written as long, int, long.
 * CM_GAME_REQUEST_RESPONSE and SM_GAME_REQUESTS nest it behind a short length prefix, and their
 * readers realign by that prefix after parsing it.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class GameRequest : Packet
	{
		public long tableId;

		public int boot;

		public long requesterId;

		public GameRequest()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.tableId = protocol.ReadLong(buffer);
			this.boot = protocol.ReadInt(buffer);
			this.requesterId = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.tableId);
			protocol.WriteInt(buffer, this.boot);
			protocol.WriteLong(buffer, this.requesterId);
		}
	}
}
