/*
 * Shows a sweepstake leaderboard popup: a title with the stake name, a fixed set of row views and
 * one extra row for the local player. Show stores the player entry and starts a coroutine that
 * fills the rows, resets the scroll view and hides the loading circle after one fixed-update step.
 * Escape or the close button hides the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TeenPatti.Network.Packets;
using UnityEngine;

public class SweepStakesRankingPopupView : PopupView
{
	private class RankSort : Comparer<SweepStakeRankEntry>
	{
		/// <summary>
		/// Orders higher scores first. With x at 500 and y at 200 it returns -300, so x sorts
		/// ahead.
		/// </summary>
		public override int Compare(SweepStakeRankEntry x, SweepStakeRankEntry y)
		{
			return (int)(y.score - x.score);
		}
	}

	GameView gameView;
	EventDispatcher eventDispatcher;
	GameModel gameModel;

	public ButtonEventHandler closeButton;
	public GameObject loadingCircle;
	public UIScrollView playerListScrollView;
	public SweepStakesRankingView ThisPlayerEntry;
	public SweepStakesRankingView[] Rows;

	UILabel label_title;

	SweepStakeRankEntry thisPlayerRank;

	protected override void Awake()
	{
	    base.Awake();
		gameView = GameObject.Find("GameView").GetComponent<GameView>();
		eventDispatcher = GameObject.Find("EventDispatcher").GetComponent<EventDispatcher>();
		gameModel = FindObjectOfType<GameModel>();
		gameView.RemoveCameraFromScreen(gameObject); 

		label_title = transform.FindChild("Label_Title").GetComponent<UILabel>();
	}

	// Use this for initialization
	void Start()
	{
		loadingCircle.SetActive(false);
		closeButton.Clicked += Hide;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Hide();
		}
	}

	public void Show(SweepStakeInfo stakeInfo, SweepStakeRankEntry playerRank, SweepStakeRanking rankings)
	{
		Show();
		thisPlayerRank = playerRank;
		label_title.text = string.Format("Current Ranking: [26C0FF]{0}", stakeInfo.title);

		UpdateLeaderboard(rankings.entries.ToList());
	}

	/// <summary>
	/// Populates the leaderboard co.
	/// </summary>
	/// <returns>The leaderboard co.</returns>
	/// <param name="leaders">Leaders.</param>
	private IEnumerator PopulateLeaderboardCo(List<SweepStakeRankEntry> leaders)
	{
		for (int i = 0; i < Rows.Length; i++)
		{
			SweepStakesRankingView row = Rows[i];

			// Rows.Length caps what is shown. With 10 rows and 4 entries, rows 4 to 9 are hidden,
			// and entries past the last row are not displayed.
			if (i >= leaders.Count)
			{
				row.gameObject.SetActive(false);
				continue;
			}
			PopulateRow (row, leaders [i]);
		}

		PopulateThisPlayerData ();

		playerListScrollView.ResetPosition();

		yield return new WaitForFixedUpdate();

		loadingCircle.SetActive(false);
	}

	/// <summary>
	/// Populates the this player data.
	/// </summary>
	private void PopulateThisPlayerData()
	{
		PopulateRow (ThisPlayerEntry, thisPlayerRank);
	}

	/// <summary>
	/// Populates the row.
	/// </summary>
	/// <param name="row">Row.</param>
	/// <param name="rankEntry">Rank entry.</param>
	void PopulateRow(SweepStakesRankingView row, SweepStakeRankEntry rankEntry)
	{
		// Ranks below 4 show a badge sprite named from the rank, so rank 2 uses SweepStakesRank2.
		row.TopSpot.gameObject.SetActive(rankEntry.rank < 4);
		if (rankEntry.rank < 4) 
		{
			row.TopSpot.spriteName = "SweepStakesRank" + rankEntry.rank;
		}

		row.UniqueId = rankEntry.playerId;
		row.PlayerName.text = rankEntry.userName;
		// Assigning FacebookId resets the row's visibility flag, so the row's visibility check
		// fetches the profile image again once the row is on screen.
		row.FacebookId = rankEntry.facebookId;
		row.DetailLabel.text = string.Format("{0:N0}", rankEntry.score);
		// N0 groups thousands, so rank 1234 prints as #1,234 in an English culture. Zero or
		// negative ranks read UNRANKED.
		row.RankLabel.text = rankEntry.rank > 0 ? string.Format ("#{0:N0}", rankEntry.rank) : "UNRANKED";
		row.gameObject.SetActive(true);
	}

	/// <summary>
	/// Repopulates the leaderboard co.
	/// </summary>
	/// <param name="leaders">Leaders.</param>
	void RepopulateLeaderboardCo(List<SweepStakeRankEntry> leaders)
	{
		StartCoroutine(PopulateLeaderboardCo(leaders));
	}

	/// <summary>
	/// Updates the leaderboard.
	/// </summary>
	/// <param name="leaders">Leaders.</param>
	void UpdateLeaderboard(List<SweepStakeRankEntry> leaders)
	{
		// The circle is hidden again at the end of PopulateLeaderboardCo.
		loadingCircle.SetActive(true);
		RepopulateLeaderboardCo(leaders);
	}
}
