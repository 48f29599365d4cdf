/*
 * A trimmed sweepstake record with id, image string, start and end times, carried as elements of
 * SM_SWEEPSTAKE_LIST's list.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class SweepStakeShortInfo : Packet {
        public long id;
        public string image;
        public long startTime;
        public long endTime;

        public SweepStakeShortInfo () {}

        /// <summary>
        /// Reads the same four fields, in the same order, that WritePacketData writes; the string
        /// between the longs means its framing must match or the times misalign.
        /// </summary>
        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            id = protocol.ReadLong (buffer);
            image = protocol.ReadString (buffer);
            startTime = protocol.ReadLong (buffer);
            endTime = protocol.ReadLong (buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteLong (buffer, id);
            protocol.WriteString (buffer, image);
            protocol.WriteLong (buffer, startTime);
            protocol.WriteLong (buffer, endTime);
        }


    }
}
