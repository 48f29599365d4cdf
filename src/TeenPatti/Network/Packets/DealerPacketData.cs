/*
 * Holds a dealer id and a duration in seconds as two consecutive ints. SM_TABLE_INFO embeds it
 * behind a length prefix for its dealer field. Both fields are ints, so a change of order on one
 * side would go unnoticed.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class DealerPacketData : Packet
	{
		public int dealerId;

		public int dealingForSeconds;

		public DealerPacketData()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.dealerId = protocol.ReadInt(buffer);
			this.dealingForSeconds = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt(buffer, this.dealerId);
			protocol.WriteInt(buffer, this.dealingForSeconds);
		}
	}
}
