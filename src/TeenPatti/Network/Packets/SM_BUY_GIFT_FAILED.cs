/*
 * Reports a failed gift purchase as an int gift id followed by a one-byte GiftPurchaseFailReason.
 * The id has the same int type as the one CM_BUY_GIFT carries, and the reason's values must fit in
 * a single byte.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;
	using GiftPurchaseFailReason = TeenPatti.Gifts.GiftPurchaseFailReason;

	public class SM_BUY_GIFT_FAILED : Packet
	{
		public int giftId;

		public GiftPurchaseFailReason failReason;

		public SM_BUY_GIFT_FAILED()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.giftId = protocol.ReadInt(buffer);
			this.failReason = (GiftPurchaseFailReason) protocol.ReadEnum(buffer, typeof(GiftPurchaseFailReason));
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt(buffer, this.giftId);
			protocol.WriteByte(buffer, (byte) this.failReason);
		}
	}
}
