/*
 * Serializes a single int dealer id as the whole body. Reading and writing mirror each other, so
 * changing the field's width on only one side would put the two sides out of step.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class CM_CHANGE_DEALER : Packet
	{
		public int newDealerId;

		public CM_CHANGE_DEALER()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.newDealerId = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt(buffer, this.newDealerId);
		}
	}
}
