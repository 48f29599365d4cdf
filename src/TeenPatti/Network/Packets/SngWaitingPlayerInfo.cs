/*
 * Describes one waiting player as a long id, a string name and an int avatar id, in that fixed
 * order, and is carried nested inside SM_SNG_WAITING.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class SngWaitingPlayerInfo : Packet {
        public long playerId;
        public string userName;
        public int avatarId;

        public SngWaitingPlayerInfo () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            playerId = protocol.ReadLong (buffer);
            // String framing comes from protocol; a mismatch would misplace avatarId.
            userName = protocol.ReadString (buffer);
            avatarId = protocol.ReadInt (buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteLong (buffer, playerId);
            protocol.WriteString (buffer, userName);
            protocol.WriteInt (buffer, avatarId);
        }


    }
}
