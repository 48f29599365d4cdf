/*
 * Describes one sweepstake in full as ten fields in fixed order, mixing longs, strings, an int and
 * a single-byte enum; SM_SWEEPSTAKE_DETAILS and SM_SWEEPSTAKE_LIST carry it nested.
 */
using BranoVex.Network.Buffer;
using TeenPatti.SweepStakes;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class SweepStakeInfo : Packet {
        public long id;
        public string title;
        public string description;
        public int maxWinnersCnt;
        /// <summary>
        /// startTime and endTime are raw longs; nothing here interprets their unit or checks that
        /// start precedes end.
        /// </summary>
        public long startTime;
        public long endTime;
        public string prizeDescription;
        public SweepStakeScoreType scoreType;
        public string image;
        public string termsAndConditionsURL;

        public SweepStakeInfo () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // Every read must match the write order below; inserting a field in one method only
            // shifts each later string and long onto the wrong bytes.
            id = protocol.ReadLong (buffer);
            title = protocol.ReadString (buffer);
            description = protocol.ReadString (buffer);
            maxWinnersCnt = protocol.ReadInt (buffer);
            startTime = protocol.ReadLong (buffer);
            endTime = protocol.ReadLong (buffer);
            prizeDescription = protocol.ReadString (buffer);
            // scoreType is written as a single byte and read through ReadEnum, so its values must
            // fit in a byte.
            scoreType = (SweepStakeScoreType)protocol.ReadEnum (buffer, typeof(SweepStakeScoreType));
            image = protocol.ReadString (buffer);
            termsAndConditionsURL = protocol.ReadString (buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteLong (buffer, id);
            protocol.WriteString (buffer, title);
            protocol.WriteString (buffer, description);
            protocol.WriteInt (buffer, maxWinnersCnt);
            protocol.WriteLong (buffer, startTime);
            protocol.WriteLong (buffer, endTime);
            protocol.WriteString (buffer, prizeDescription);
            protocol.WriteByte (buffer, (byte)scoreType);
            protocol.WriteString (buffer, image);
            protocol.WriteString (buffer, termsAndConditionsURL);
        }


    }
}
