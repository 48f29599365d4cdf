/*
 * Sends a batch of FriendData records followed by a firstPacket flag. Each record carries its own
 * short length so the reader can skip straight to the next one.
 */
namespace TeenPatti.Network.Packets {

	public class SM_FRIEND_INFO : BranoVex.Network.Packets.Packet {
		public FriendData[] friendsList;

		public bool firstPacket;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			friendsList = new FriendData[buffer.getShort()];
			for(int i=0; i<friendsList.Length; i++) {
				int recordLength = protocol.ReadShort( buffer );
				int bookmarkPosition = buffer.Position;
				friendsList[i] = (FriendData) pf.CreatePacket( buffer, null );
				buffer.position( bookmarkPosition + recordLength );
			}
			// The flag follows the last record, so it is read only after the loop has realigned
			// past every record; reading it earlier would pick up record bytes.
			firstPacket = protocol.ReadBool(buffer);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteShort(buffer, friendsList.Length);
			for(int i=0; i<friendsList.Length; i++) {
				// Placeholder length written before each record, as in the other list packets;
				// friendsList and each entry must be non-null.
				protocol.WriteShort(buffer, 0);
				friendsList[i].SetPacketId(pf.GetPacketId(friendsList[i]));
				friendsList[i].WritePacketBody(protocol, buffer, pf);
			}
			protocol.WriteBool(buffer, firstPacket);
		}
	}
}
