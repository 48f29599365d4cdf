/*
 * Sends one FriendData record, framed the same way as the list packets, with a short length before
 * the nested packet.
 */
namespace TeenPatti.Network.Packets {

	public class SM_FRIEND_ACCEPTED_INVITATION : BranoVex.Network.Packets.Packet {
		public FriendData friendData;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			int recordLength = protocol.ReadShort( buffer );
			int bookmarkPosition = buffer.Position;
			friendData = (FriendData) pf.CreatePacket( buffer, null );
			// Seeking to bookmark plus length leaves the buffer just past the record even if the
			// nested read stopped short; length 40 from position 10 ends at 50.
			buffer.position( bookmarkPosition + recordLength );
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			// Length slot; WritePacketBody fills it with the nested size; friendData must be non-null.
			protocol.WriteShort(buffer, 0);
			friendData.SetPacketId(pf.GetPacketId(friendData));
			friendData.WritePacketBody(protocol, buffer, pf);
		}
	}
}
