/*
 * Holds an ordered list of rank entries, each nested behind a short length slot, with a short
 * count in front; the reader skips to each frame's end after the factory builds the entry.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {
    public class SweepStakeRanking : Packet {
        public SweepStakeRankEntry[] entries;

        public SweepStakeRanking () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // Entries keep their array order on the wire; an empty array writes and reads just a
            // zero count.
            entries = new SweepStakeRankEntry[buffer.getShort ()];
            for (var i = 0; i < entries.Length; i++) {
                var packetLength = protocol.ReadShort (buffer);
                int startingPosition = buffer.Position;
                entries [i] = (SweepStakeRankEntry)pf.CreatePacket (buffer, null);
                buffer.position (startingPosition + packetLength);
            }
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteShort (buffer, entries.Length);
            for (var i = 0; i < entries.Length; i++) {
                // Zero fills the slot the reader takes as this entry's length.
                protocol.WriteShort (buffer, 0);
                entries [i].SetPacketId (pf.GetPacketId (entries [i]));
                entries [i].WritePacketBody (protocol, buffer, pf);
            }
        }


    }
}
