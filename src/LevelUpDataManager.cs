/*
 * Keeps the level thresholds received through the event dispatcher and turns an experience total
 * into a level and into progress within that level.
 */
using UnityEngine;
using System.Collections.Generic;
using TeenPatti.Network.Packets;

public class LevelUpDataManager : MonoBehaviour
{
	public Dictionary<int, LevelTemplatePacketData> Levels
	{
		get;
		private set;
	}
	
	public int MaxLevel
	{
		get;
		private set;
	}

	public int GetLevelByExp(long exp)
	{
		// Needs entries for keys 1 to MaxLevel + 1. Thresholds 0, 100, 300 for levels 1 to 3 and
		// exp 150 return 2, the last level whose threshold is not above exp.
		for (int i = 1; i <= MaxLevel + 1; i++)
			if (exp < Levels[i].Exp)
				return i - 1;
		return MaxLevel;
	}

	public float LevelCompletion(long exp)
	{
		int level = GetLevelByExp(exp);
		if (level >= MaxLevel)
			return 1f;
		long diff = Levels[level + 1].Exp - Levels[level].Exp;
		long currentMinusStart = exp - Levels[level].Exp;
		// Level 2 at 100, level 3 at 300 and exp 150 give 50 / 200 = 0.25.
		return (float) ((double) currentMinusStart / diff);
	}

	private EventDispatcher eventDispatcher;

	void Awake()
	{
		Levels = new Dictionary<int, LevelTemplatePacketData>();
	
		eventDispatcher = FindObjectOfType<EventDispatcher>();
		eventDispatcher.OnLevelDataReceived += delegate(LevelTemplatePacketData[] levels, int maxLevel) 
		{
			// Entries are keyed by level and overwritten, so a later message replaces earlier
			// data.
			foreach (LevelTemplatePacketData l in levels) Levels[l.Level] = l;
			MaxLevel = maxLevel;
		};
	}
}
