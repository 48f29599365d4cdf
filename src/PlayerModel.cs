/*
 * Holds one seated player's client-side state: profile data, seat, chip balances, the current and
 * previous hand, gift and badge flags, and friend lists. PlayerView reads it to decide what a seat
 * shows. The Chips property chooses between the sit-and-go balance and the profile balance, using
 * the table mode held by GameModel.instance. Reset returns every field it touches to a sentinel or
 * empty value, so a single instance can be reused when a seat changes hands.
 */
using System.Collections.Generic;
using TeenPatti.Game;
using TeenPatti.Network.Packets;
using Teenpatti.Friends;
using UnityEngine;

public class PlayerModel
{
    /// <summary>
    /// Set only through SetLastHand and Reset, and exposed read-only through LastHand.
    /// </summary>
    private TeenpattiHand lastHand;

    /// <summary>
    /// The balance depends on the table mode. A positive CurrentSngTemplateId means a sit-and-go,
    /// so reads and writes go to SngChips. Otherwise they go through PlayerInfo, which must be
    /// non-null at that point.
    /// </summary>
    public long Chips
    {
        get
        {
            if (GameModel.instance.CurrentSngTemplateId > 0)
            {
                return SngChips;
            }
            return PlayerInfo.chips;
        }
        set
        {
            if (GameModel.instance.CurrentSngTemplateId > 0)
            {
                SngChips = value;
            }
            else
            {
                PlayerInfo.chips = value;
            }
        }
    }

    public long FacebookId;
    public TeenPatti.Player.PlayerInfo PlayerInfo;
    public PublicPlayerStats playerStats;
    public string Email = "555";
    public string Password = "horse";
    public string Dob = "18-1-1986";
    public string Country = "india";
    /// <summary>
    /// PlayerView.UpdateTimer compares this with the table's CurrentSeat to decide whether this
    /// player is the one on turn.
    /// </summary>
    public byte SeatId;
    public long MinimumBet;

    public bool HasVipBadge;
    public bool HasCalledSideshow;
    public GiftPacketData Gift;
    bool waiting = false;
    public float GiftDurationLeft;
    public float GiftEndTime;
    public GamerStatus status;

    public long Exp;
    public int Level;

    public long Gold;
    public TeenpattiHand Hand = new TeenpattiHand();

    public Dictionary<long, FriendData> Friends = new Dictionary<long, FriendData>();
    public Dictionary<long, FriendData> PendingFriendRequests = new Dictionary<long, FriendData>();

    public List<FacebookFriendInfo> FacebookFriendInfos = new List<FacebookFriendInfo>();
    public List<FacebookFriendInfo> FacebookFriendsWithoutApp = new List<FacebookFriendInfo>();
    public bool HasCrown;

    public long SngChips;
    public long LastBet;
    public SitNGoTournamentInfo TournamentInfo;
    public bool FirstTime;
    public bool Seen = false;
    public bool Active = false;
    public bool IsGuest = false;
    public ShowOptions opt = ShowOptions.NONE;
    public bool IsMale;

    public bool Waiting
    {
        get { return waiting; }
		set { waiting = value; }
    }

    public TeenpattiHand LastHand{
        get{
            return lastHand;
        }
    }

    /// <summary>
    /// Stores the current Hand in lastHand, so LastHand can still return the previous round's hand
    /// after Hand is reassigned.
    /// </summary>
    public void SetLastHand(){
        lastHand = Hand;
     }

    /// <summary>
    /// Writes a fixed mask in place of the Password field, so the stored value never appears in the
    /// output.
    /// </summary>
    override public string ToString()
    {
        return "PlayerModel: Name: " + PlayerInfo.userName + " Email: " + Email + " Password: ***" + " Dob: " + Dob + " isMale: " + IsMale + " Country: " + Country + " AvatarId: " + PlayerInfo.avatarId + " SeatId: " + SeatId + " CurrentState: " + Active;
    }

    /// <summary>
    /// Numeric fields get -1 as a "not known yet" marker, and FirstTime goes back to true.
    /// </summary>
    public void Reset()
    {
        FacebookId = -1;
        PlayerInfo = null;
        playerStats = null;
        SeatId = 0;
        MinimumBet = -1;

        HasVipBadge = false;
        HasCalledSideshow = false;
        Gift = null;
        waiting = false;
        GiftDurationLeft = -1;
        GiftEndTime = -1;
        status = GamerStatus.NONE;

        Exp = -1;
        Level = -1;

        Gold = -1;

        HasCrown = false;

        FirstTime = true;
        Seen = false;
        Active = false;
        IsGuest = false;
        Hand = new TeenpattiHand();
        opt = ShowOptions.NONE;

        // The collections are cleared in place instead of replaced, so any code holding these
        // dictionaries or lists keeps a valid, now empty, reference.
        Friends.Clear();
        PendingFriendRequests.Clear();

        FacebookFriendInfos.Clear();
        FacebookFriendsWithoutApp.Clear();
        IsMale = false;
        lastHand = new TeenpattiHand();
        TournamentInfo = null;
    }
}
