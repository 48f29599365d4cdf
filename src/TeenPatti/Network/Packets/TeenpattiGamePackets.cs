/*
 * Defines the wire layouts for table, seat, config and round packets, plus the client's game
 * actions. Each class's ReadPacketData pulls its fields from the ByteBuffer through IProtocol, and
 * WritePacketData puts them back in exactly the same order. A nested packet, or an element of a
 * packet array, is framed by a short length. The writer sets the element's id from the factory
 * before writing its body; the reader lets pf.CreatePacket build the object and then seeks to the
 * frame's start plus its length. Enum fields go out as one byte and come back through ReadEnum.
 */
using BranoVex.Network;
using BranoVex.Network.Packets;
using TeenPatti.Network.Packets;

namespace TeenPatti.Network.Packets {
	/// <summary>
	/// Server notice of the table's state. The body is the state byte followed by the removed_
	/// long, with no nested frames.
	/// </summary>
	public class SM_TABLE_UPDATE_INFO : Packet {
		/// <summary>
		/// Written as a cast to byte and read back through ReadEnum with the TableState type, so
		/// both peers must number TableState the same way.
		/// </summary>
		public TeenPatti.Table.TableState tableState;
		/// <summary>
		/// The removed_ field stays on the wire so the byte layout keeps its position; dropping it
		/// would shift every following field for either peer.
		/// </summary>
		public long removed_startGameTimeMs;
		
		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
			// The enum is written as a single byte, so any TableState value must fit in 0..255 to
			// round-trip.
			tableState = ((TeenPatti.Table.TableState) protocol.ReadEnum(buffer, typeof(TeenPatti.Table.TableState)));
			removed_startGameTimeMs = protocol.ReadLong(buffer);
		}
		/// <summary>
		/// Mirrors ReadPacketData field for field; any change to one of the two methods must be
		/// made to the other, or the peer reads shifted bytes.
		/// </summary>
		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
			protocol.WriteByte(buffer, (byte) tableState);
			protocol.WriteLong(buffer, removed_startGameTimeMs);
		}
	}

