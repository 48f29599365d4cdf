/*
 * Lists pending friend requests as FriendData records: a short count, then for each a short length
 * and the nested packet. The reader trusts each length to find the next record, so the writer's
 * length slot must end up holding the true nested size.
 */
namespace TeenPatti.Network.Packets {

	public class SM_FRIEND_PENDING_REQUESTS : BranoVex.Network.Packets.Packet {
		public FriendData[] pendingRequests;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			// Array size comes from the leading short; zero requests gives an empty array.
			pendingRequests = new FriendData[buffer.getShort()];
			for(int i=0; i<pendingRequests.Length; i++) {
				int recordLength = protocol.ReadShort( buffer );
				int bookmarkPosition = buffer.Position;
				pendingRequests[i] = (FriendData) pf.CreatePacket( buffer, null );
				// Realigns to the end of the record using its declared length: position 60 with
				// length 30 continues at 90.
				buffer.position( bookmarkPosition + recordLength );
			}
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteShort(buffer, pendingRequests.Length);
			for(int i=0; i<pendingRequests.Length; i++) {
				// Length slot; WritePacketBody fills it with the nested size.
				protocol.WriteShort(buffer, 0);
				pendingRequests[i].SetPacketId(pf.GetPacketId(pendingRequests[i]));
				pendingRequests[i].WritePacketBody(protocol, buffer, pf);
			}
		}
	}
}
