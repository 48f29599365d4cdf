/*
 * Caches sweepstake data received from the server and hands it to listeners, asking
 * EventDispatcher for details or rankings that are not yet cached. The list packet sets the
 * current stake id and the short list of stakes, while single-stake details and rankings are kept
 * per id with an expiry time. A ranking request first makes sure the stake details are available,
 * then raises OnSweepStakeRankingReceived with both together; gettingInfoFromRanking and
 * currentRankingToDisplay carry the ranking across that wait. Stake textures are cached per id
 * after loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeenPatti.Network.Packets;
using UnityEngine;

public class SweepStakesManager : MonoBehaviour
{
	const string URL_TO_PROMOTIONS_IMAGES = "http://promotions.example/content/sweepstakes/";
	/// <summary>
	/// Both lifetimes are compared with Time.realtimeSinceStartup, which is not affected by time
	/// scale.
	/// </summary>
	const float SWEEP_STAKES_CACHE_TIME_SECONDS = 300f;
	const float SWEEP_STAKES_RANKING_CACHE_TIME_SECONDS = 300f;
	EventDispatcher eventDispatcher;

	/// <summary>
	/// Set to -1 when the list packet has no lastSweepStake, which makes GetCurrentStake return
	/// null.
	/// </summary>
	long currentSweepStakeId;
	/// <summary>
	/// Holds the time after which the next list packet is accepted, not the time the last one
	/// arrived.
	/// </summary>
	float timeSweepStakesListReceived;

	Dictionary<long, SweepStakeInfoCache> sweepStakeInfoCache = new Dictionary<long, SweepStakeInfoCache>();
	List<SweepStakeShortInfo> shortSweepStakes = new List<SweepStakeShortInfo>();

	class SweepStakeInfoCache
	{
		public SweepStakeInfo info;
		public float timeSinceUpdated;
		public SweepStakeInfoCache(SweepStakeInfo info)
		{
			this.info = info;
		}
	}

	Dictionary<long, SweepStakeRankingCache> sweepStakeRankingCache = new Dictionary<long, SweepStakeRankingCache>();

	class SweepStakeRankingCache
	{
		public long id;
		public SweepStakeRankEntry playerRanking;
		public SweepStakeRanking ranking;
		public float timeSinceUpdated;

		public SweepStakeRankingCache(long id, SweepStakeRankEntry playerRanking, SweepStakeRanking ranking)
		{
			this.id = id;
			this.playerRanking = playerRanking;
			this.ranking = ranking;
		}
	}

	Dictionary<long, Texture> sweepStakeImageCache = new Dictionary<long, Texture>();

	void Awake()
	{
		eventDispatcher = FindObjectOfType<EventDispatcher>();
	}

	/// <summary>
	/// Gets current stakes.
	/// </summary>
	/// <returns>The current stakes.</returns>
	public SweepStakeInfo GetCurrentStake()
	{
		if (currentSweepStakeId > 0 && sweepStakeInfoCache.ContainsKey(currentSweepStakeId)) 
		{
			return sweepStakeInfoCache[currentSweepStakeId].info;
		}
		return null;
	}

	/// <summary>
	/// Gets the past stakes.
	/// </summary>
	/// <returns>The past stakes.</returns>
	public List<SweepStakeShortInfo> GetPastStakes()
	{
		// Returns the live cached list rather than a copy, and null instead of an empty list.
		if (shortSweepStakes.Count > 0) 
		{
			return shortSweepStakes;
		}
		return null;
	}

	/// <summary>
	/// Gets the stake image.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="image">Image.</param>
	/// <param name="callback">Callback.</param>
	public void GetStakeImage(long id, string image, Action<Texture> callback)
	{
		// Keyed by stake id, not by image name, so a different image name for a cached id still
		// returns the first texture.
		if (sweepStakeImageCache.ContainsKey(id))
		{
			callback(sweepStakeImageCache[id]);
		}
		else
		{
			Helper.LoadTextureFromUrl(URL_TO_PROMOTIONS_IMAGES+image, (Texture tex) => 
			{
				sweepStakeImageCache[id] = tex;
				callback(tex);
			});
		}
	}

	/// <summary>
	/// Sets the sweep stakes info.
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void SetSweepStakesInfo(SM_SWEEPSTAKE_LIST packet)
	{
		// Packets arriving within 300 seconds of the last accepted one are ignored entirely. For
		// example, if one is accepted at 10 s, the next is taken only after 310 s. The first
		// packet passes because the field starts at zero.
		if (Time.realtimeSinceStartup > timeSweepStakesListReceived) 
		{
			currentSweepStakeId = packet.lastSweepStake == null ? -1 : packet.lastSweepStake.id;
			shortSweepStakes = packet.list.ToList();
			timeSweepStakesListReceived = Time.realtimeSinceStartup + SWEEP_STAKES_CACHE_TIME_SECONDS;
			if (packet.lastSweepStake != null)
			{
				CacheSweepStakeInfo(packet.lastSweepStake);
			}
		}
	}

	/// <summary>
	/// Gets the sweep stake info.
	/// </summary>
	/// <param name="stakeId">Stake identifier.</param>
	public void GetSweepStakeInfo(long stakeId)
	{
		if (sweepStakeInfoCache.ContainsKey(stakeId)) 
		{
			// When a ranking is waiting, the details go with it to the ranking event instead of
			// the info event; the pending state is cleared whether or not a listener was there.
			if (gettingInfoFromRanking && currentRankingToDisplay != null) 
			{
				if (OnSweepStakeRankingReceived != null) 
				{
					OnSweepStakeRankingReceived(sweepStakeInfoCache[stakeId].info, currentRankingToDisplay.playerRanking, currentRankingToDisplay.ranking);
				}
				gettingInfoFromRanking = false;
				currentRankingToDisplay = null;
			}
			else if (OnSweepStakeInfoReceived != null) 
			{
				OnSweepStakeInfoReceived(sweepStakeInfoCache[stakeId].info);
			}
		}
		else
		{
			// On a miss the details are requested and any pending ranking state stays set.
			// SetSweepStakeInfo can then pair the ranking with the details when it receives them.
			eventDispatcher.RequestSweepStakeInfoWithId(stakeId);
		}
	}

	/// <summary>
	/// Gets the sweep stake ranking.
	/// </summary>
	/// <param name="stakeId">Stake identifier.</param>
	public void GetSweepStakeRanking(long stakeId)
	{
		if (sweepStakeRankingCache.ContainsKey(stakeId)) 
		{
			// These must be set before the call so that GetSweepStakeInfo routes the details to
			// the ranking event rather than the info event.
			gettingInfoFromRanking = true;
			currentRankingToDisplay = sweepStakeRankingCache[stakeId];
			GetSweepStakeInfo(stakeId);
		}
		else
		{
			// An uncached ranking is only requested here, and this call raises no event.
			eventDispatcher.RequestSweepStakeRankingWithId(stakeId);
		}
	}

	/// <summary>
	/// Sets the sweep stake info.
	/// </summary>
	/// <param name="stake">Stake.</param>
	public void SetSweepStakeInfo(SweepStakeInfo stake)
	{
		CacheSweepStakeInfo(stake);
		if (gettingInfoFromRanking && currentRankingToDisplay != null) 
		{
			if (OnSweepStakeRankingReceived != null) 
			{
				OnSweepStakeRankingReceived(stake, currentRankingToDisplay.playerRanking, currentRankingToDisplay.ranking);
			}
			gettingInfoFromRanking = false;
			currentRankingToDisplay = null;
		}
		else if (OnSweepStakeInfoReceived != null) 
		{
			OnSweepStakeInfoReceived(stake);
		}
	}

	/// <summary>
	/// Caches the sweep stake info.
	/// </summary>
	/// <param name="stake">Stake.</param>
	void CacheSweepStakeInfo(SweepStakeInfo stake)
	{
		// A new entry starts with timeSinceUpdated at zero, so the next details for that id
		// replace it at once. After that, a replacement is accepted only when the stored expiry
		// has passed.
		if (sweepStakeInfoCache.ContainsKey(stake.id)) 
		{
			if (Time.realtimeSinceStartup > sweepStakeInfoCache [stake.id].timeSinceUpdated) 
			{
				sweepStakeInfoCache [stake.id].timeSinceUpdated = Time.realtimeSinceStartup + SWEEP_STAKES_RANKING_CACHE_TIME_SECONDS;
				sweepStakeInfoCache [stake.id].info = stake;
			}
		}
		else
		{
			sweepStakeInfoCache [stake.id] = new SweepStakeInfoCache(stake);
		}
	}

	/// <summary>
	/// Sets the sweep stake ranking.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="playerRank">Player rank.</param>
	/// <param name="ranking">Ranking.</param>
	public void SetSweepStakeRanking(long id, SweepStakeRankEntry playerRank, SweepStakeRanking ranking)
	{
		if (sweepStakeRankingCache.ContainsKey(id)) 
		{
			// This follows the same expiry rule as the details cache: data arriving before expiry
			// leaves the cached ranking unchanged.
			if (Time.realtimeSinceStartup > sweepStakeRankingCache [id].timeSinceUpdated) 
			{
				sweepStakeRankingCache [id].timeSinceUpdated = Time.realtimeSinceStartup + SWEEP_STAKES_RANKING_CACHE_TIME_SECONDS;
				sweepStakeRankingCache [id].playerRanking = playerRank;
				sweepStakeRankingCache [id].ranking = ranking;
			}
		}
		else
		{
			sweepStakeRankingCache [id] = new SweepStakeRankingCache (id, playerRank, ranking);
		}

		// This runs only when a ranking listener is subscribed. The holder is built from the
		// values just received rather than from the cache entry, so the listener gets this call's
		// ranking even when the cache kept older data.
		if (OnSweepStakeRankingReceived != null) 
		{
			gettingInfoFromRanking = true;
			currentRankingToDisplay = new SweepStakeRankingCache (id, playerRank, ranking);
			GetSweepStakeInfo (id);
		}
	}

	/// <summary>
	/// These are cleared in GetSweepStakeInfo or SetSweepStakeInfo when the details take the
	/// ranking branch, whether or not a listener was there.
	/// </summary>
	bool gettingInfoFromRanking = false;
	SweepStakeRankingCache currentRankingToDisplay;

	public delegate void OnSweepStakeRankingReceivedDelegate(SweepStakeInfo stakeInfo, SweepStakeRankEntry playerRank, SweepStakeRanking rankings);

	public event OnSweepStakeRankingReceivedDelegate OnSweepStakeRankingReceived;
	public Action<SweepStakeInfo> OnSweepStakeInfoReceived;
}