/// <summary>
/// One occupied seat at the table: index and name, then three framed nested packets (player info,
/// public stats, gift), with the Facebook id between the second and third frames and the winner
/// flag last.
/// </summary>
public class TableSeatPacketData : Packet {
    /// <summary>
    /// A byte on the wire, so seat indexes run from 0 to 255.
    /// </summary>
    public byte seatIndex;
    public System.String displayName;
    public PlayerInfoPacketData playerInfo;
    public PublicPlayerStats playerStats;
    /// <summary>
    /// A plain long between the stats frame and the gift frame, not a nested packet.
    /// </summary>
    public long facebookUserId;
    public GiftPacketData gift;
    public bool previousGameWinner;

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        seatIndex = protocol.ReadByte(buffer);
        displayName = protocol.ReadString(buffer);
        // Each nested packet is preceded by a short length; after the factory parses the body, the
        // position is forced to offset + length, so a nested packet whose parser reads fewer or
        // more bytes than declared does not shift the fields that follow. Example: length 12 at
        // offset 40 resumes reading at 52.
        int playerInfoLength = (int) protocol.ReadShort(buffer);
        int playerInfoOffset = (int) buffer.Position;
        // The factory is passed no crypt context; the concrete class comes from the packet id inside
        // the nested body, and the cast fails if the id maps to a different class.
        playerInfo = (PlayerInfoPacketData) ((PlayerInfoPacketData) pf.CreatePacket(buffer, null));
        // If offset plus length lies past the buffer's limit, ByteBuffer.position throws
        // IllegalArgumentException, so a truncated body fails here instead of feeding wrong bytes
        // to the next field.
        buffer.position((int) (playerInfoOffset + playerInfoLength));
        int playerStatsLength = (int) protocol.ReadShort(buffer);
        int playerStatsOffset = (int) buffer.Position;
        // Same frame pattern as playerInfo: read the length, record the offset, let the factory
        // parse, then seek past the frame.
        playerStats = (PublicPlayerStats) ((PublicPlayerStats) pf.CreatePacket(buffer, null));
        buffer.position((int) (playerStatsOffset + playerStatsLength));
        // Read straight after the seek, so its position depends only on the declared stats length
        // and not on how much the stats parser consumed. Example: stats length 20 at offset 60
        // puts this long at offset 80.
        facebookUserId = protocol.ReadLong(buffer);
        int giftLength = (int) protocol.ReadShort(buffer);
        int giftOffset = (int) buffer.Position;
        // The gift frame is not optional: the reader expects a length and a nested body here on
        // every seat.
        gift = (GiftPacketData) ((GiftPacketData) pf.CreatePacket(buffer, null));
        buffer.position((int) (giftOffset + giftLength));
        // Last field; after it the seat body ends, so an enclosing frame's seek lands just past
        // this flag.
        previousGameWinner = protocol.ReadBool(buffer);
    }
    /// <summary>
    /// Must emit exactly the sequence ReadPacketData consumes. All three nested packets must be
    /// non-null, since a null one throws NullReferenceException at its SetPacketId call.
    /// </summary>
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteByte(buffer, (byte) seatIndex);
        protocol.WriteString(buffer, (System.String) displayName);
        // A placeholder length of 0 is written before each nested packet; WritePacketBody fills it
        // after the body is written, so the reader's seek to offset + this length lands after it.
        protocol.WriteShort(buffer, (int) 0);
        // The nested packet's id is taken from the factory before its body is written, so the
        // reader's CreatePacket can pick the matching class.
        playerInfo.SetPacketId(pf.GetPacketId(playerInfo));
        playerInfo.WritePacketBody(protocol, buffer, pf);
        // Placeholder for the playerStats frame, in the same position as the length the reader
        // takes before the stats body.
        protocol.WriteShort(buffer, (int) 0);
        playerStats.SetPacketId(pf.GetPacketId(playerStats));
        playerStats.WritePacketBody(protocol, buffer, pf);
        // Written between the stats and gift frames, where the reader's ReadLong expects it.
        protocol.WriteLong(buffer, (long) facebookUserId);
        protocol.WriteShort(buffer, (int) 0);
        gift.SetPacketId(pf.GetPacketId(gift));
        gift.WritePacketBody(protocol, buffer, pf);
        protocol.WriteBool(buffer, (bool) previousGameWinner);
    }
}

/// <summary>
/// A table's betting rules and timings, read and written as one flat run of fields with no nested
/// packets.
/// </summary>
public class TeenpattiGameConfig : Packet {
    public int boot;
    public int minBet;
    public int removed_maxBet;
    public int removed_potLimit;
    public long actionTime;
    public long firstTurnDelay;
    public long sideShowTime;
    /// <summary>
    /// Sits between the timing longs and blindRounds. Only its position ties it to the peer's
    /// field, not its name.
    /// </summary>
    public bool isLimited;
    public int blindRounds;
    public long maxBet;
    public long potLimit;
    public bool allInEnabled;

    /// <summary>
    /// Twelve fields in a fixed order. Adding one anywhere but the end changes the offset of every
    /// field after it.
    /// </summary>
    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        boot = protocol.ReadInt(buffer);
        minBet = protocol.ReadInt(buffer);
        // The removed_ int fields keep their slots; the long maxBet and potLimit further down
        // carry the current values, and both layouts must stay in this exact order.
        removed_maxBet = protocol.ReadInt(buffer);
        removed_potLimit = protocol.ReadInt(buffer);
        actionTime = protocol.ReadLong(buffer);
        firstTurnDelay = protocol.ReadLong(buffer);
        sideShowTime = protocol.ReadLong(buffer);
        isLimited = protocol.ReadBool(buffer);
        blindRounds = protocol.ReadInt(buffer);
        maxBet = protocol.ReadLong(buffer);
        potLimit = protocol.ReadLong(buffer);
        allInEnabled = protocol.ReadBool(buffer);
    }
    /// <summary>
    /// The removed_ ints are written whatever they hold; an object that never assigned them writes
    /// the field default of 0.
    /// </summary>
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteInt(buffer, (int) boot);
        protocol.WriteInt(buffer, (int) minBet);
        protocol.WriteInt(buffer, (int) removed_maxBet);
        protocol.WriteInt(buffer, (int) removed_potLimit);
        protocol.WriteLong(buffer, (long) actionTime);
        protocol.WriteLong(buffer, (long) firstTurnDelay);
        protocol.WriteLong(buffer, (long) sideShowTime);
        protocol.WriteBool(buffer, (bool) isLimited);
        protocol.WriteInt(buffer, (int) blindRounds);
        protocol.WriteLong(buffer, (long) maxBet);
        protocol.WriteLong(buffer, (long) potLimit);
        protocol.WriteBool(buffer, (bool) allInEnabled);
    }
}

