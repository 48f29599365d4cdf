/*
 * Carries a gift id and a list of target seat bytes. The body is the int id, a short count, then
 * one byte per seat, and ReadPacketData must consume these fields in the same order
 * WritePacketData emits them.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class CM_BUY_GIFT : Packet
	{
		public int giftId;

		public byte[] targetSeats;

		public CM_BUY_GIFT()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.giftId = protocol.ReadInt(buffer);
			// The count prefix sizes the array before the loop runs; a count of zero gives an
			// empty array, and no seat bytes follow it.
			this.targetSeats = new byte[buffer.getShort()];
			for (int i = 0; i < this.targetSeats.Length; i++)
			{
				this.targetSeats[i] = protocol.ReadByte(buffer);
			}
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt(buffer, this.giftId);
			protocol.WriteShort(buffer, this.targetSeats.Length);
			for (int i = 0; i < this.targetSeats.Length; i++)
			{
				protocol.WriteByte(buffer, this.targetSeats[i]);
			}
		}
	}
}
