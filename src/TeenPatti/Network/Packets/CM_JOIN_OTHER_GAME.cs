/*
 * Carries one long player id and nothing else. The read and write methods mirror each other, so
 * the body holds just that one value in the protocol's long encoding.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class CM_JOIN_OTHER_GAME : Packet
	{
		public long playerId;

		public CM_JOIN_OTHER_GAME()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.playerId = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.playerId);
		}
	}
}
