/*
 * Pairs a nested GameRequest packet with an accept flag. The nested packet sits behind a short
 * length prefix, so the reader can step over exactly its bytes before reading the flag.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class CM_GAME_REQUEST_RESPONSE : Packet
	{
		public GameRequest gameRequest;

		public bool accept;

		public CM_GAME_REQUEST_RESPONSE()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			int length = protocol.ReadShort(buffer);
			int start = buffer.Position;
			this.gameRequest = (GameRequest) pf.CreatePacket(buffer, null);
			// Jumping to start plus length realigns the cursor however much the factory consumed.
			// For example, with start 6 and length 20, the flag is read at position 26.
			buffer.position(start + length);
			this.accept = protocol.ReadBool(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort(buffer, 0);
			this.gameRequest.SetPacketId(pf.GetPacketId(this.gameRequest));
			this.gameRequest.WritePacketBody(protocol, buffer, pf);
			protocol.WriteBool(buffer, this.accept);
		}
	}
}
