/*
 * Sends an array of nested sale packets: a short count, then for each sale a short length slot
 * followed by the sale's own body.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {
    public class SM_SALES_CONFIGURATION : Packet {
        public SalePacketData[] sales;

        public SM_SALES_CONFIGURATION () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            sales = new SalePacketData[buffer.getShort ()];
            for (var i = 0; i < sales.Length; i++) {
                // The length prefix lets the loop jump to the next entry at start plus length,
                // however much the nested reader consumed; for a prefix of 40 the cursor lands at
                // start+40.
                var packetLength = protocol.ReadShort (buffer);
                int startingPosition = buffer.Position;
                sales [i] = (SalePacketData)pf.CreatePacket (buffer, null);
                buffer.position (startingPosition + packetLength);
            }
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteShort (buffer, sales.Length);
            for (var i = 0; i < sales.Length; i++) {
                // Zero goes into the slot the reader uses as this sale's length.
                protocol.WriteShort (buffer, 0);
                sales [i].SetPacketId (pf.GetPacketId (sales [i]));
                sales [i].WritePacketBody (protocol, buffer, pf);
            }
        }


    }
}
