/*
 * Returns a JoinOtherGameResult as a single byte and nothing else. Only the underlying number goes
 * over the wire, so both sides need the same numbering; a renumbered member would be read as a
 * different result.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;
	using JoinOtherGameResult = TeenPatti.Game.JoinOtherGameResult;

	public class SM_JOIN_OTHER_GAME_RESULT : Packet
	{
		public JoinOtherGameResult result;

		public SM_JOIN_OTHER_GAME_RESULT()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.result = (JoinOtherGameResult) protocol.ReadEnum(buffer, typeof(JoinOtherGameResult));
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteByte(buffer, (byte) this.result);
		}
	}
}
