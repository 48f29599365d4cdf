/*
 * Carries one long chips balance. A long lets balances go beyond the int limit of about 2.1
 * billion, and both methods must keep that width to stay in step.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class SM_CHIPS_BALANCE_FOR_TABLE : Packet
	{
		public long chipsBalance;

		public SM_CHIPS_BALANCE_FOR_TABLE()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.chipsBalance = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.chipsBalance);
		}
	}
}
