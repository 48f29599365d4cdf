/*
 * Wraps one nested sale packet behind a short length slot; reading builds it through the factory,
 * casts it to SalePacketData, and moves the cursor to the frame's end.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class SM_UNLOCKED_SALE : Packet {
        public SalePacketData sale;

        public SM_UNLOCKED_SALE () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            var packetLength = protocol.ReadShort (buffer);
            int startingPosition = buffer.Position;
            sale = (SalePacketData)pf.CreatePacket (buffer, null);
            buffer.position (startingPosition + packetLength);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // The zero short fills the slot the reader treats as the sale's length.
            protocol.WriteShort (buffer, 0);
            sale.SetPacketId (pf.GetPacketId (sale));
            sale.WritePacketBody (protocol, buffer, pf);
        }


    }
}