/// <summary>
/// A side show in progress: the asking seat and the asked seat, placed on top of the empty
/// SideShowData body.
/// </summary>
public class ActiveSideShowData : SideShowData {
    public byte requesterSeatId;
    public byte requestedSeatId;

    /// <summary>
    /// Derived fields are read before the base class's fields, so on the wire the seat ids precede
    /// anything SideShowData writes; Write mirrors the same order.
    /// </summary>
    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        requesterSeatId = protocol.ReadByte(buffer);
        requestedSeatId = protocol.ReadByte(buffer);
        // SideShowData's ReadPacketData reads nothing, so the two seat bytes make up the whole
        // body of this subclass.
        base.ReadPacketData(protocol, buffer, pf);
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteByte(buffer, (byte) requesterSeatId);
        protocol.WriteByte(buffer, (byte) requestedSeatId);
        base.WritePacketData(protocol, buffer, pf);
    }
}

/// <summary>
/// One player's place in the current round: a seat byte, a long bet amount, two flags and a status.
/// </summary>
public class GamerInfo : Packet {
    public byte seatId;
    public long maxBet;
    public bool folded;
    public bool seen;
    public TeenPatti.Game.GamerStatus status;

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        seatId = protocol.ReadByte(buffer);
        maxBet = protocol.ReadLong(buffer);
        folded = protocol.ReadBool(buffer);
        seen = protocol.ReadBool(buffer);
        // Status is last. It goes out as one byte at the write side and comes back through
        // ReadEnum, so both peers must number GamerStatus alike.
        status = (TeenPatti.Game.GamerStatus) protocol.ReadEnum(buffer, typeof(TeenPatti.Game.GamerStatus));
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteByte(buffer, (byte) seatId);
        protocol.WriteLong(buffer, (long) maxBet);
        protocol.WriteBool(buffer, (bool) folded);
        protocol.WriteBool(buffer, (bool) seen);
        protocol.WriteByte(buffer, (byte) status);
    }
}

/// <summary>
/// Pairs a seat byte with a hand, which travels as a framed nested packet.
/// </summary>
public class SeatHand : Packet {
    public byte seat;
    public TeenpattiHand hand;

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        seat = protocol.ReadByte(buffer);
        int handLength = (int) protocol.ReadShort(buffer);
        int handOffset = (int) buffer.Position;
        hand = (TeenpattiHand) ((TeenpattiHand) pf.CreatePacket(buffer, null));
        // The hand is the last field, so this seek leaves the position at the end of the seat-hand
        // body whatever the hand parser consumed.
        buffer.position((int) (handOffset + handLength));
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteByte(buffer, (byte) seat);
        protocol.WriteShort(buffer, (int) 0);
        hand.SetPacketId(pf.GetPacketId(hand));
        hand.WritePacketBody(protocol, buffer, pf);
    }
}

/// <summary>
/// Carries no fields of its own; its wire body is empty, and subclasses such as ActiveSideShowData
/// append their data.
/// </summary>
public class SideShowData : Packet {

    /// <summary>
    /// Reads nothing. When the factory returns this base class, the caller's length-based seek
    /// alone moves past whatever the frame holds.
    /// </summary>
    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
    }
    /// <summary>
    /// Writes nothing, so subclasses that call base.WritePacketData after their own fields add no
    /// bytes by doing so.
    /// </summary>
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
    }
}

