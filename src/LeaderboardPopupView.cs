/*
 * Shows a tabbed leaderboard popup with a friends-only checkbox. Choosing a tab or toggling the
 * checkbox calls DoLeaderboardRequest, which takes one of two paths. One path asks the event
 * dispatcher for the current type, and the result arrives through LeaderboardEvent into
 * UpdateLeaderboard. The other builds a local list from this player and their friends, sorts it by
 * score and hands it to UpdateLeaderboard directly. UpdateLeaderboard starts a coroutine that
 * fills the fixed Rows array and this player's own row, then clears the loading state. Show
 * subscribes to LeaderboardEvent and Hide unsubscribes, and Show sets depths on the panels that
 * Awake looks up.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using System;

using TeenPatti;
using TeenPatti.Leaderboard;
using TeenPatti.Network.Packets;

public class LeaderboardPopupView : PopupView
{
	/// <summary>
	/// Serialized so each tab's name, button, graphics and type can be set in the inspector; a
	/// tab's position in leaderboardTabs is the index used by SelectTab and HighlightTabButton.
	/// </summary>
	[Serializable]
	public class TabInfo
	{
		public string Name;
		public ButtonEventHandler Button;
		public StateButtonHandler ButtonGraphics;
		public LeaderBoardType LeaderBoardType;
	}

	GameView gameView;
	EventDispatcher eventDispatcher;
	GameModel gameModel;

	public ButtonEventHandler closeButton;

	public UILabel dataTypeLabel;

	public GameObject loadingCircle;

	/// <summary>
	/// Type whose data is requested; it also chooses which stat fills this player's row and which
	/// icon each row shows.
	/// </summary>
	private LeaderBoardType currentType = LeaderBoardType.BIGGEST_POT_WON;

	/// <summary>
	/// Set only by the checkbox handler in Start; when true, requests are built locally instead of
	/// going through the dispatcher.
	/// </summary>
	private bool friendsOnly;

	public CkeckBoxEventHandler friendsCheckBox;

	public UIScrollView playerListScrollView;

	public TabInfo[] leaderboardTabs;

	public LeaderboardRow ThisPlayerEntry;
	public LeaderboardRow[] Rows;
	private UIButton _curSelectedTab;

	/// <summary>
	/// Compares y to x so scores sort descending, e.g. 5, 20, 10 becomes 20, 10, 5; List.Sort is
	/// unstable, so equal scores keep no set order.
	/// </summary>
	private class RankSort : Comparer<LeaderContainer>
	{
		public override int Compare(LeaderContainer x, LeaderContainer y)
		{
			return y.score.CompareTo(x.score);
		}
	}

	/// <summary>
	/// While loading, the checkbox collider is off so the friends toggle cannot start another
	/// request; the tab buttons stay clickable.
	/// </summary>
	private void IsLoading(bool state)
	{
		loadingCircle.SetActive(state);
		friendsCheckBox.collider.enabled = !state;
		isLoading = state;
	}

    protected override void Awake()
    {
        this.gameView = GameObject.Find("GameView").GetComponent<GameView>();
        this.eventDispatcher = GameObject.Find("EventDispatcher").GetComponent<EventDispatcher>();
        this.gameModel = FindObjectOfType<GameModel>();
		// Child lookups are by exact name; Show later raises these two panels above others.
		leadersListPanel = transform.FindChild ("PlayerListScrollView").GetComponent<UIPanel> ();
		loadingPanel = transform.FindChild ("LoadingPanel").GetComponent<UIPanel> ();
        SetupTabButtons();
        gameView.RemoveCameraFromScreen(this.gameObject);
    }

	private void HighlightTabButton(int buttonNum)
	{
		// Exactly one tab is shown pressed and all others unpressed; an index outside the array
		// highlights none.
		for (int tab = 0; tab < leaderboardTabs.Length; tab++)
		{
			if (buttonNum == tab)
			{
				leaderboardTabs[tab].ButtonGraphics.SetState(true);
			}
			else
			{
				leaderboardTabs[tab].ButtonGraphics.SetState(false);
			}
		}
	}

	private void Start()
	{
		IsLoading(false);
		closeButton.Clicked += new System.Action(this.Hide);

		// Every toggle, on or off, immediately issues a new request for the current type.
		friendsCheckBox.StateChangedEvent += delegate(bool state)
		{
			this.friendsOnly = state;
			DoLeaderboardRequest();
		};

		// Marks this player's own row apart from the ranked Rows.
		ThisPlayerEntry.Background.color = Color.black;
	}

	private void SetupTabButtons()
	{
		for (int i = 0; i < this.leaderboardTabs.Length; i++)
		{
			TabInfo tab = this.leaderboardTabs[i];
			// The loop variable is copied so each handler keeps its own index; capturing i would
			// give every handler its post-loop value, leaderboardTabs.Length.
			int tabIndex = i;
			tab.Button.Clicked += delegate()
			{
				ClickedTab(tabIndex);
			};
		}
	}

	private void ClickedTab(int tabIndex)
	{
		// Clicking the tab whose type is already shown does nothing, so no repeat request is made.
		if (this.currentType != this.leaderboardTabs[tabIndex].LeaderBoardType)
		{
			SelectTab(tabIndex);
		}
	}

	private void SelectTab(int tabIndex)
	{
		TabInfo tab = this.leaderboardTabs[tabIndex];
		this.currentType = tab.LeaderBoardType;
		this.dataTypeLabel.text = tab.Name;
		HighlightTabButton(tabIndex);
		DoLeaderboardRequest();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Hide();
		}
	}
    public override void Show()
    {
        // Takes the next free depth, puts the list at +1 and the loading panel at +2 so it covers
        // the list, and reserves through +2 by advancing the counter to +3.
        int newHighestDepth = GameView.NextHighestPanelDepth;
        leadersListPanel.depth = newHighestDepth + 1;
        loadingPanel.depth = newHighestDepth + 2;

        GameView.SetNextHighestPanelDepth(newHighestDepth + 3);

        this.gameObject.SetActive(true);
        // Paired with the removal in Hide, so server results are applied only while the popup is
        // shown.
        this.eventDispatcher.LeaderboardEvent += this.UpdateLeaderboard;
        // Always selects tab 0 and requests its data, even when that tab's type is already active.
        SelectTab(0);
    }

	public override void Hide()
	{
		this.eventDispatcher.LeaderboardEvent -= this.UpdateLeaderboard;
		base.Hide();
	}



    private void DoLeaderboardRequest()
    {
		// Loading is set before either branch; the friends branch reaches UpdateLeaderboard
		// synchronously within this call.
		IsLoading (true);
        if (this.friendsOnly)
        {
            GeneratesFriendsLeaderboard(this.currentType);
        }
        else {
			// Passes 0 and 100 with the current type; the reply comes back through
			// LeaderboardEvent.
			this.eventDispatcher.LeaderboardRequest(0, 100, this.currentType);
		}
    }

    /// <summary>
    /// Adds this player first, then each friend, using the stat for the given type. For
    /// TOTAL_POINTS this player's score is chips while friends use totalPoints. A type not handled
    /// here leaves the list empty, so every row is hidden.
    /// </summary>
    private void GeneratesFriendsLeaderboard(LeaderBoardType leaderBoardType)
    {

		List<LeaderContainer> leaders = new List<LeaderContainer> ();
		switch (leaderBoardType)
        {
		case LeaderBoardType.BIGGEST_POT_WON:
			leaders.Add(new LeaderContainer(gameModel.ThisPlayer.playerStats.biggestPotWon,
				gameModel.ThisPlayer.PlayerInfo.userName,
				gameModel.ThisPlayer.FacebookId,
				gameModel.ThisPlayer.PlayerInfo.uniqueId,
				gameModel.ThisPlayer.Level));

			foreach (FriendData f in gameModel.ThisPlayer.Friends.Values)
			{
				leaders.Add(new LeaderContainer(f.friendDataStats.biggestPot, f.Name, f.FacebookId, f.UniqueId, f.friendLevel));
			}

			break;
		case LeaderBoardType.POTS_WON:
			leaders.Add(new LeaderContainer(gameModel.ThisPlayer.playerStats.potsWon, 
				gameModel.ThisPlayer.PlayerInfo.userName, 
				gameModel.ThisPlayer.FacebookId,
				gameModel.ThisPlayer.PlayerInfo.uniqueId,
				gameModel.ThisPlayer.Level));

			foreach (FriendData f in gameModel.ThisPlayer.Friends.Values)
			{
				leaders.Add(new LeaderContainer(f.friendDataStats.potsWon, f.Name, f.FacebookId, f.UniqueId, f.friendLevel));
			}

			break;
		case LeaderBoardType.TOTAL_POINTS:
			leaders.Add(new LeaderContainer(gameModel.ThisPlayer.PlayerInfo.chips,
				gameModel.ThisPlayer.PlayerInfo.userName,
				gameModel.ThisPlayer.FacebookId,
				gameModel.ThisPlayer.PlayerInfo.uniqueId,
				gameModel.ThisPlayer.Level));

			foreach (FriendData f in gameModel.ThisPlayer.Friends.Values)
			{
				leaders.Add(new LeaderContainer(f.friendDataStats.totalPoints, f.Name, f.FacebookId, f.UniqueId, f.friendLevel));
			}
			break;
        }

        // Sorting must come first because rows are filled in list order and rank is the index plus
        // one.
        leaders.Sort(new RankSort());
        UpdateLeaderboard(leaders);
    }

	bool isLoading = false;

    /// <summary>
    /// Rows past the end of the list are hidden, and entries beyond Rows.Length are not shown. The
    /// match by uniqueId records this player's rank. If they are not among the shown rows it stays
    /// 0, which PopulateRow turns into "#100+".
    /// </summary>
    private IEnumerator PopulateLeaderboardCo(List<LeaderContainer> leaders)
    {
        int thisPlayerPosition = 0;

        for (int i = 0; i < Rows.Length; ++i)
        {
            LeaderboardRow curRow = Rows[i];
            if (i >= leaders.Count)
            {
                curRow.gameObject.SetActive(false);
                continue;
            }

            LeaderContainer curData = leaders[i];
            if (this.gameModel.ThisPlayer.PlayerInfo.uniqueId == curData.uniqueId)
            {
                thisPlayerPosition = i + 1;
            }

            PopulateRow(curRow, leaders[i], i + 1);
            curRow.gameObject.SetActive(true);
        }

        this.PopulateThisPlayerData(thisPlayerPosition);

		// Returns the scroll view to its start after the rows change.
		playerListScrollView.ResetPosition ();

		// The loading spinner stays up until after the next fixed update following the refill.
		yield return new WaitForFixedUpdate ();
		IsLoading(false);

    }

    /// <summary>
    /// Uses this player's current local stats, not the value in the received list, so this row's
    /// score can differ from the one in the ranked rows; a type not listed gives 0.
    /// </summary>
    private void PopulateThisPlayerData(int thisPlayerPosition)
    {
        PlayerModel thisPlayer = this.gameModel.ThisPlayer;
        long curInfo = 0;
        switch (this.currentType)
        {
            case LeaderBoardType.POTS_WON:
                curInfo = thisPlayer.playerStats.potsWon;
                break;
            case LeaderBoardType.TOTAL_POINTS:
                curInfo = thisPlayer.PlayerInfo.chips;
                break;
            case LeaderBoardType.BIGGEST_POT_WON:
                curInfo = thisPlayer.playerStats.biggestPotWon;
                break;
            default:
                break;
        }

        LeaderContainer container = new LeaderContainer(curInfo, 
			thisPlayer.PlayerInfo.userName, 
			thisPlayer.FacebookId, 
			thisPlayer.PlayerInfo.uniqueId,
			thisPlayer.Level);

        PopulateRow(this.ThisPlayerEntry, container, thisPlayerPosition);
    }

    private void PopulateRow(LeaderboardRow row, LeaderContainer data, int position)
    {
        row.Label_level.text = data.level.ToString();
        row.UniqueId = data.uniqueId;
        row.PlayerName.text = data.name;
        row.FacebookId = data.facebookId;
		// N0 adds group separators for the current culture, e.g. 1234567 becomes "1,234,567" under
		// en-US.
		row.DetailLabel.text = string.Format ("{0:N0}", data.score);
		// Position 0 means not ranked among the shown rows; otherwise, e.g., 7 becomes "#7".
		row.RankLabel.text = position == 0 ? "#100+" : string.Format("#{0:N0}", position);
		// POTS_WON rows use the badge icon; every other type uses the chip icon.
		row.DetailImage.spriteName = this.currentType == LeaderBoardType.POTS_WON ? "LeaderboardBadgeIconBg": "ChipIconBg";
    }

    private void RepopulateLeaderboardCo(List<LeaderContainer> leaders)
    {
        StartCoroutine(PopulateLeaderboardCo(leaders));
    }

    /// <summary>
    /// Handler for both server results and local lists; loading is raised again until the coroutine
    /// finishes.
    /// </summary>
    private void UpdateLeaderboard(List<LeaderContainer> leaders)
    {
		IsLoading (true);
        this.RepopulateLeaderboardCo(leaders);
    }

	private UIPanel leadersListPanel;
	private UIPanel loadingPanel;
}
