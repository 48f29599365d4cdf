/*
 * Sends a sweepstake id, then a nested ranking, then the current player's own nested rank entry;
 * both nested packets sit behind a short length slot so the reader can skip to each one's end.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class SM_SWEEPSTAKE_RANKING : Packet {
        public long sweepStakeId;
        public SweepStakeRanking ranking;
        public SweepStakeRankEntry thisPlayerRank;

        public SM_SWEEPSTAKE_RANKING () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            sweepStakeId = protocol.ReadLong (buffer);
            // The id is a plain long with no frame, so it is read before the first length prefix.
            var packetLength = protocol.ReadShort (buffer);
            int startingPosition = buffer.Position;
            ranking = (SweepStakeRanking)pf.CreatePacket (buffer, null);
            buffer.position (startingPosition + packetLength);
            var packetLength2 = protocol.ReadShort (buffer);
            int startingPosition2 = buffer.Position;
            thisPlayerRank = (SweepStakeRankEntry)pf.CreatePacket (buffer, null);
            buffer.position (startingPosition2 + packetLength2);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteLong (buffer, sweepStakeId);
            protocol.WriteShort (buffer, 0);
            ranking.SetPacketId (pf.GetPacketId (ranking));
            ranking.WritePacketBody (protocol, buffer, pf);
            // ranking and thisPlayerRank are written without null checks; either one null throws
            // NullReferenceException after earlier fields are already in the buffer.
            protocol.WriteShort (buffer, 0);
            thisPlayerRank.SetPacketId (pf.GetPacketId (thisPlayerRank));
            thisPlayerRank.WritePacketBody (protocol, buffer, pf);
        }


    }
}
