/*
 * Bundles a PlayerInfoPacketData and a PublicPlayerStats, each behind its own short length prefix,
 * followed by an int gold value. The reader handles the two nested packets in turn and realigns
 * after each one. As a result, the gold int is read at the declared end of the stats bytes,
 * whatever the stats parser consumed.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class SM_PLAYER_INFO : Packet
	{
		public PlayerInfoPacketData info;

		public PublicPlayerStats stats;

		public int gold;

		public SM_PLAYER_INFO()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			int length = protocol.ReadShort(buffer);
			int start = buffer.Position;
			this.info = (PlayerInfoPacketData) pf.CreatePacket(buffer, null);
			buffer.position(start + length);
			// The length and start variables are reused for the second nested packet, because the
			// first packet's values are no longer needed once the cursor has moved past it.
			length = protocol.ReadShort(buffer);
			start = buffer.Position;
			this.stats = (PublicPlayerStats) pf.CreatePacket(buffer, null);
			buffer.position(start + length);
			this.gold = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// Length slot; WritePacketBody fills it with the nested size.
			protocol.WriteShort(buffer, 0);
			this.info.SetPacketId(pf.GetPacketId(this.info));
			this.info.WritePacketBody(protocol, buffer, pf);
			// The stats packet gets its own prefix slot, separate from the one written for info.
			protocol.WriteShort(buffer, 0);
			this.stats.SetPacketId(pf.GetPacketId(this.stats));
			this.stats.WritePacketBody(protocol, buffer, pf);
			protocol.WriteInt(buffer, this.gold);
		}
	}
}
