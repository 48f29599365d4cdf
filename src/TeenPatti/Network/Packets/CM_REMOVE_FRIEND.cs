/*
 * Carries a single long, the id of the friend to remove; the read and write each handle only that
 * field, so the body is nothing but the id.
 */
namespace TeenPatti.Network.Packets {

	public class CM_REMOVE_FRIEND : BranoVex.Network.Packets.Packet {
		public long friendId;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			friendId = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteLong(buffer, friendId);
		}
	}
}