/// <summary>
/// Subclass fields come first and gameId from the base last, so for every CM_ message the gameId
/// sits at the end of the body.
/// </summary>
public class CM_BET : CM_TEENPATTI_GAME_BASE_PACKET {
    public long amount;

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        amount = protocol.ReadLong(buffer);
        // The base reads gameId, so this call has to stay after amount; calling it first would
        // read amount's bytes as the game id.
        base.ReadPacketData(protocol, buffer, pf);
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteLong(buffer, (long) amount);
        base.WritePacketData(protocol, buffer, pf);
    }
}

/// <summary>
/// The body is only the base gameId; both overrides just defer to the base and add nothing.
/// </summary>
public class CM_FOLD : CM_TEENPATTI_GAME_BASE_PACKET {

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        base.ReadPacketData(protocol, buffer, pf);
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        base.WritePacketData(protocol, buffer, pf);
    }
}

/// <summary>
/// Same body as CM_FOLD, only the gameId; the class the reader builds depends on the packet id, not
/// on the body.
/// </summary>
public class CM_SEE_CARDS : CM_TEENPATTI_GAME_BASE_PACKET {

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        base.ReadPacketData(protocol, buffer, pf);
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        base.WritePacketData(protocol, buffer, pf);
    }
}

/// <summary>
/// Same body as CM_FOLD: the gameId alone.
/// </summary>
public class CM_SHOW : CM_TEENPATTI_GAME_BASE_PACKET {

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        base.ReadPacketData(protocol, buffer, pf);
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        base.WritePacketData(protocol, buffer, pf);
    }
}

/// <summary>
/// Same body as CM_FOLD: the gameId alone.
/// </summary>
public class CM_SIDE_SHOW : CM_TEENPATTI_GAME_BASE_PACKET {

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        base.ReadPacketData(protocol, buffer, pf);
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        base.WritePacketData(protocol, buffer, pf);
    }
}

/// <summary>
/// Answer to a side-show request: one bool ahead of the gameId.
/// </summary>
public class CM_SIDE_SHOW_RESPONSE : CM_TEENPATTI_GAME_BASE_PACKET {
    public bool accepted;

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        accepted = protocol.ReadBool(buffer);
        base.ReadPacketData(protocol, buffer, pf);
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteBool(buffer, (bool) accepted);
        base.WritePacketData(protocol, buffer, pf);
    }
}

/// <summary>
/// Holds the gameId; for the action packets that add no fields of their own, this is the entire
/// body.
/// </summary>
public class CM_TEENPATTI_GAME_BASE_PACKET : Packet {
    public long gameId;

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        gameId = protocol.ReadLong(buffer);
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteLong(buffer, (long) gameId);
    }
}

/// <summary>
/// Same layout as CM_BET but with a 4-byte amount instead of 8, so the two are not interchangeable
/// on the wire; amounts above int range cannot be sent this way.
/// </summary>
public class OLD_CM_BET_1300 : CM_TEENPATTI_GAME_BASE_PACKET {
    /// <summary>
    /// Four bytes on the wire. A long value has to be narrowed by the caller; unchecked,
    /// (int)3000000000 gives -1294967296.
    /// </summary>
    public int amount;

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        amount = protocol.ReadInt(buffer);
        // Same order as CM_BET: the subclass's amount first, then the base's gameId.
        base.ReadPacketData(protocol, buffer, pf);
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteInt(buffer, (int) amount);
        base.WritePacketData(protocol, buffer, pf);
    }
}

/// <summary>
/// One typed chip movement: the action type, a source byte, a target byte and a long amount.
/// </summary>
public class PotAction : Packet {
    public TeenPatti.Table.PotActionType type;
    public byte source;
    public byte target;
    public long amount;

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        // Type is read through ReadEnum but written as a single byte, so PotActionType values must
        // fit a byte on both peers.
        type = (TeenPatti.Table.PotActionType) protocol.ReadEnum(buffer, typeof(TeenPatti.Table.PotActionType));
        source = protocol.ReadByte(buffer);
        target = protocol.ReadByte(buffer);
        amount = protocol.ReadLong(buffer);
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteByte(buffer, (byte) type);
        protocol.WriteByte(buffer, (byte) source);
        protocol.WriteByte(buffer, (byte) target);
        protocol.WriteLong(buffer, (long) amount);
    }
}

