/*
 * Sends a list of GameRequest packets as a short count followed by one length-prefixed nested
 * packet per entry. Each entry has its own prefix, so the reader can realign after every element.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class SM_GAME_REQUESTS : Packet
	{
		public GameRequest[] gameRequests;

		public SM_GAME_REQUESTS()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.gameRequests = new GameRequest[buffer.getShort()];
			for (int i = 0; i < this.gameRequests.Length; i++)
			{
				int length = protocol.ReadShort(buffer);
				int start = buffer.Position;
				this.gameRequests[i] = (GameRequest) pf.CreatePacket(buffer, null);
				// For example, if the first entry's body starts at 4 with length 20, the second
				// entry's prefix is read at position 24.
				buffer.position(start + length);
			}
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// An empty array writes a zero count and no entries.
			protocol.WriteShort(buffer, this.gameRequests.Length);
			for (int i = 0; i < this.gameRequests.Length; i++)
			{
				protocol.WriteShort(buffer, 0);
				this.gameRequests[i].SetPacketId(pf.GetPacketId(this.gameRequests[i]));
				this.gameRequests[i].WritePacketBody(protocol, buffer, pf);
			}
		}
	}
}
