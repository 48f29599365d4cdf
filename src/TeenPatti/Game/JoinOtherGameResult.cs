/*
 * Results of trying to join another player's game. Ordinals follow declaration order, so inserting
 * a member above RESERVED_3 would renumber every member after it.
 */
namespace TeenPatti.Game
{
	public enum JoinOtherGameResult {SUCCESS, 
                                     PLAYER_OFFLINE, 
                                     NOT_AT_TABLE,
                                     AT_PRIVATE_TABLE, 
                                     NO_ROOM_AT_TABLE,
                                     INVITATION_BLOCKED,
                                     INVALID_CHIPS_RANGE,
                                     RESERVED_3,
                                     RESERVED_4};
}
