/*
 * Defines the messages exchanged with a server through the BranoVex networking library. Each is a
 * Packet subclass whose ReadPacketData fills its public fields from a ByteBuffer and whose
 * WritePacketData writes the same fields, in the same order, through an IProtocol. No field
 * carries a tag, so the wire layout is just the order of the calls: if the reader and writer fall
 * out of step, every later field is misread. Nested packets and packet arrays go through the
 * IPacketFactory, and each element is preceded by a short length. On read the factory builds the
 * element, then the buffer is moved to the saved start plus that length. Enums are read with
 * ReadEnum and written as a single byte.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
namespace TeenPatti.Network.Packets
{
	/// <summary>
	/// Wraps several packets in one message; on read each inner packet is built by the factory from
	/// its own length-prefixed slice of the buffer, and on write each one gets its id and is
	/// written in turn.
	/// </summary>
	public class SM_BATCHED_PACKET : Packet
	{
		/// <summary>
		/// Inner packets in wire order; must be non-null before WritePacketData, because its Length
		/// is written first.
		/// </summary>
		public Packet[] packets;
		
		public SM_BATCHED_PACKET() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The element count is read as a short straight from the buffer, so the array is sized
			// before any element is read; a count of zero gives an empty array and nothing more is
			// read.
			packets = new Packet[buffer.getShort()];
			for(int i = 0 ; i < packets.Length ; i++){
				// Byte length of the next inner packet, read before its body so the reader can
				// move to the next element no matter how much CreatePacket consumes.
				int packetLength = protocol.ReadShort(buffer);
				
				// Start of the inner packet's bytes, saved so the position can be set relative to
				// it after the factory has read.
				int _curpos = buffer.Position;
				// The factory reads the packet from the current position and returns it as a
				// Packet; the second argument is passed as null.
				packets[i] = pf.CreatePacket(buffer, null);
				// Jumps to start plus declared length, so an inner reader that leaves bytes
				// unread, or reads past its slice, does not shift the next element; with _curpos
				// 40 and packetLength 12, the next length prefix is read at 52.
				buffer.position(_curpos + packetLength);;
			}
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The count goes first so the reader can size its array.
			protocol.WriteShort(buffer, packets.Length);
			for(int i = 0 ; i < packets.Length ; i++){
				// Writes a short into the slot the reader treats as this element's length, just
				// ahead of the body.
				protocol.WriteShort(buffer, 0);
				// The id is looked up in the factory for this object and set on it before its body
				// is written.
				packets[i].SetPacketId(pf.GetPacketId(packets[i]));
				// Each element is written with the same protocol and factory, so any nested
				// packets inside it follow the same layout rules.
				packets[i].WritePacketBody(protocol, buffer, pf);
			}
		}
	}
	
	/// <summary>
	/// Carries a fixed run of feature flags plus one text value, read and written field by field in
	/// declaration order.
	/// </summary>
	public class SM_CONFIG : Packet
	{
		public bool nonLimitTables;
		public bool fairDealTables;
		public bool muflisGameTypeTables;
		public bool bestOfFourGameTypeTables;
		public bool imagineOneGameTypeTables;
		public bool royalGameTypeTables;
		public bool royalPrivateTables;
		public bool nonLimitPrivateTables;
		public bool sweepstakesTileEnabled;
		public string sweepstakesTileText;
		public bool privateTablesEnabled;
		public bool hukamGameTypeTables;
		public bool sng;
		public bool displayFreeChipsLobbyTile;
		public bool invitationToLimitedTableEnabled;
		public bool invitationToNonLimitedTableEnabled;
		
		public SM_CONFIG() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			nonLimitTables = protocol.ReadBool(buffer);
			fairDealTables = protocol.ReadBool(buffer);
			muflisGameTypeTables = protocol.ReadBool(buffer);
			bestOfFourGameTypeTables = protocol.ReadBool(buffer);
			imagineOneGameTypeTables = protocol.ReadBool(buffer);
			royalGameTypeTables = protocol.ReadBool(buffer);
			royalPrivateTables = protocol.ReadBool(buffer);
			nonLimitPrivateTables = protocol.ReadBool(buffer);
			sweepstakesTileEnabled = protocol.ReadBool(buffer);
			// The only variable-length field, placed after the ninth bool; any move here must be
			// matched in WritePacketData, or the remaining six bools come from the wrong bytes.
			sweepstakesTileText = protocol.ReadString(buffer);
			privateTablesEnabled = protocol.ReadBool(buffer);
			hukamGameTypeTables = protocol.ReadBool(buffer);
			sng = protocol.ReadBool(buffer);
			displayFreeChipsLobbyTile = protocol.ReadBool(buffer);
			invitationToLimitedTableEnabled = protocol.ReadBool(buffer);
			invitationToNonLimitedTableEnabled = protocol.ReadBool(buffer);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// Same order as ReadPacketData, flag by flag, with the string in the same slot.
			protocol.WriteBool(buffer, nonLimitTables);
			protocol.WriteBool(buffer, fairDealTables);
			protocol.WriteBool(buffer, muflisGameTypeTables);
			protocol.WriteBool(buffer, bestOfFourGameTypeTables);
			protocol.WriteBool(buffer, imagineOneGameTypeTables);
			protocol.WriteBool(buffer, royalGameTypeTables);
			protocol.WriteBool(buffer, royalPrivateTables);
			protocol.WriteBool(buffer, nonLimitPrivateTables);
			protocol.WriteBool(buffer, sweepstakesTileEnabled);
			protocol.WriteString(buffer, sweepstakesTileText);
			protocol.WriteBool(buffer, privateTablesEnabled);
			protocol.WriteBool(buffer, hukamGameTypeTables);
			protocol.WriteBool(buffer, sng);
			protocol.WriteBool(buffer, displayFreeChipsLobbyTile);
			protocol.WriteBool(buffer, invitationToLimitedTableEnabled);
			protocol.WriteBool(buffer, invitationToNonLimitedTableEnabled);
		}
	}
	
	/// <summary>
	/// Carries one close reason, stored as a single byte on the wire.
	/// </summary>
	public class SM_CONNECTION_CLOSED : Packet, PacketForceHandledAfterDC
	{
		public ConnectionCloseReason reason;
		
		public SM_CONNECTION_CLOSED() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// ReadEnum is passed the enum type, and its result is cast back to
			// ConnectionCloseReason.
			reason = (ConnectionCloseReason) protocol.ReadEnum(buffer, typeof(ConnectionCloseReason));
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// Written as one byte, so the enum value must fit in 0 to 255; the cast keeps only the
			// low eight bits, so 258 would go out as 2.
			protocol.WriteByte(buffer, (byte)reason);
		}
	}
	
	/// <summary>
	/// Sends two version ints, a long, and a list of per-client version entries, and the list is
	/// built through the factory like other nested arrays.
	/// </summary>
	public class SM_INIT : Packet
	{
		public int removedminClientVersionNumber;
		public int latestClientVersionNumber;
		public long serverTime;
		public ClientVersionHolder[] versions;
		
		public SM_INIT() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			removedminClientVersionNumber = protocol.ReadInt(buffer);
			latestClientVersionNumber = protocol.ReadInt(buffer);
			serverTime = protocol.ReadLong(buffer);
			// The entry count is read as a short directly from the buffer, before any entry.
			versions = new ClientVersionHolder[buffer.getShort()];
			for(int i = 0 ; i < versions.Length ; i++){
				int packetLength = protocol.ReadShort(buffer);
				
				int _curpos = buffer.Position;
				// The factory's result must be a ClientVersionHolder, or the explicit cast throws
				// InvalidCastException; a null result passes the cast and is stored as null.
				versions[i] = (ClientVersionHolder) pf.CreatePacket(buffer, null);
				// As with the batched packet, the next entry starts at the saved position plus the
				// declared length.
				buffer.position(_curpos + packetLength);;
			}
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// Fields go out in the order ReadPacketData reads them: the two ints and the long come
			// before the array.
			protocol.WriteInt(buffer, removedminClientVersionNumber);
			protocol.WriteInt(buffer, latestClientVersionNumber);
			protocol.WriteLong(buffer, serverTime);
			// versions must be non-null here, since its Length is written first.
			protocol.WriteShort(buffer, versions.Length);
			for(int i = 0 ; i < versions.Length ; i++){
				// A short in the length slot the reader reads before each entry, followed by the
				// entry's body.
				protocol.WriteShort(buffer, 0);
				versions[i].SetPacketId(pf.GetPacketId(versions[i]));
				versions[i].WritePacketBody(protocol, buffer, pf);
			}
		}
	}
	
	public class SM_REQUEST_RESPONSE : Packet
	{
		public bool success;
		
		public SM_REQUEST_RESPONSE() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			success = protocol.ReadBool(buffer);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteBool(buffer, success);
		}
	}
	
	public class SM_SET_SHUTDOWN_STATE : Packet
	{
		public bool shutdown;
		
		public SM_SET_SHUTDOWN_STATE() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			shutdown = protocol.ReadBool(buffer);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteBool(buffer, shutdown);
		}
	}
	
	/// <summary>
	/// Holds a client source and two version ints; SM_INIT reads and writes it as a nested element
	/// of its versions array.
	/// </summary>
	public class ClientVersionHolder : Packet
	{
		public ClientSource clientSource;
		public int minVersion;
		public int latestVersion;
		
		public ClientVersionHolder() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The byte-sized client source comes first and the two ints follow, matching the order
			// in WritePacketData.
			clientSource = (ClientSource) protocol.ReadEnum(buffer, typeof(ClientSource));
			minVersion = protocol.ReadInt(buffer);
			latestVersion = protocol.ReadInt(buffer);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// Cast to byte like the other enums, so its values must fit in one byte.
			protocol.WriteByte(buffer, (byte)clientSource);
			protocol.WriteInt(buffer, minVersion);
			protocol.WriteInt(buffer, latestVersion);
		}
	}
	
	/// <summary>
	/// Mixes plain fields with one nested packet in the middle: the link is length-prefixed and
	/// built by the factory, and title comes after it.
	/// </summary>
	public class SM_NOTIFICATION : Packet
	{
		public string message;
		public TeenPatti.Notification.NotificationStyle style;
		public ClientActionLinkInfo link;
		public string title;
		
		public SM_NOTIFICATION() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			message = protocol.ReadString(buffer);
			style = (TeenPatti.Notification.NotificationStyle) protocol.ReadEnum(buffer, typeof(TeenPatti.Notification.NotificationStyle));
			// Length of the nested link, read after message and style and before the link's own
			// bytes.
			int packetLength = protocol.ReadShort(buffer);
			
			int _curpos = buffer.Position;
			// The cast throws if the factory builds a type other than ClientActionLinkInfo.
			link = (ClientActionLinkInfo) pf.CreatePacket(buffer, null);
			// Moving to the saved position plus the length leaves the buffer at title, even if the
			// link's reader consumed a different number of bytes.
			buffer.position(_curpos + packetLength);;
			// title is read only after the link has been skipped, so where it is read depends on
			// the declared length.
			title = protocol.ReadString(buffer);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, message);
			protocol.WriteByte(buffer, (byte)style);
			// Length slot for the link, in the same place the reader expects it.
			protocol.WriteShort(buffer, 0);
			// link must be non-null before writing, and its id is set from the factory first.
			link.SetPacketId(pf.GetPacketId(link));
			link.WritePacketBody(protocol, buffer, pf);
			// title follows the link's body, matching the read order.
			protocol.WriteString(buffer, title);
		}
	}
	
	// removed V103
	public class REMOVED_BotSeat_V103 : Packet
	{
		
		/// <summary>
		/// Both methods are empty, so this type adds no bytes of its own to the body.
		/// </summary>
		public REMOVED_BotSeat_V103() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
	}
	
	// removed V103
	public class REMOVED_CM_REPORT_NEW_FB_FRIENDS_V103 : Packet
	{
		
		/// <summary>
		/// Like the other emptied types, it reads and writes nothing of its own.
		/// </summary>
		public REMOVED_CM_REPORT_NEW_FB_FRIENDS_V103() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
	}
	
	/// <summary>
	/// Adds no fields, and both methods only call the base, so its body is exactly the friendId
	/// that REMOVED_FriendNotification writes.
	/// </summary>
	public class REMOVED_FriendJoinedTableNotification : REMOVED_FriendNotification
	{
		
		public REMOVED_FriendJoinedTableNotification() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// Delegates to REMOVED_FriendNotification, which reads friendId and then calls the
			// empty REMOVED_Notification reader.
			base.ReadPacketData(protocol, buffer, pf);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			base.WritePacketData(protocol, buffer, pf);
		}
	}
	
	/// <summary>
	/// Base for the friend notifications: its reader takes friendId first and then defers to
	/// REMOVED_Notification, which adds nothing.
	/// </summary>
	public class REMOVED_FriendNotification : REMOVED_Notification
	{
		public long friendId;
		
		public REMOVED_FriendNotification() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// friendId is read before the base fields; a subclass that reads its own fields first
			// places them ahead of friendId on the wire.
			friendId = protocol.ReadLong(buffer);
			base.ReadPacketData(protocol, buffer, pf);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, friendId);
			base.WritePacketData(protocol, buffer, pf);
		}
	}
	
	/// <summary>
	/// Its own flag is read before the base is called, so the wire order is online (one bool) and
	/// then friendId (one long).
	/// </summary>
	public class REMOVED_FriendOnlineEventNotification : REMOVED_FriendNotification
	{
		public bool online;
		
		public REMOVED_FriendOnlineEventNotification() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			online = protocol.ReadBool(buffer);
			// Calling the base after reading its own field keeps this in step with
			// WritePacketData, which also writes online before friendId.
			base.ReadPacketData(protocol, buffer, pf);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteBool(buffer, online);
			base.WritePacketData(protocol, buffer, pf);
		}
	}
	
	/// <summary>
	/// Derives straight from REMOVED_Notification, so its body is just the message string.
	/// </summary>
	public class REMOVED_MessageNotification : REMOVED_Notification
	{
		public string message;
		
		public REMOVED_MessageNotification() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			message = protocol.ReadString(buffer);
			base.ReadPacketData(protocol, buffer, pf);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, message);
			base.WritePacketData(protocol, buffer, pf);
		}
	}
	
	/// <summary>
	/// Root of the notification types here; it reads and writes nothing, so each subclass's layout
	/// is made only of the fields the chain above it declares.
	/// </summary>
	public class REMOVED_Notification : Packet
	{
		
		public REMOVED_Notification() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
	}
	
	// removed V103
	public class REMOVED_PlayerSeat_V103 : Packet
	{
		
		/// <summary>
		/// Empty on both sides; no bytes of its own are read or written.
		/// </summary>
		public REMOVED_PlayerSeat_V103() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
	}
	
	// removed V103
	public class REMOVED_TableSeat_V103 : Packet
	{
		
		/// <summary>
		/// Empty on both sides, like the other emptied seat types.
		/// </summary>
		public REMOVED_TableSeat_V103() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
	}
	
	/// <summary>
	/// Has no fields, so its body is empty.
	/// </summary>
	public class CM_RATED_APP : Packet
	{
		
		public CM_RATED_APP() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
	}
	
	/// <summary>
	/// Two bools in a fixed order: rated, then removed_likedFanPage.
	/// </summary>
	public class SM_ONE_TIME_BONUSES_STATUS : Packet
	{
		public bool rated;
		/// <summary>
		/// Still read and written in second place, so dropping it from one method but not the other
		/// breaks the two-byte layout.
		/// </summary>
		public bool removed_likedFanPage;
		
		public SM_ONE_TIME_BONUSES_STATUS() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			rated = protocol.ReadBool(buffer);
			removed_likedFanPage = protocol.ReadBool(buffer);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteBool(buffer, rated);
			protocol.WriteBool(buffer, removed_likedFanPage);
		}
	}
	
	/// <summary>
	/// Has no fields, so its body is empty.
	/// </summary>
	public class SM_RATED_APP_FAILED : Packet
	{
		
		public SM_RATED_APP_FAILED() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
		}
	}
	
	/// <summary>
	/// Body is a single int, reward.
	/// </summary>
	public class SM_RATED_APP_SUCCES : Packet
	{
		public int reward;
		
		public SM_RATED_APP_SUCCES() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			reward = protocol.ReadInt(buffer);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt(buffer, reward);
		}
	}
	
	/// <summary>
	/// Body is a single long, uniqueId.
	/// </summary>
	public class CM_PROFILE_REQUEST : Packet
	{
		public long uniqueId;
		
		public CM_PROFILE_REQUEST() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			uniqueId = protocol.ReadLong(buffer);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, uniqueId);
		}
	}
	
	/// <summary>
	/// Profile reply with a nested PublicPlayerStats packet between avatarId and vipBadge; the
	/// nested part is length-prefixed and built by the factory.
	/// </summary>
	public class SM_PROFILE_RESPONSE : Packet
	{
		public long uniqueId;
		public string name;
		public long fbId;
		public long regDate;
		public int avatarId;
		public PublicPlayerStats playerStats;
		public bool vipBadge;
		public long exp;
		public bool isMuted;
		
		public SM_PROFILE_RESPONSE() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			uniqueId = protocol.ReadLong(buffer);
			name = protocol.ReadString(buffer);
			fbId = protocol.ReadLong(buffer);
			regDate = protocol.ReadLong(buffer);
			avatarId = protocol.ReadInt(buffer);
			// Length of the nested stats packet, read right after avatarId.
			int packetLength = protocol.ReadShort(buffer);
			
			int _curpos = buffer.Position;
			// The cast throws if the factory returns a type other than PublicPlayerStats.
			playerStats = (PublicPlayerStats) pf.CreatePacket(buffer, null);
			// Moving to start plus length leaves the buffer at vipBadge, whatever the stats reader
			// consumed; a start of 60 and a length of 25 put vipBadge at 85.
			buffer.position(_curpos + packetLength);;
			vipBadge = protocol.ReadBool(buffer);
			exp = protocol.ReadLong(buffer);
			isMuted = protocol.ReadBool(buffer);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, uniqueId);
			protocol.WriteString(buffer, name);
			protocol.WriteLong(buffer, fbId);
			protocol.WriteLong(buffer, regDate);
			protocol.WriteInt(buffer, avatarId);
			// Length slot written before the stats body, where the reader expects it.
			protocol.WriteShort(buffer, 0);
			playerStats.SetPacketId(pf.GetPacketId(playerStats));
			// playerStats must be non-null; its body is followed by vipBadge, exp and isMuted, in
			// read order.
			playerStats.WritePacketBody(protocol, buffer, pf);
			protocol.WriteBool(buffer, vipBadge);
			protocol.WriteLong(buffer, exp);
			protocol.WriteBool(buffer, isMuted);
		}
	}
	
	/// <summary>
	/// Two strings, signedData then reciptData, read and written in that order.
	/// </summary>
	public class CM_GOOGLE_APP_PURCHASE : Packet
	{
		public string signedData;
		public string reciptData;
		
		public CM_GOOGLE_APP_PURCHASE() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			signedData = protocol.ReadString(buffer);
			reciptData = protocol.ReadString(buffer);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, signedData);
			protocol.WriteString(buffer, reciptData);
		}
	}
	
	/// <summary>
	/// Two strings, productId then receiptData.
	/// </summary>
	public class CM_ITUNES_VERIFY_TRANSACTION : Packet
	{
		public string productId;
		public string receiptData;
		
		public CM_ITUNES_VERIFY_TRANSACTION() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			productId = protocol.ReadString(buffer);
			receiptData = protocol.ReadString(buffer);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, productId);
			protocol.WriteString(buffer, receiptData);
		}
	}
	
	/// <summary>
	/// One product entry, read and written as a nested element of SM_PURCHASES_CONFIGURATION; its
	/// fields mix strings, ints, floats, bytes and two byte-sized enums in declared order.
	/// </summary>
	public class PurchaseConfigPacketData : Packet
	{
		public string productId;
		public int count;
		public float removed_usdPrice;
		public TeenPatti.Purchase.ProductType productType;
		public string name;
		public bool addsVipBadge;
		public byte imageId;
		public bool bestSeller;
		public byte displayOrder;
		public float countMod;
		public string priceToDisplay;
		public float priceValue;
		public string currency;
		public TeenPatti.Purchase.MarketType marketType;
		
		public PurchaseConfigPacketData() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			productId = protocol.ReadString(buffer);
			count = protocol.ReadInt(buffer);
			// Still read and written in third place, and it must stay in both methods to keep
			// productType and every later field aligned.
			removed_usdPrice = protocol.ReadFloat(buffer);
			// productType is written back as one byte, so its values must fit in a byte.
			productType = (TeenPatti.Purchase.ProductType) protocol.ReadEnum(buffer, typeof(TeenPatti.Purchase.ProductType));
			name = protocol.ReadString(buffer);
			addsVipBadge = protocol.ReadBool(buffer);
			imageId = protocol.ReadByte(buffer);
			bestSeller = protocol.ReadBool(buffer);
			displayOrder = protocol.ReadByte(buffer);
			countMod = protocol.ReadFloat(buffer);
			priceToDisplay = protocol.ReadString(buffer);
			priceValue = protocol.ReadFloat(buffer);
			currency = protocol.ReadString(buffer);
			// Last field on the wire; marketType is also written as a single byte.
			marketType = (TeenPatti.Purchase.MarketType) protocol.ReadEnum(buffer, typeof(TeenPatti.Purchase.MarketType));
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, productId);
			protocol.WriteInt(buffer, count);
			protocol.WriteFloat(buffer, removed_usdPrice);
			protocol.WriteByte(buffer, (byte)productType);
			protocol.WriteString(buffer, name);
			protocol.WriteBool(buffer, addsVipBadge);
			protocol.WriteByte(buffer, imageId);
			protocol.WriteBool(buffer, bestSeller);
			protocol.WriteByte(buffer, displayOrder);
			protocol.WriteFloat(buffer, countMod);
			protocol.WriteString(buffer, priceToDisplay);
			protocol.WriteFloat(buffer, priceValue);
			protocol.WriteString(buffer, currency);
			protocol.WriteByte(buffer, (byte)marketType);
		}
	}
	
	/// <summary>
	/// Carries a list of PurchaseConfigPacketData, each one length-prefixed and built by the
	/// factory.
	/// </summary>
	public class SM_PURCHASES_CONFIGURATION : Packet
	{
		public PurchaseConfigPacketData[] purchaseConfiguration;
		
		public SM_PURCHASES_CONFIGURATION() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The count is read as a short directly from the buffer; zero gives an empty
			// configuration.
			purchaseConfiguration = new PurchaseConfigPacketData[buffer.getShort()];
			for(int i = 0 ; i < purchaseConfiguration.Length ; i++){
				int packetLength = protocol.ReadShort(buffer);
				
				int _curpos = buffer.Position;
				// Each element must be a PurchaseConfigPacketData, or the cast throws.
				purchaseConfiguration[i] = (PurchaseConfigPacketData) pf.CreatePacket(buffer, null);
				buffer.position(_curpos + packetLength);;
			}
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The array must be non-null, and its count is written before any element.
			protocol.WriteShort(buffer, purchaseConfiguration.Length);
			for(int i = 0 ; i < purchaseConfiguration.Length ; i++){
				protocol.WriteShort(buffer, 0);
				purchaseConfiguration[i].SetPacketId(pf.GetPacketId(purchaseConfiguration[i]));
				purchaseConfiguration[i].WritePacketBody(protocol, buffer, pf);
			}
		}
	}
	
	/// <summary>
	/// productId, transactionId and success, in that order.
	/// </summary>
	public class SM_PURCHASE_RESPONSE : Packet
	{
		public string productId;
		public string transactionId;
		public bool success;
		
		public SM_PURCHASE_RESPONSE() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			productId = protocol.ReadString(buffer);
			transactionId = protocol.ReadString(buffer);
			success = protocol.ReadBool(buffer);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, productId);
			protocol.WriteString(buffer, transactionId);
			protocol.WriteBool(buffer, success);
		}
	}
	
	/// <summary>
	/// Body is a single string, unlockCode.
	/// </summary>
	public class CM_UNLOCK_SALE : Packet
	{
		public string unlockCode;
		
		public CM_UNLOCK_SALE() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			unlockCode = protocol.ReadString(buffer);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, unlockCode);
		}
	}
	
	/// <summary>
	/// One sale entry: a string, a float, a long, a bool, a byte-sized enum and two longs, in that
	/// order.
	/// </summary>
	public class SalePacketData : Packet
	{
		public string productId;
		public float bonusMod;
		public long timeToEndInSeconds;
		public bool showPopup;
		public TeenPatti.Purchase.SaleType saleType;
		public long saleId;
		public long uniqueProductId;
		
		public SalePacketData() : base()
		{
		}
		
		//Generated Deserializer
		override protected void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			productId = protocol.ReadString(buffer);
			bonusMod = protocol.ReadFloat(buffer);
			timeToEndInSeconds = protocol.ReadLong(buffer);
			showPopup = protocol.ReadBool(buffer);
			// SaleType is read here and written back as one byte, so its values must fit in a
			// byte.
			saleType = (TeenPatti.Purchase.SaleType) protocol.ReadEnum(buffer, typeof(TeenPatti.Purchase.SaleType));
			saleId = protocol.ReadLong(buffer);
			uniqueProductId = protocol.ReadLong(buffer);
		}
		
		//Generated Serializer
		override protected void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, productId);
			protocol.WriteFloat(buffer, bonusMod);
			protocol.WriteLong(buffer, timeToEndInSeconds);
			protocol.WriteBool(buffer, showPopup);
			protocol.WriteByte(buffer, (byte)saleType);
			protocol.WriteLong(buffer, saleId);
			protocol.WriteLong(buffer, uniqueProductId);
		}
	}
	
}
