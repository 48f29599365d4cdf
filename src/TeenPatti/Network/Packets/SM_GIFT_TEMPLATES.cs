/*
 * Carries the gift catalogue as an array of GiftTemplatePacketData records, each preceded by a
 * short length. The reader uses that length to jump to the following record; the writer emits a
 * zero slot, sets the nested packet id, then writes the body.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {
	public class SM_GIFT_TEMPLATES : Packet {

		public GiftTemplatePacketData[] gifts;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			// The leading short gives the number of gift records; a count of zero leaves an empty
			// array.
			gifts = new GiftTemplatePacketData[buffer.getShort()];
			for(int i=0; i<gifts.Length; i++) {
				int recordLength = protocol.ReadShort( buffer );
				int bookmarkPosition = buffer.Position;
				gifts[i] = (GiftTemplatePacketData) pf.CreatePacket( buffer, null );
				// Seeking by the declared length keeps the next gift aligned even if the template
				// reader consumed fewer bytes than the record holds.
				buffer.position( bookmarkPosition + recordLength );
			}
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteShort(buffer, gifts.Length);
			for(int i=0; i<gifts.Length; i++) {
				// Length slot; WritePacketBody fills it with the nested size.
				protocol.WriteShort(buffer, 0);
				gifts[i].SetPacketId(pf.GetPacketId(gifts[i]));
				gifts[i].WritePacketBody(protocol, buffer, pf);
			}
		}
	}
}
