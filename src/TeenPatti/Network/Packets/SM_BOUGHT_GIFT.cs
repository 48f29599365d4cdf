/*
 * Reports a gift purchase as a nested GiftPacketData behind a short length prefix, then a
 * short-counted list of seat bytes, the buyer's seat byte, and an int notGifted. The length prefix
 * lets the reader reach the seat list even if the nested gift parse stops early or runs long.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class SM_BOUGHT_GIFT : Packet
	{
		public GiftPacketData gift;

		public byte[] seatIndexes;

		public byte buyerSeat;

		public int notGifted;

		public SM_BOUGHT_GIFT()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			int length = protocol.ReadShort(buffer);
			int start = buffer.Position;
			this.gift = (GiftPacketData) pf.CreatePacket(buffer, null);
			// For example, with start 12 and length 9, reading resumes at position 21 for the seat
			// count.
			buffer.position(start + length);
			// A count of zero gives an empty array, and the buyer seat byte then follows the count
			// directly.
			this.seatIndexes = new byte[buffer.getShort()];
			for (int i = 0; i < this.seatIndexes.Length; i++)
			{
				this.seatIndexes[i] = protocol.ReadByte(buffer);
			}
			this.buyerSeat = protocol.ReadByte(buffer);
			this.notGifted = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort(buffer, 0);
			this.gift.SetPacketId(pf.GetPacketId(this.gift));
			this.gift.WritePacketBody(protocol, buffer, pf);
			protocol.WriteShort(buffer, this.seatIndexes.Length);
			for (int i = 0; i < this.seatIndexes.Length; i++)
			{
				protocol.WriteByte(buffer, this.seatIndexes[i]);
			}
			protocol.WriteByte(buffer, this.buyerSeat);
			protocol.WriteInt(buffer, this.notGifted);
		}
	}
}
