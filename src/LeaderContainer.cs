/*
 * Holds one leaderboard entry: a score with the player's name, ids and level. The three-argument
 * constructor leaves uniqueId and level at zero.
 */
using UnityEngine;

public class LeaderContainer
{
	public long facebookId;
	public long score;
	public string name;
	public long uniqueId;
	public int level;

	public LeaderContainer(long score, string name, long facebookId)
	{
		this.score = score;
		this.name = name;
		this.facebookId = facebookId;
	}

	public LeaderContainer(long score, string name, long facebookId, long uniqueId, int level)
	{
		this.score = score;
		this.name = name;
		this.facebookId = facebookId;
		this.uniqueId = uniqueId;
		this.level = level;
	}
}
