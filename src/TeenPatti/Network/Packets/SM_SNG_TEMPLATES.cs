/*
 * Sends a list of nested template packets: a short count, then for each template a short length
 * slot and the template's body, as SM_SALES_CONFIGURATION does for sales.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class SM_SNG_TEMPLATES : Packet {
        public SngTemplatePD[] templates;

        public SM_SNG_TEMPLATES () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            templates = new SngTemplatePD[buffer.getShort ()];
            for (var i = 0; i < templates.Length; i++) {
                var packetLength = protocol.ReadShort (buffer);
                int startingPosition = buffer.Position;
                // The cast throws InvalidCastException if the factory builds any type other than
                // SngTemplatePD; resetting the position after it keeps later entries aligned.
                templates [i] = (SngTemplatePD)pf.CreatePacket (buffer, null);
                buffer.position (startingPosition + packetLength);
            }
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteShort (buffer, templates.Length);
            for (var i = 0; i < templates.Length; i++) {
                // Zero is written into the slot the reader takes as this entry's length.
                protocol.WriteShort (buffer, 0);
                templates [i].SetPacketId (pf.GetPacketId (templates [i]));
                templates [i].WritePacketBody (protocol, buffer, pf);
            }
        }


    }
}
