/*
 * Carries a single seat index byte, so seat indexes sent this way range from 0 to 255. The same
 * byte type is used for seats in SM_BOUGHT_GIFT and SM_PLAYER_TIPPED_DEALER.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class SM_REMOVE_TABLE_SEAT : Packet
	{
		public byte seatIndex;

		public SM_REMOVE_TABLE_SEAT()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.seatIndex = protocol.ReadByte(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteByte(buffer, this.seatIndex);
		}
	}
}