/// <summary>
/// A pot's id byte and its chip total.
/// </summary>
public class PotInfo : Packet {
    public byte potId;
    public long chipsInPot;

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        potId = protocol.ReadByte(buffer);
        chipsInPot = protocol.ReadLong(buffer);
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteByte(buffer, (byte) potId);
        protocol.WriteLong(buffer, (long) chipsInPot);
    }
}

/// <summary>
/// Outcome of one pot: the seats that took part, the seats that won, and its chip total. The two
/// seat lists are counted byte arrays, not framed nested packets.
/// </summary>
public class PotResultPacketData : Packet {
    public byte potId;
    public System.Byte[] involvedSeats;
    public System.Byte[] winnerSeats;
    public long chipsInThisPot;

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        potId = protocol.ReadByte(buffer);
        // Array counts are read with buffer.getShort directly rather than through protocol, while
        // the writer uses protocol.WriteShort; both sides must agree on the short's byte order for
        // the count to round-trip. A count of 0 gives an empty array and the loop body never runs.
        involvedSeats = (System.Byte[]) new System.Byte[(System.Int32) ((int) buffer.getShort())];
        // Each seat is a single byte with no per-element length. Example: a count of 3 followed by
        // bytes 0, 2, 4 gives involvedSeats {0, 2, 4}.
        for(int involvedSeats_i = (int) 0; involvedSeats_i < involvedSeats.Length; involvedSeats_i++) {
            involvedSeats[involvedSeats_i] = protocol.ReadByte(buffer);
        }
        // getShort returns a signed short, so counts run from 0 to 32767. A wire count of 0x8000
        // or above reads negative, and the array allocation throws OverflowException.
        winnerSeats = (System.Byte[]) new System.Byte[(System.Int32) ((int) buffer.getShort())];
        for(int winnerSeats_i = (int) 0; winnerSeats_i < winnerSeats.Length; winnerSeats_i++) {
            winnerSeats[winnerSeats_i] = protocol.ReadByte(buffer);
        }
        // Read after both seat lists, so its offset shifts with the two counts.
        chipsInThisPot = protocol.ReadLong(buffer);
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteByte(buffer, (byte) potId);
        // A null array throws here; send an empty array for "no seats". Counts above a short's
        // range cannot be represented.
        protocol.WriteShort(buffer, (int) involvedSeats.Length);
        for(int involvedSeats_i = (int) 0; involvedSeats_i < involvedSeats.Length; involvedSeats_i++) {
            protocol.WriteByte(buffer, (byte) involvedSeats[involvedSeats_i]);
        }
        protocol.WriteShort(buffer, (int) winnerSeats.Length);
        for(int winnerSeats_i = (int) 0; winnerSeats_i < winnerSeats.Length; winnerSeats_i++) {
            protocol.WriteByte(buffer, (byte) winnerSeats[winnerSeats_i]);
        }
        protocol.WriteLong(buffer, (long) chipsInThisPot);
    }
}

