/*
 * Reports a friend going online or offline as the player's id followed by an online flag; both
 * methods keep the long before the bool.
 */
namespace TeenPatti.Network.Packets {

	public class SM_FRIEND_STATE_CHANGE : BranoVex.Network.Packets.Packet {
		public long playerId;
		public bool online;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			playerId = protocol.ReadLong(buffer);
			online = protocol.ReadBool(buffer);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteLong(buffer, playerId);
			protocol.WriteBool(buffer, online);
		}
	}
}
