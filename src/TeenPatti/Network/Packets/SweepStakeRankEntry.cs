/*
 * Describes one ranking row: player id, a second long id, user name, long score and int rank, in
 * that fixed order; it appears nested inside SweepStakeRanking and SM_SWEEPSTAKE_RANKING.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class SweepStakeRankEntry : Packet {
        public long playerId;
        public long facebookId;
        public string userName;
        public long score;
        public int rank;

        public SweepStakeRankEntry () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            playerId = protocol.ReadLong (buffer);
            facebookId = protocol.ReadLong (buffer);
            userName = protocol.ReadString (buffer);
            score = protocol.ReadLong (buffer);
            // rank is an int while score is a long, so their read calls differ and must stay
            // paired with the writes.
            rank = protocol.ReadInt (buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteLong (buffer, playerId);
            protocol.WriteLong (buffer, facebookId);
            protocol.WriteString (buffer, userName);
            protocol.WriteLong (buffer, score);
            protocol.WriteInt (buffer, rank);
        }


    }
}
