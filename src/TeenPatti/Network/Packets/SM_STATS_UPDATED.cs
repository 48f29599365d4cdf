/*
 * Wraps one PublicPlayerStats packet behind a short length prefix; SM_PLAYER_INFO carries the same
 * nested type as its second member. After the factory call, the reader moves to the declared end,
 * so the outer read finishes exactly at the end of the stats bytes.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class SM_STATS_UPDATED : Packet
	{
		public PublicPlayerStats stats;

		public SM_STATS_UPDATED()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			int length = protocol.ReadShort(buffer);
			int start = buffer.Position;
			this.stats = (PublicPlayerStats) pf.CreatePacket(buffer, null);
			buffer.position(start + length);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort(buffer, 0);
			this.stats.SetPacketId(pf.GetPacketId(this.stats));
			this.stats.WritePacketBody(protocol, buffer, pf);
		}
	}
}
