/*
 * Holds short string codes, one for each client request or command kind, such as registering, room
 * and game joins, moves, packing, side shows, buddies, gifts, chips, tournaments, loans and
 * private tables. The fields are static but not readonly, so any code can reassign them at run
 * time.
 */
using UnityEngine;

public class Constants
{

	public static string REGISTER_ME="rm";
	public static string CREATEROOM="cr";
	public static string ROOM_INFO="ri";
	public static string PLAYER_INFO="pi";
	public static string GAME_JOIN_REQUEST="gj";
	public static string GAME_START_REQUEST="gs";
	public static string TIMED_OUT="to";
	public static string MOVE="mv";
	public static string ALL_IN="ai";
	public static string PACK="pk";
	public static string SHOW="sh";
	/// <summary>
	/// The two side-show codes share the "sis" prefix and differ only in their last two letters,
	/// for request and response.
	/// </summary>
	public static string SIDE_SHOW_REQUEST="sisrq";
	public static string SIDE_SHOW_RESPONSE="sisrp";
	public static string SHOW_CARDS="sc";
	public static string PLAY_AGAIN_RESPONSE="pa";
	public static string GET_BUDDIES_REQUEST="gbr";
	public static string GET_USERS_REQUEST="gur";
	public static string ADD_BUDDY_REQUEST="abr";
	public static string LEAVE_THIS_SEAT="lts";
	public static string GO_TO_LOBBY="gtl";
	public static string USER_COUNT="uc";
	public static string GIFT_ITEM="gi";
	public static string REMOVE_GIFT_ITEM="rg";
	public static string BUY_CHIPS_REQUEST="bcr";
	public static string TAKE_CASH_TO_GAME="tcg";
	public static string GET_TOURNAMENTS="gt";
	public static string REGISTER_ME_TOUR="rmt";
	public static string JOIN_ME_TOUR="jmt";
	public static string QUICKPLAY="qplay";
	public static string TAKELOAN="tl";	
	public static string PAYLOAN="pl";
	/// <summary>
	/// This is the only upper-case code in the set, so it has to stay exactly as written wherever
	/// codes are compared case-sensitively.
	/// </summary>
	public static string ALLOW_DIRECT_SEAT="ADS";
	public static string TOPUP="tup";
	public static string CHANGE_DISPLAY_NAME = "cdn";
	public static string CREATE_PRIVATE_TABLE = "cpt";

}
