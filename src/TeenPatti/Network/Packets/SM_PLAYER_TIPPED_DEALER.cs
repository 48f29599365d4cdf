/*
 * Reports a tip as a seat byte followed by an int amount; the amount has the same int type as
 * CM_TIP_DEALER's. The seat comes first on the wire, so reader and writer must both handle the
 * byte before the int.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class SM_PLAYER_TIPPED_DEALER : Packet
	{
		public byte seatIndex;

		public int amount;

		public SM_PLAYER_TIPPED_DEALER()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.seatIndex = protocol.ReadByte(buffer);
			this.amount = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteByte(buffer, this.seatIndex);
			protocol.WriteInt(buffer, this.amount);
		}
	}
}
