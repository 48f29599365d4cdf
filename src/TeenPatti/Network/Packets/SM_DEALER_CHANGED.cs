/*
 * Sends a new dealer id as an int, then a player seat byte; the id has the same type that
 * CM_CHANGE_DEALER carries. The field order is int then byte, and the read side follows it
 * exactly.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class SM_DEALER_CHANGED : Packet
	{
		public int newDealerId;

		public byte playerSeat;

		public SM_DEALER_CHANGED()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.newDealerId = protocol.ReadInt(buffer);
			this.playerSeat = protocol.ReadByte(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt(buffer, this.newDealerId);
			protocol.WriteByte(buffer, this.playerSeat);
		}
	}
}