/// <summary>
/// Server report of a bet: game, seat, the removed_ int slot, the long bet, the all-in flag, then a
/// framed array of the pot actions it causes.
/// </summary>
public class SM_BET : Packet {
    public long gameId;
    public byte seatId;
    /// <summary>
    /// removed_bet keeps its 4-byte slot ahead of the long bet so the layout is unchanged for both
    /// peers.
    /// </summary>
    public int removed_bet;
    public long bet;
    public bool allIn;
    public PotAction[] potActions;

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        gameId = protocol.ReadLong(buffer);
        seatId = protocol.ReadByte(buffer);
        removed_bet = protocol.ReadInt(buffer);
        bet = protocol.ReadLong(buffer);
        allIn = protocol.ReadBool(buffer);
        // Each element carries its own length prefix, so the seek after every element keeps the
        // next element aligned even if one PotAction body is longer or shorter than its parser
        // reads.
        potActions = (PotAction[]) new PotAction[(System.Int32) ((int) buffer.getShort())];
        for(int potActions_i = (int) 0; potActions_i < potActions.Length; potActions_i++) {
            // Per-element frame. For two elements the layout is the count, then length and body,
            // then length and body again.
            int potActionsLength = (int) protocol.ReadShort(buffer);
            int potActionsOffset = (int) buffer.Position;
            potActions[potActions_i] = (PotAction) ((PotAction) pf.CreatePacket(buffer, null));
            buffer.position((int) (potActionsOffset + potActionsLength));
        }
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteLong(buffer, (long) gameId);
        protocol.WriteByte(buffer, (byte) seatId);
        protocol.WriteInt(buffer, (int) removed_bet);
        protocol.WriteLong(buffer, (long) bet);
        protocol.WriteBool(buffer, (bool) allIn);
        // The count goes first. A null potActions throws at Length, so send an empty array when
        // there are no actions.
        protocol.WriteShort(buffer, (int) potActions.Length);
        for(int potActions_i = (int) 0; potActions_i < potActions.Length; potActions_i++) {
            // Each array element gets its own placeholder length, matching the per-element length
            // the reader expects.
            protocol.WriteShort(buffer, (int) 0);
            potActions[potActions_i].SetPacketId(pf.GetPacketId(potActions[potActions_i]));
            potActions[potActions_i].WritePacketBody(protocol, buffer, pf);
        }
    }
}

/// <summary>
/// The game id followed by a framed array of pot actions, laid out the same way as the tail of
/// SM_BET.
/// </summary>
public class SM_CREATE_BOOT : Packet {
    public long gameId;
    public PotAction[] potActions;

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        gameId = protocol.ReadLong(buffer);
        // A signed getShort count, as in PotResultPacketData: 0 gives an empty array and no frames
        // follow, and a value of 0x8000 or above makes the allocation throw.
        potActions = (PotAction[]) new PotAction[(System.Int32) ((int) buffer.getShort())];
        for(int potActions_i = (int) 0; potActions_i < potActions.Length; potActions_i++) {
            int potActionsLength = (int) protocol.ReadShort(buffer);
            int potActionsOffset = (int) buffer.Position;
            potActions[potActions_i] = (PotAction) ((PotAction) pf.CreatePacket(buffer, null));
            buffer.position((int) (potActionsOffset + potActionsLength));
        }
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteLong(buffer, (long) gameId);
        protocol.WriteShort(buffer, (int) potActions.Length);
        for(int potActions_i = (int) 0; potActions_i < potActions.Length; potActions_i++) {
            // A placeholder length for each element, matching the per-element length the reader
            // takes before every PotAction.
            protocol.WriteShort(buffer, (int) 0);
            potActions[potActions_i].SetPacketId(pf.GetPacketId(potActions[potActions_i]));
            potActions[potActions_i].WritePacketBody(protocol, buffer, pf);
        }
    }
}

/// <summary>
/// Carries only the game id; which packet arrives is itself the information.
/// </summary>
public class SM_END_OF_BLINDS : Packet {
    public long gameId;

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        gameId = protocol.ReadLong(buffer);
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteLong(buffer, (long) gameId);
    }
}

/// <summary>
/// Only the framed pot action array, with no game id, so the body alone does not tie these actions
/// to a game.
/// </summary>
public class SM_EXECUTE_POT_ACTIONS : Packet {
    public PotAction[] potActions;

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        potActions = (PotAction[]) new PotAction[(System.Int32) ((int) buffer.getShort())];
        for(int potActions_i = (int) 0; potActions_i < potActions.Length; potActions_i++) {
            int potActionsLength = (int) protocol.ReadShort(buffer);
            int potActionsOffset = (int) buffer.Position;
            potActions[potActions_i] = (PotAction) ((PotAction) pf.CreatePacket(buffer, null));
            buffer.position((int) (potActionsOffset + potActionsLength));
        }
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteShort(buffer, (int) potActions.Length);
        for(int potActions_i = (int) 0; potActions_i < potActions.Length; potActions_i++) {
            protocol.WriteShort(buffer, (int) 0);
            potActions[potActions_i].SetPacketId(pf.GetPacketId(potActions[potActions_i]));
            potActions[potActions_i].WritePacketBody(protocol, buffer, pf);
        }
    }
}

