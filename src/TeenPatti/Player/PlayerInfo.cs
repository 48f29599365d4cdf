/*
 * Plain holder of one player's id, name, avatar, chip count and online flag, optionally copied
 * field by field from a packet.
 */
using TeenPatti.Network.Packets;

namespace TeenPatti.Player {
	public class PlayerInfo {

		public long uniqueId;
		public string userName;
		public int avatarId;
		public long chips;
		public bool online;

		public PlayerInfo() {

		}

		public PlayerInfo(PlayerInfoPacketData pd) {

			uniqueId = pd.uniqueId;
			userName = pd.userName;
			avatarId = pd.avatarId;
			chips = pd.chips;
			online = pd.online;
		}
	}
}
