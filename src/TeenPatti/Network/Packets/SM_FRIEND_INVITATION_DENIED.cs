/*
 * Tells the client an invitation was denied, identifying the player by playerId, fbId and a
 * display name; both methods use this order, two longs then the string.
 */
namespace TeenPatti.Network.Packets {

	public class SM_FRIEND_INVITATION_DENIED : BranoVex.Network.Packets.Packet {
		public long playerId;
		public long fbId;
		public string displayName;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			playerId = protocol.ReadLong(buffer);
			fbId = protocol.ReadLong(buffer);
			displayName = protocol.ReadString(buffer);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteLong(buffer, playerId);
			protocol.WriteLong(buffer, fbId);
			protocol.WriteString(buffer, displayName);
		}
	}
}
