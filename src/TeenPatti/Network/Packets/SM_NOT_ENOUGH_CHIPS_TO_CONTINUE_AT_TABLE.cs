/*
 * Has no body, since read and write both leave the buffer untouched. The packet's type alone
 * carries the message, and any field added needs matching code in both methods.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class SM_NOT_ENOUGH_CHIPS_TO_CONTINUE_AT_TABLE : Packet
	{
		public SM_NOT_ENOUGH_CHIPS_TO_CONTINUE_AT_TABLE()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
	}
}
