/*
 * Lists the kinds of move a player can make on a turn.
 */
using UnityEngine;

public enum MoveType
{
	BET,
	SIDESHOW,
	FOLD,
	SEE,
	SHOW
}
