/*
 * Carries a single long sale id as its whole body; reader and writer both use the protocol's long
 * form, so changing the field type means changing both calls.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class SM_REMOVE_SALE : Packet {
        public long saleId;

        public SM_REMOVE_SALE () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            saleId = protocol.ReadLong (buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteLong (buffer, saleId);
        }


    }
}
