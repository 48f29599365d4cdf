/*
 * Tells the client which friend was removed, with the id as the single long in the body.
 */
namespace TeenPatti.Network.Packets {

	public class SM_REMOVE_FRIEND : BranoVex.Network.Packets.Packet {
		public long removedFriendId;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			removedFriendId = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteLong(buffer, removedFriendId);
		}
	}
}