/// <summary>
/// A seat byte after the game id, nothing else.
/// </summary>
public class SM_FOLDED : Packet {
    public long gameId;
    public byte seatId;

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        gameId = protocol.ReadLong(buffer);
        seatId = protocol.ReadByte(buffer);
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteLong(buffer, (long) gameId);
        protocol.WriteByte(buffer, (byte) seatId);
    }
}

/// <summary>
/// Snapshot of a round in progress: dealer and current seats, each gamer, pot totals, the allowed
/// actions, any side show, the timeout, game type, stake and each pot. It mixes flat fields with
/// two framed arrays and one framed single packet.
/// </summary>
public class SM_FULL_GAME_STATE : Packet {
    public long gameId;
    public byte dealerSeat;
    public GamerInfo[] gamers;
    public byte currentGamerSeat;
    public long totalChipsInAllPots;
    /// <summary>
    /// removed_currentStake holds its int slot; the current value is the long currentStake read
    /// later.
    /// </summary>
    public int removed_currentStake;
    public bool betAllowed;
    public bool sideShowAllowed;
    public bool showAllowed;
    public SideShowData sideShow;
    public long timeOutDelay;
    public TeenPatti.Game.TeenPattiGameType gameType;
    /// <summary>
    /// The long stake sits after gameType on the wire, well away from the removed_ int slot that
    /// comes before the allowed-action flags.
    /// </summary>
    public long currentStake;
    public PotInfo[] pots;

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        gameId = protocol.ReadLong(buffer);
        dealerSeat = protocol.ReadByte(buffer);
        gamers = (GamerInfo[]) new GamerInfo[(System.Int32) ((int) buffer.getShort())];
        for(int gamers_i = (int) 0; gamers_i < gamers.Length; gamers_i++) {
            int gamersLength = (int) protocol.ReadShort(buffer);
            int gamersOffset = (int) buffer.Position;
            // The cast requires each element's packet id to map to GamerInfo; any other class
            // throws InvalidCastException here.
            gamers[gamers_i] = (GamerInfo) ((GamerInfo) pf.CreatePacket(buffer, null));
            buffer.position((int) (gamersOffset + gamersLength));
        }
        // Read right after the last gamer frame's seek. With zero gamers it follows the count
        // directly.
        currentGamerSeat = protocol.ReadByte(buffer);
        totalChipsInAllPots = protocol.ReadLong(buffer);
        removed_currentStake = protocol.ReadInt(buffer);
        betAllowed = protocol.ReadBool(buffer);
        sideShowAllowed = protocol.ReadBool(buffer);
        showAllowed = protocol.ReadBool(buffer);
        // sideShow is read as SideShowData, but the factory may return a subclass such as
        // ActiveSideShowData based on the nested packet id; the length prefix lets the reader skip
        // whatever that subclass wrote.
        int sideShowLength = (int) protocol.ReadShort(buffer);
        int sideShowOffset = (int) buffer.Position;
        sideShow = (SideShowData) ((SideShowData) pf.CreatePacket(buffer, null));
        buffer.position((int) (sideShowOffset + sideShowLength));
        // Read after the side-show seek, so a two-byte ActiveSideShowData body and an empty
        // SideShowData body both leave the position at the end of the frame.
        timeOutDelay = protocol.ReadLong(buffer);
        // Game type travels as one byte, as the writer's cast shows further down.
        gameType = (TeenPatti.Game.TeenPattiGameType) protocol.ReadEnum(buffer, typeof(TeenPatti.Game.TeenPattiGameType));
        currentStake = protocol.ReadLong(buffer);
        // Same signed count as gamers: 0 pots gives an empty array, and 0x8000 or above throws on
        // allocation.
        pots = (PotInfo[]) new PotInfo[(System.Int32) ((int) buffer.getShort())];
        for(int pots_i = (int) 0; pots_i < pots.Length; pots_i++) {
            int potsLength = (int) protocol.ReadShort(buffer);
            int potsOffset = (int) buffer.Position;
            pots[pots_i] = (PotInfo) ((PotInfo) pf.CreatePacket(buffer, null));
            buffer.position((int) (potsOffset + potsLength));
        }
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteLong(buffer, (long) gameId);
        protocol.WriteByte(buffer, (byte) dealerSeat);
        // A null gamers array throws at Length; send an empty array when no one is seated in the
        // round.
        protocol.WriteShort(buffer, (int) gamers.Length);
        for(int gamers_i = (int) 0; gamers_i < gamers.Length; gamers_i++) {
            protocol.WriteShort(buffer, (int) 0);
            gamers[gamers_i].SetPacketId(pf.GetPacketId(gamers[gamers_i]));
            gamers[gamers_i].WritePacketBody(protocol, buffer, pf);
        }
        protocol.WriteByte(buffer, (byte) currentGamerSeat);
        protocol.WriteLong(buffer, (long) totalChipsInAllPots);
        // Still written so that betAllowed and the fields after it keep their offsets for the
        // reader.
        protocol.WriteInt(buffer, (int) removed_currentStake);
        protocol.WriteBool(buffer, (bool) betAllowed);
        protocol.WriteBool(buffer, (bool) sideShowAllowed);
        protocol.WriteBool(buffer, (bool) showAllowed);
        // Placeholder length for the side-show frame, written whether the object is the base class
        // or ActiveSideShowData.
        protocol.WriteShort(buffer, (int) 0);
        // sideShow must not be null here; the base SideShowData with an empty body is what to send
        // when no side show is active.
        sideShow.SetPacketId(pf.GetPacketId(sideShow));
        sideShow.WritePacketBody(protocol, buffer, pf);
        protocol.WriteLong(buffer, (long) timeOutDelay);
        // One byte, which the reader turns back into TeenPattiGameType through ReadEnum.
        protocol.WriteByte(buffer, (byte) gameType);
        protocol.WriteLong(buffer, (long) currentStake);
        protocol.WriteShort(buffer, (int) pots.Length);
        for(int pots_i = (int) 0; pots_i < pots.Length; pots_i++) {
            protocol.WriteShort(buffer, (int) 0);
            pots[pots_i].SetPacketId(pf.GetPacketId(pots[pots_i]));
            pots[pots_i].WritePacketBody(protocol, buffer, pf);
        }
    }
}

