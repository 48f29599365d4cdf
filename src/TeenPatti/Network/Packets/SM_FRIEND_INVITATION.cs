/*
 * Delivers the inviter's details as one FriendData record behind a short length prefix, with the
 * same framing as SM_FRIEND_ACCEPTED_INVITATION.
 */
namespace TeenPatti.Network.Packets {

	public class SM_FRIEND_INVITATION : BranoVex.Network.Packets.Packet {
		public FriendData inviterData;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			int recordLength = protocol.ReadShort( buffer );
			int bookmarkPosition = buffer.Position;
			inviterData = (FriendData) pf.CreatePacket( buffer, null );
			// Moving to bookmark plus length means the rest of the buffer starts right after the
			// record, whatever the nested read consumed.
			buffer.position( bookmarkPosition + recordLength );
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			// Length slot; WritePacketBody fills it with the nested size; inviterData must not be null.
			protocol.WriteShort(buffer, 0);
			inviterData.SetPacketId(pf.GetPacketId(inviterData));
			inviterData.WritePacketBody(protocol, buffer, pf);
		}
	}
}
