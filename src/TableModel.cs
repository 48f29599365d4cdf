/*
 * Holds the client-side state of one table: its config, pot, players, dealer and pending side-show
 * seats. The lookups scan Players in order and return the first match, or null when none matches.
 * The side-show seat ids use byte.MaxValue to mean "none". The constructor and ClearSideShowData
 * set that value, and UpdateSideShowData replaces it with real seats.
 */
using System;
using System.Collections.Generic;

using TeenPatti.Network.Packets;
using TeenPatti.Table;

public class TableModel
{
	public const int MAX_NUM_PLAYERS = 5;

	public long Id;
	public string Name;
	public string Owner;
	public long PotAmount;
	public TeenpattiGameConfig GameConfig;
    public TableState tableState;

    /// <summary>
    /// This can only be changed through UpdateSideShowData or ClearSideShowData.
    /// </summary>
    public byte SideShowRequesterSeatId { get; private set; }

    public byte SideShowRequestedSeatId { get; private set; }

    public byte CurrentSeat;

	public long GameId;
	public int ThemeId;

	public int DealerId;
	public DateTime DealerStartTime;

    public bool ShowAllCards;

    public List<PlayerModel> Players = new List<PlayerModel>();

    public TableModel() {
        // The constructor clears the seats so that a new table starts with no side show rather
        // than with seat 0.
        ClearSideShowData();
	}

	public PlayerModel GetPlayerBySeatId(int seatId)
	{
		foreach (var p in Players) {
			if (p.SeatId == seatId) {
				return p;
			}
		}
		return null;
	}

	public PlayerModel GetPlayerByUniqueId(long uniqueId)
	{
		foreach (var p in Players) {
			// Every player must have a non-null PlayerInfo, or this comparison throws.
			if (p.PlayerInfo.uniqueId == uniqueId) {
				return p;
			}
		}
		return null;
    }

    public override string ToString() {
		var str = "TableModel: config: " + GameConfig + " Name: " + Name + " Owner: " + Owner + " PlayerDetails:";
		
		foreach (var player in Players) {
            str += " Player: " + player.ToString();
		}
		return str;
    }

    public void UpdateSideShowData(byte fromSeatId, byte toSeatId) {
        SideShowRequesterSeatId = fromSeatId;
        SideShowRequestedSeatId = toSeatId;
    }

    public void ClearSideShowData() {
        // byte.MaxValue is the "no side show" marker, so a real seat id must stay below 255.
        SideShowRequestedSeatId = byte.MaxValue;
        SideShowRequesterSeatId = byte.MaxValue;
    }
}
