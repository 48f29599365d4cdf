/*
 * Sends a GameRequestResponseType as the only body content, written as one byte. The enum's values
 * must therefore fit in 0 to 255, and the numbering of its members must be the same on both sides.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;
	using GameRequestResponseType = TeenPatti.Game.GameRequestResponseType;

	public class SM_ACCEPT_GAME_REQUEST_RESPONSE : Packet
	{
		public GameRequestResponseType response;

		public SM_ACCEPT_GAME_REQUEST_RESPONSE()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.response = (GameRequestResponseType) protocol.ReadEnum(buffer, typeof(GameRequestResponseType));
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteByte(buffer, (byte) this.response);
		}
	}
}