/// <summary>
/// One seat's new status in a game: the game id, a seat byte and a status byte.
/// </summary>
public class SM_GAMER_STATUS_CHANGED : Packet {
    public long gameId;
    public byte seatId;
    public TeenPatti.Game.GamerStatus status;

    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        gameId = protocol.ReadLong(buffer);
        seatId = protocol.ReadByte(buffer);
        status = (TeenPatti.Game.GamerStatus) protocol.ReadEnum(buffer, typeof(TeenPatti.Game.GamerStatus));
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteLong(buffer, (long) gameId);
        protocol.WriteByte(buffer, (byte) seatId);
        protocol.WriteByte(buffer, (byte) status);
    }
}

/// <summary>
/// Identical layout to SM_GAMER_STATUS_CHANGED; only the registered packet id can tell the two
/// apart.
/// </summary>
public class SM_GAMER_STATUS_CHANGED_REMOVED_IN_1400 : Packet {
    public long gameId;
    public byte seatId;
    public TeenPatti.Game.GamerStatus status;

    /// <summary>
    /// Reads the same fields as SM_GAMER_STATUS_CHANGED in the same order. A change to one class's
    /// layout does not carry over to the other.
    /// </summary>
    protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        gameId = protocol.ReadLong(buffer);
        seatId = protocol.ReadByte(buffer);
        status = (TeenPatti.Game.GamerStatus) protocol.ReadEnum(buffer, typeof(TeenPatti.Game.GamerStatus));
    }
    protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteLong(buffer, (long) gameId);
        protocol.WriteByte(buffer, (byte) seatId);
        protocol.WriteByte(buffer, (byte) status);
    }
}
}
