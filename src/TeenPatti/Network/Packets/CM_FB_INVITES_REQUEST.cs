/*
 * Carries a list of long ids, framed as a short count followed by that many longs, read and
 * written in array order.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class CM_FB_INVITES_REQUEST : Packet {
        public long[] allFbInvitesId;

        public CM_FB_INVITES_REQUEST () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // The count is read straight from the buffer, not through protocol, and the array is
            // sized before any element is read.
            allFbInvitesId = new long[buffer.getShort ()];
            for (var i = 0; i < allFbInvitesId.Length; i++) {
                allFbInvitesId [i] = protocol.ReadLong (buffer);
            }
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // A null array throws NullReferenceException here; an empty array writes just a zero
            // count.
            protocol.WriteShort (buffer, allFbInvitesId.Length);
            for (var i = 0; i < allFbInvitesId.Length; i++) {
                protocol.WriteLong (buffer, allFbInvitesId [i]);
            }
        }


    }
}
