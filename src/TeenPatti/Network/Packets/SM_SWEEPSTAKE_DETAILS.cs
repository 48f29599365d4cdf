/*
 * Wraps one nested sweepstake info packet behind a short length slot, so the reader can skip to
 * the frame's end after the factory builds it.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class SM_SWEEPSTAKE_DETAILS : Packet {
        public SweepStakeInfo info;

        public SM_SWEEPSTAKE_DETAILS () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            var packetLength = protocol.ReadShort (buffer);
            int startingPosition = buffer.Position;
            info = (SweepStakeInfo)pf.CreatePacket (buffer, null);
            buffer.position (startingPosition + packetLength);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // The nested id is set from pf before the body is written; info must be non-null.
            protocol.WriteShort (buffer, 0);
            info.SetPacketId (pf.GetPacketId (info));
            info.WritePacketBody (protocol, buffer, pf);
        }


    }
}
