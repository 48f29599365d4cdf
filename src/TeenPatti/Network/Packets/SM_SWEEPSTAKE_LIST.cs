/*
 * Sends the most recent full sweepstake followed by a list of short sweepstake entries; every
 * nested packet sits behind a short length slot, and the array is preceded by a short count.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {
    public class SM_SWEEPSTAKE_LIST : Packet {
        public SweepStakeInfo lastSweepStake;
        public SweepStakeShortInfo[] list;

        public SM_SWEEPSTAKE_LIST () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // Reading order mirrors writing: the single info frame, then the count, then each
            // entry's frame; reading the count before skipping the first frame would take it from
            // inside that frame.
            var packetLength = protocol.ReadShort (buffer);
            int startingPosition = buffer.Position;
            lastSweepStake = (SweepStakeInfo)pf.CreatePacket (buffer, null);
            buffer.position (startingPosition + packetLength);
            list = new SweepStakeShortInfo[buffer.getShort ()];
            for (var i = 0; i < list.Length; i++) {
                var packetLength2 = protocol.ReadShort (buffer);
                int startingPosition2 = buffer.Position;
                list [i] = (SweepStakeShortInfo)pf.CreatePacket (buffer, null);
                buffer.position (startingPosition2 + packetLength2);
            }
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // lastSweepStake must be set even when list is empty, since it is written
            // unconditionally.
            protocol.WriteShort (buffer, 0);
            lastSweepStake.SetPacketId (pf.GetPacketId (lastSweepStake));
            lastSweepStake.WritePacketBody (protocol, buffer, pf);
            protocol.WriteShort (buffer, list.Length);
            for (var i = 0; i < list.Length; i++) {
                protocol.WriteShort (buffer, 0);
                list [i].SetPacketId (pf.GetPacketId (list [i]));
                list [i].WritePacketBody (protocol, buffer, pf);
            }
        }


    }
}
