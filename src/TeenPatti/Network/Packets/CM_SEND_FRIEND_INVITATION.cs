/*
 * Names the player to invite by id, the packet's only field; the body is that long alone, handled
 * by one ReadLong and WriteLong pair.
 */
namespace TeenPatti.Network.Packets {

	public class CM_SEND_FRIEND_INVITATION : BranoVex.Network.Packets.Packet {
		public long invitedId;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			invitedId = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteLong(buffer, invitedId);
		}
	}
}
