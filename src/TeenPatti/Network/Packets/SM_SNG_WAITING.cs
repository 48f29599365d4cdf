/*
 * Sends one nested template followed by a list of waiting players, each nested packet framed by a
 * short length slot; the reader walks the same sequence and jumps past each nested body using that
 * length.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {
    public class SM_SNG_WAITING : Packet {
        public SngTemplatePD sngTemplate;
        public SngWaitingPlayerInfo[] players;

        public SM_SNG_WAITING () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // The template's frame comes first, so the player count is read only after the cursor
            // has been moved to the template's end.
            var packetLength = protocol.ReadShort (buffer);
            int startingPosition = buffer.Position;
            sngTemplate = (SngTemplatePD)pf.CreatePacket (buffer, null);
            buffer.position (startingPosition + packetLength);
            players = new SngWaitingPlayerInfo[buffer.getShort ()];
            for (var i = 0; i < players.Length; i++) {
                var packetLength2 = protocol.ReadShort (buffer);
                int startingPosition2 = buffer.Position;
                players [i] = (SngWaitingPlayerInfo)pf.CreatePacket (buffer, null);
                buffer.position (startingPosition2 + packetLength2);
            }
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // sngTemplate and players must both be set before writing; a null one throws
            // NullReferenceException partway through, after some bytes are already in the buffer.
            protocol.WriteShort (buffer, 0);
            sngTemplate.SetPacketId (pf.GetPacketId (sngTemplate));
            sngTemplate.WritePacketBody (protocol, buffer, pf);
            protocol.WriteShort (buffer, players.Length);
            for (var i = 0; i < players.Length; i++) {
                protocol.WriteShort (buffer, 0);
                players [i].SetPacketId (pf.GetPacketId (players [i]));
                players [i].WritePacketBody (protocol, buffer, pf);
            }
        }


    }
}
