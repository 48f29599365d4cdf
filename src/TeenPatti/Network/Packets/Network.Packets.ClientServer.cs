/*
 * Defines the messages that client and server exchange: login requests and the login reply, chat,
 * mute and abuse reports, daily rewards, join-game requests, player stats and balance updates.
 * Each class overrides ReadPacketData and WritePacketData, and the buffer carries no field names,
 * so both must handle the same fields in the same order. Nested packets are written after a short
 * length slot and read back through the packet factory. The reader then moves the buffer to the
 * recorded start plus that length, so later fields stay aligned however many bytes the nested read
 * used. Enum fields are written with WriteByte after a byte cast and read back through ReadEnum.
 */
using TeenPatti.Auth;
using TeenPatti.Friends;
using BranoVex.Network;
using TeenPatti.Game;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using TeenPatti.Matching;

namespace TeenPatti.Network.Packets
{
	/// <summary>
	/// Both overrides only call base, so the bytes on the wire are exactly those of
	/// CM_AUTH_BASE_REMOVED_IN_156; the class adds no fields and differs from its base only by
	/// type.
	/// </summary>
	public class CM_DEVICE_AUTH_REMOVED_IN_156 : CM_AUTH_BASE_REMOVED_IN_156, PreloadingPacket
	{
		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			base.WritePacketData(protocol, buffer, pf);
		}
	}

	/// <summary>
	/// The token goes on the wire ahead of every field of CM_AUTH_BASE, and reading follows the
	/// same order.
	/// </summary>
	public class CM_FACEBOOK_AUTH : CM_AUTH_BASE, PreloadingPacket
	{
		public string fbAuthToken;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The token must be read before base.ReadPacketData, because WritePacketData emits it
			// before the base fields; swapping the two calls would make the base read the token's
			// bytes.
			this.fbAuthToken = protocol.ReadString(buffer);
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, this.fbAuthToken);
			base.WritePacketData(protocol, buffer, pf);
		}
	}

	/// <summary>
	/// Stands alone rather than inheriting an auth base, so its whole layout is here: device type
	/// byte, token, device id, resume flag, adKey, then clientVersion as an int.
	/// </summary>
	public class CM_FACEBOOK_AUTH_REMOVED_IN_1400 : Packet, PreloadingPacket
	{
		public DeviceType deviceType;

		public string fbAuthToken;

		public string deviceId;

		public bool resumingGame;

		public string adKey;

		public int clientVersion;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// Must mirror the WriteByte in WritePacketData; any change to how deviceType is
			// encoded must be made on both sides.
			this.deviceType = (DeviceType)protocol.ReadEnum(buffer, typeof(DeviceType));
			this.fbAuthToken = protocol.ReadString(buffer);
			this.deviceId = protocol.ReadString(buffer);
			this.resumingGame = protocol.ReadBool(buffer);
			this.adKey = protocol.ReadString(buffer);
			// clientVersion is the last field, so anything appended after it must also be appended
			// to WritePacketData, in the same position.
			this.clientVersion = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteByte(buffer, (byte)this.deviceType);
			protocol.WriteString(buffer, this.fbAuthToken);
			protocol.WriteString(buffer, this.deviceId);
			protocol.WriteBool(buffer, this.resumingGame);
			protocol.WriteString(buffer, this.adKey);
			protocol.WriteInt(buffer, this.clientVersion);
		}
	}

	/// <summary>
	/// Same pattern as CM_FACEBOOK_AUTH: the token comes first, then the fields of
	/// CM_AUTH_BASE_REMOVED_IN_156.
	/// </summary>
	public class CM_FACEBOOK_AUTH_REMOVED_IN_156 : CM_AUTH_BASE_REMOVED_IN_156, PreloadingPacket
	{
		public string fbAuthToken;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.fbAuthToken = protocol.ReadString(buffer);
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, this.fbAuthToken);
			base.WritePacketData(protocol, buffer, pf);
		}
	}

	/// <summary>
	/// Layout: device type byte, device id string, resume flag; no token field.
	/// </summary>
	public class OLD_CM_DEVICE_AUTH_V105 : Packet, PreloadingPacket
	{
		public DeviceType deviceType;

		public string deviceId;

		public bool resumingGame;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.deviceType = (DeviceType)protocol.ReadEnum(buffer, typeof(DeviceType));
			this.deviceId = protocol.ReadString(buffer);
			this.resumingGame = protocol.ReadBool(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteByte(buffer, (byte)this.deviceType);
			protocol.WriteString(buffer, this.deviceId);
			protocol.WriteBool(buffer, this.resumingGame);
		}
	}

	/// <summary>
	/// Has the same first four fields, in the same order, as CM_FACEBOOK_AUTH_REMOVED_IN_1400, but
	/// ends after resumingGame, with no adKey or clientVersion.
	/// </summary>
	public class OLD_CM_FACEBOOK_AUTH_V105 : Packet, PreloadingPacket
	{
		public DeviceType deviceType;

		public string fbAuthToken;

		public string deviceId;

		public bool resumingGame;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.deviceType = (DeviceType)protocol.ReadEnum(buffer, typeof(DeviceType));
			this.fbAuthToken = protocol.ReadString(buffer);
			this.deviceId = protocol.ReadString(buffer);
			this.resumingGame = protocol.ReadBool(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteByte(buffer, (byte)this.deviceType);
			protocol.WriteString(buffer, this.fbAuthToken);
			protocol.WriteString(buffer, this.deviceId);
			protocol.WriteBool(buffer, this.resumingGame);
		}
	}

	/// <summary>
	/// Two enums, each written as one byte: the login outcome first, then the game state.
	/// </summary>
	public class SM_AUTH_RESPONSE : Packet
	{
		public AuthResponse authResponse;

		public GameState gameState;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The read order must stay authResponse then gameState, to match the two WriteByte
			// calls below.
			this.authResponse = (AuthResponse)protocol.ReadEnum(buffer, typeof(AuthResponse));
			this.gameState = (GameState)protocol.ReadEnum(buffer, typeof(GameState));
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteByte(buffer, (byte)this.authResponse);
			protocol.WriteByte(buffer, (byte)this.gameState);
		}
	}

	/// <summary>
	/// One int payload holding the reward amount.
	/// </summary>
	public class SM_CLIENT_UPDATE_REWARD : Packet
	{
		public int reward;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.reward = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt(buffer, this.reward);
		}
	}

	/// <summary>
	/// Carries no payload; both overrides are empty, so the packet's type alone is the message.
	/// </summary>
	public class SM_CONSUME_PUSHNOTIFICATION_KEY : Packet
	{
		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
	}

	/// <summary>
	/// Carries only the target player's id, as one long.
	/// </summary>
	public class CM_MUTE_PLAYER : Packet
	{
		public long playerId;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.playerId = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.playerId);
		}
	}

	/// <summary>
	/// Carries only the reported player's id, as one long.
	/// </summary>
	public class CM_REPORT_ABUSE : Packet
	{
		public long abuserPlayerId;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.abuserPlayerId = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.abuserPlayerId);
		}
	}

	/// <summary>
	/// The seat byte picks the recipient at the table and comes before the message text; the reader
	/// takes them in the same order.
	/// </summary>
	public class CM_SEND_CHAT_MESSAGE_PRIVATE : Packet
	{
		public byte seatIndex;

		public string message;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.seatIndex = protocol.ReadByte(buffer);
			this.message = protocol.ReadString(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteByte(buffer, this.seatIndex);
			protocol.WriteString(buffer, this.message);
		}
	}

	/// <summary>
	/// Carries only the message text, with no seat, so it is addressed to the whole table.
	/// </summary>
	public class CM_SEND_CHAT_MESSAGE_TO_TABLE : Packet
	{
		public string message;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.message = protocol.ReadString(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, this.message);
		}
	}

	/// <summary>
	/// Same layout as CM_MUTE_PLAYER, a single long; only the packet type tells the two apart.
	/// </summary>
	public class CM_UNMUTE_PLAYER : Packet
	{
		public long playerId;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.playerId = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.playerId);
		}
	}

	/// <summary>
	/// Sender seat byte, then the text; the same layout as SM_PUBLIC_CHAT_MESSAGE.
	/// </summary>
	public class SM_PRIVATE_CHAT_MESSAGE : Packet
	{
		public byte senderSeatId;

		public string message;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.senderSeatId = protocol.ReadByte(buffer);
			this.message = protocol.ReadString(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteByte(buffer, this.senderSeatId);
			protocol.WriteString(buffer, this.message);
		}
	}

	/// <summary>
	/// Same bytes as SM_PRIVATE_CHAT_MESSAGE; only the packet type marks the message as public.
	/// </summary>
	public class SM_PUBLIC_CHAT_MESSAGE : Packet
	{
		public byte senderSeatId;

		public string message;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.senderSeatId = protocol.ReadByte(buffer);
			this.message = protocol.ReadString(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteByte(buffer, this.senderSeatId);
			protocol.WriteString(buffer, this.message);
		}
	}

	/// <summary>
	/// Three bonus ints, then a short count, then each day entry as a length-prefixed nested
	/// packet.
	/// </summary>
	public class DailyRewardConfigPacketData : Packet
	{
		public int baseDailyBonus;

		public int fbFanpageLikeBonus;

		public int fbConnectBonus;

		public DayConfigPacketData[] daysBonus;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.baseDailyBonus = protocol.ReadInt(buffer);
			this.fbFanpageLikeBonus = protocol.ReadInt(buffer);
			this.fbConnectBonus = protocol.ReadInt(buffer);
			// The count is read straight from the buffer with getShort, while the write side uses
			// protocol.WriteShort, so both must use the same two-byte encoding for the count to
			// line up. A negative count makes the array allocation throw OverflowException.
			this.daysBonus = new DayConfigPacketData[(int)buffer.getShort()];
			for (int i = 0; i < this.daysBonus.Length; i++)
			{
				// Each entry reads its length prefix, remembers where the body starts, and lets
				// the factory build the entry. The buffer is then set to start plus length. For
				// example, with a prefix of 10 and a body starting at position 50, the next
				// entry's prefix is read at 60, even if CreatePacket used fewer bytes.
				int num = (int)protocol.ReadShort(buffer);
				int position = buffer.Position;
				this.daysBonus[i] = (DayConfigPacketData)pf.CreatePacket(buffer, null);
				buffer.position(position + num);
			}
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt(buffer, this.baseDailyBonus);
			protocol.WriteInt(buffer, this.fbFanpageLikeBonus);
			protocol.WriteInt(buffer, this.fbConnectBonus);
			protocol.WriteShort(buffer, this.daysBonus.Length);
			for (int i = 0; i < this.daysBonus.Length; i++)
			{
				// Length slot; WritePacketBody fills it with the nested size.
				protocol.WriteShort(buffer, 0);
				// The read side rebuilds entries through pf.CreatePacket with no type hint, so
				// each entry is given the factory's id for its class before its body is written.
				this.daysBonus[i].SetPacketId(pf.GetPacketId(this.daysBonus[i]));
				this.daysBonus[i].WritePacketBody(protocol, buffer, pf);
			}
		}
	}

	/// <summary>
	/// Two ints, day then bonus; this is the element type of DailyRewardConfigPacketData.daysBonus.
	/// </summary>
	public class DayConfigPacketData : Packet
	{
		public int day;

		public int bonus;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.day = protocol.ReadInt(buffer);
			this.bonus = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt(buffer, this.day);
			protocol.WriteInt(buffer, this.bonus);
		}
	}

	/// <summary>
	/// The nested config comes first, behind a length prefix, followed by the login streak, the
	/// chip reward and two flags.
	/// </summary>
	public class SM_DAILY_REWARD : Packet
	{
		public DailyRewardConfigPacketData config;

		public int consecutiveLoginDays;

		public long rewardChipsAmount;

		public bool removed_connectedToFb;

		public bool removed_likesFanPage;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The prefix gives the config's byte length. After the factory builds it, the position
			// jumps to start plus length, so consecutiveLoginDays is read from the right offset.
			int num = (int)protocol.ReadShort(buffer);
			int position = buffer.Position;
			this.config = (DailyRewardConfigPacketData)pf.CreatePacket(buffer, null);
			buffer.position(position + num);
			this.consecutiveLoginDays = protocol.ReadInt(buffer);
			this.rewardChipsAmount = protocol.ReadLong(buffer);
			// Both flags are still read and written, and removing either one on only one side
			// would shift every later byte.
			this.removed_connectedToFb = protocol.ReadBool(buffer);
			this.removed_likesFanPage = protocol.ReadBool(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// Length slot; WritePacketBody fills it with the nested size; config must not be null.
			protocol.WriteShort(buffer, 0);
			this.config.SetPacketId(pf.GetPacketId(this.config));
			this.config.WritePacketBody(protocol, buffer, pf);
			protocol.WriteInt(buffer, this.consecutiveLoginDays);
			protocol.WriteLong(buffer, this.rewardChipsAmount);
			protocol.WriteBool(buffer, this.removed_connectedToFb);
			protocol.WriteBool(buffer, this.removed_likesFanPage);
		}
	}

	/// <summary>
	/// No payload; sending the packet type alone is the request.
	/// </summary>
	public class CM_CANCEL_JOIN_GAME : Packet
	{
		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
	}

	/// <summary>
	/// Layout: table-limit flag, then the game type as one byte.
	/// </summary>
	public class CM_REQUEST_JOIN_GAME : Packet
	{
		public bool limitTable;

		public TeenPattiGameType gameType;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.limitTable = protocol.ReadBool(buffer);
			this.gameType = (TeenPattiGameType)protocol.ReadEnum(buffer, typeof(TeenPattiGameType));
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteBool(buffer, this.limitTable);
			protocol.WriteByte(buffer, (byte)this.gameType);
		}
	}

	/// <summary>
	/// No payload, unlike CM_REQUEST_JOIN_GAME, which also carries a limit flag and a game type.
	/// </summary>
	public class CM_REQUEST_JOIN_GAME_V103 : Packet
	{
		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
	}

	/// <summary>
	/// A single byte holds the failure reason.
	/// </summary>
	public class SM_JOIN_GAME_FAILED : Packet
	{
		public JoinGameFailReason reason;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.reason = (JoinGameFailReason)protocol.ReadEnum(buffer, typeof(JoinGameFailReason));
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteByte(buffer, (byte)this.reason);
		}
	}

	/// <summary>
	/// Counters and records, with the biggest hand held as a nested packet between gamesPlayed and
	/// biggestPotWon.
	/// </summary>
	public class PublicPlayerStats : Packet
	{
		public int gamesPlayed;

		public TeenpattiHand biggestHand;

		public long biggestPotWon;

		public long biggestChipsLevel;

		public int countPacked;

		public int countAllIn;

		public int potsWon;

		public long registrationDate;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.gamesPlayed = protocol.ReadInt(buffer);
			// The nested hand uses the same prefix-and-skip framing as the daily reward config, so
			// biggestPotWon is read from start plus length, not from wherever the hand's reader
			// stopped.
			int num = (int)protocol.ReadShort(buffer);
			int position = buffer.Position;
			this.biggestHand = (TeenpattiHand)pf.CreatePacket(buffer, null);
			buffer.position(position + num);
			this.biggestPotWon = protocol.ReadLong(buffer);
			this.biggestChipsLevel = protocol.ReadLong(buffer);
			this.countPacked = protocol.ReadInt(buffer);
			this.countAllIn = protocol.ReadInt(buffer);
			this.potsWon = protocol.ReadInt(buffer);
			// registrationDate is a raw long, passed through without any conversion.
			this.registrationDate = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt(buffer, this.gamesPlayed);
			// Length slot; WritePacketBody fills it with the nested size; biggestHand must not be null.
			protocol.WriteShort(buffer, 0);
			this.biggestHand.SetPacketId(pf.GetPacketId(this.biggestHand));
			this.biggestHand.WritePacketBody(protocol, buffer, pf);
			protocol.WriteLong(buffer, this.biggestPotWon);
			protocol.WriteLong(buffer, this.biggestChipsLevel);
			protocol.WriteInt(buffer, this.countPacked);
			protocol.WriteInt(buffer, this.countAllIn);
			protocol.WriteInt(buffer, this.potsWon);
			protocol.WriteLong(buffer, this.registrationDate);
		}
	}

	/// <summary>
	/// Two ints, giftId then durationLeft.
	/// </summary>
	public class GiftPacketData : Packet
	{
		public int giftId;

		public int durationLeft;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.giftId = protocol.ReadInt(buffer);
			this.durationLeft = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt(buffer, this.giftId);
			protocol.WriteInt(buffer, this.durationLeft);
		}
	}

	/// <summary>
	/// Layout: id long, name string, avatar int, chips long, online and VIP flags, then exp long;
	/// reading mirrors this order exactly.
	/// </summary>
	public class PlayerInfoPacketData : Packet
	{
		public long uniqueId;

		public string userName;

		public int avatarId;

		public long chips;

		public bool online;

		public bool isVip;

		public long exp;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.uniqueId = protocol.ReadLong(buffer);
			this.userName = protocol.ReadString(buffer);
			this.avatarId = protocol.ReadInt(buffer);
			this.chips = protocol.ReadLong(buffer);
			this.online = protocol.ReadBool(buffer);
			this.isVip = protocol.ReadBool(buffer);
			this.exp = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.uniqueId);
			protocol.WriteString(buffer, this.userName);
			protocol.WriteInt(buffer, this.avatarId);
			protocol.WriteLong(buffer, this.chips);
			protocol.WriteBool(buffer, this.online);
			protocol.WriteBool(buffer, this.isVip);
			protocol.WriteLong(buffer, this.exp);
		}
	}

	/// <summary>
	/// One int reward amount.
	/// </summary>
	public class SM_CHARACTER_CREATION_REWARD : Packet
	{
		public int reward;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.reward = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt(buffer, this.reward);
		}
	}

	/// <summary>
	/// chips is a long, unlike SM_GOLD_UPDATED, which sends gold as an int.
	/// </summary>
	public class SM_CHIPS_UPDATED : Packet
	{
		public long chips;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.chips = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.chips);
		}
	}

	/// <summary>
	/// Byte for byte the same as SM_CHIPS_UPDATED; only the packet type differs.
	/// </summary>
	public class SM_CHIPS_UPDATED_OLD : Packet
	{
		public long chips;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.chips = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.chips);
		}
	}

	/// <summary>
	/// exp as a long, then the level as an int, in that order.
	/// </summary>
	public class SM_EXP_UPDATED : Packet
	{
		public long exp;

		public int lvl;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.exp = protocol.ReadLong(buffer);
			this.lvl = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.exp);
			protocol.WriteInt(buffer, this.lvl);
		}
	}

	/// <summary>
	/// gold is a four-byte int on the wire, so it must stay ReadInt and WriteInt on both sides.
	/// </summary>
	public class SM_GOLD_UPDATED : Packet
	{
		public int gold;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.gold = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt(buffer, this.gold);
		}
	}

	/// <summary>
	/// The seat byte says which player at the table the new chip count, a long, belongs to.
	/// </summary>
	public class SM_PLAYER_AT_TABLE_CHIPS_UPDATED : Packet
	{
		public byte seatId;

		public long chips;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.seatId = protocol.ReadByte(buffer);
			this.chips = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteByte(buffer, this.seatId);
			protocol.WriteLong(buffer, this.chips);
		}
	}
}
