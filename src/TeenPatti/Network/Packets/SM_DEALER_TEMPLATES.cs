/*
 * Carries the dealer templates as an array of DealerTemplatePacketData, each record preceded by a
 * short length. The reader uses that length to land on the next record; the writer puts out a zero
 * slot and the nested body for each.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {
	public class SM_DEALER_TEMPLATES : Packet {

		public DealerTemplatePacketData[] dealers;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			// The array size is the short count at the front of the body; a count of zero leaves
			// an empty array and skips the loop.
			dealers = new DealerTemplatePacketData[buffer.getShort()];
			for(int i=0; i<dealers.Length; i++) {
				int recordLength = protocol.ReadShort( buffer );
				int bookmarkPosition = buffer.Position;
				dealers[i] = (DealerTemplatePacketData) pf.CreatePacket( buffer, null );
				// Seeking past the record by its declared length keeps later records aligned even
				// if the nested read consumed a different amount.
				buffer.position( bookmarkPosition + recordLength );
			}
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteShort(buffer, dealers.Length);
			for(int i=0; i<dealers.Length; i++) {
				// Length slot; WritePacketBody fills it with the nested size.
				protocol.WriteShort(buffer, 0);
				dealers[i].SetPacketId(pf.GetPacketId(dealers[i]));
				dealers[i].WritePacketBody(protocol, buffer, pf);
			}
		}
	}
}
