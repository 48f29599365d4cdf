/*
 * Carries a bonus amount with its reward type: the reader takes an enum and then a long, and the
 * writer emits them in the same order.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;
using TeenPatti;
using TeenPatti.Notification;
using TeenPatti.Game;

namespace TeenPatti.Network.Packets {
	public class SM_GAME_BONUS: Packet {

		public GameRewardType rewardType;
		public long	bonus;


		public SM_GAME_BONUS() {
		}

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			rewardType = (GameRewardType) protocol.ReadEnum(buffer, typeof(GameRewardType));
			bonus = protocol.ReadLong( buffer );
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			// The enum is written as one byte, so GameRewardType values above 255 would be
			// truncated by the cast.
			protocol.WriteByte(buffer, (byte)rewardType);
			protocol.WriteLong( buffer, bonus );
		}
	}
}
