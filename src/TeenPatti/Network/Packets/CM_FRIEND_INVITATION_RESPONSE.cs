/*
 * Answers a friend invitation with the inviter's id as a long followed by an accept flag; reading
 * and writing use this same order, so the id always comes before the bool.
 */
namespace TeenPatti.Network.Packets {

	public class CM_FRIEND_INVITATION_RESPONSE : BranoVex.Network.Packets.Packet {
		public long inviterId;
		public bool accept;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			inviterId = protocol.ReadLong(buffer);
			accept = protocol.ReadBool(buffer);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteLong(buffer, inviterId);
			protocol.WriteBool(buffer, accept);
		}
	}
}
