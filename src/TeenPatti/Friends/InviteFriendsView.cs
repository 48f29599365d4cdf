/*
 * Runs the friends popup, using a fixed pool of FriendItemView rows found under the grid in Awake
 * instead of creating rows. Showing it starts ShowCo, which raises the panel depths, clears every
 * row and fills rows from the player's Friends dictionary up to the pool size. ShowCo then sorts
 * online friends first and hides rows that fail the search text. Two flags govern each row:
 * IsActive says it holds a friend, and GameObject activity says whether the filter lets it show.
 * The call-to-table button gathers the checked rows into one invitation. The second tab offers the
 * Facebook invite dialog and a WhatsApp share message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TeenPatti.Network.Packets;
namespace TeenPatti.Friends{
public class InviteFriendsView : PopupView {
    private const float FB_FRIEND_TO_FRIEND_RATIO = 0.25f;
    private const string FRIEND_ITEM_NAME = "{0}_FriendItem";
    /// <summary>
    /// Shared comparer that places online friends ahead of offline ones.
    /// </summary>
    private static readonly OnlineSort ONLINE_SORT = new OnlineSort();

    private EventDispatcher eventDispatcher;
    private GameView gameView;
    private GameModel gameModel;
    private ButtonEventHandler button_callToTable;
    private ButtonEventHandler button_back;
    private ButtonEventHandler button_playWithFriendsTab;
    private ButtonEventHandler button_inviteFriendsTab;
    private ButtonEventHandler button_facebookInvite;
    private ButtonEventHandler button_whatsAppInvite;
    private UIToggle toggle_selectAll;
    private GameObject group_SearchBar;
    private UIInput input_searchBar;
    private UIGrid grid;
    private UIScrollView scrollview;
    /// <summary>
    /// Running count of checkbox changes: each check adds one, each uncheck subtracts one, and
    /// every show resets it to zero.
    /// </summary>
    private int totalCheckboxSelectCount;
    /// <summary>
    /// Current search text; when it is empty, every active row passes the filter.
    /// </summary>
    private string FriendFilterStr = string.Empty;
    private UIPanel playerListPanel;
    private UIPanel callToTablePanel;
    /// <summary>
    /// The fixed row pool; UpdateSort reorders this list in place.
    /// </summary>
    private List<FriendItemView> friendItemViews = new List<FriendItemView>();
    private GameObject group_playWithFriends;
    private GameObject group_inviteFriends;

    protected override void Awake() {
        base.Awake();

        this.eventDispatcher = GameObject.FindObjectOfType<EventDispatcher>();
        this.gameView = GameObject.FindObjectOfType<GameView>();
        this.gameModel = GameObject.FindObjectOfType<GameModel>();

        this.group_SearchBar = base.transform.FindChild("Group_PlayWithFriends/SearchFilter").gameObject;
        this.input_searchBar = base.transform.FindChild("Group_PlayWithFriends/SearchFilter").GetComponent<UIInput>();
        this.grid = base.transform.FindChild("Group_PlayWithFriends/ScrollView/Grid").GetComponent<UIGrid>();
        this.scrollview = base.transform.FindChild("Group_PlayWithFriends/ScrollView").GetComponent<UIScrollView>();
        // GameObject.Find searches the whole scene and returns only active objects, so the back
        // button and the call-to-table button must be active when Awake runs. The other lookups
        // use FindChild under this popup.
        this.button_back = GameObject.Find("Button_Back").GetComponent<ButtonEventHandler>();
        this.button_callToTable = GameObject.Find("Group_PlayWithFriends/Panel_CallToTable/Button_CallToTable").GetComponent<ButtonEventHandler>();
        this.toggle_selectAll = base.transform.FindChild("Group_PlayWithFriends/Toggle_SelectAll").GetComponent<UIToggle>();

        this.button_inviteFriendsTab = base.transform.FindChild("Button_InviteFriendsTab").GetComponent<ButtonEventHandler>();
        this.button_playWithFriendsTab = base.transform.FindChild("Button_PlayWithFriendsTab").GetComponent<ButtonEventHandler>();

        this.group_playWithFriends = base.transform.FindChild("Group_PlayWithFriends").gameObject;
        this.group_inviteFriends = base.transform.FindChild("Group_InviteFriends").gameObject;
        // The invite tab starts hidden; FindChild below still reaches its buttons while the tab is
        // inactive.
        this.group_inviteFriends.SetActive(false);

        this.button_facebookInvite = this.group_inviteFriends.transform.FindChild("Button_FacebookInvite").GetComponent<ButtonEventHandler>();
        this.button_whatsAppInvite = this.group_inviteFriends.transform.FindChild("Button_WhatsappInvite").GetComponent<ButtonEventHandler>();

        this.playerListPanel = base.transform.FindChild("Group_PlayWithFriends/ScrollView").GetComponent<UIPanel>();
        this.callToTablePanel = base.transform.FindChild("Group_PlayWithFriends/Panel_CallToTable").GetComponent<UIPanel>();

        // Each pre-built row is wired once to this popup's handlers and starts inactive, and the
        // number of rows here caps how many friends can be listed.
        foreach (Transform child in grid.transform) {
            FriendItemView c = child.GetComponent<FriendItemView>();
            c.OnSelected += this.OnFriendSelected;
            c.OnRemovedFriend += this.OnFriendRemoved;
            c.IsActive = false;
            this.friendItemViews.Add(c);
        }
        this.gameView.RemoveCameraFromScreen(base.gameObject);
    }

    public void ShowCallToTablePanel(bool state) {
        button_callToTable.gameObject.SetActive(state);
    }

    public void ShowSelectAllToggle(bool state) {
        toggle_selectAll.gameObject.SetActive(state);
    }

    private void MoveSearchFilter(bool left) {
        // In the game screen the bar sits at x = -7, elsewhere at x = 208; its y is kept and z is
        // set to 0.
        group_SearchBar.transform.localPosition = new Vector3(left ? -7 : 208, group_SearchBar.transform.localPosition.y, 0);
    }

    private void ClearSearchFilter() {
        // Clears both the visible input and the stored filter, so the next UpdateList shows every
        // active row.
        input_searchBar.value = string.Empty;
        FriendFilterStr = string.Empty;
    }

    private void Start() {
        this.button_back.Clicked += () => {
            this.Hide();
        };
        this.button_callToTable.Clicked += () => {
            // A positive CurrentSngTemplateId blocks inviting and shows an error popup instead;
            // zero or less sends the invitation.
            if (gameModel.CurrentSngTemplateId > 0) {
                gameView.ShowGenericError("Unable to invite friends", "Sorry, you are not able to invite friends while you are at a tournament table.", false, null);
            } else {
                InviteFriendsToTable();
            }
        };
        this.button_inviteFriendsTab.Clicked += () => {
            this.SelectTabFromTop(false);
        };
        this.button_playWithFriendsTab.Clicked += () => {
            this.SelectTabFromTop(true);
        };
        this.button_facebookInvite.Clicked += () => {
            eventDispatcher.ShowPlayerInviteDialog();
        };
        this.button_whatsAppInvite.Clicked += () => {
            // Opens the WhatsApp send scheme with a URI-escaped message that ends with the
            // player's own unique id.
            Application.OpenURL("whatsapp://send?text=" + Uri.EscapeUriString("Join me in Calleza Teen Patti! http://invite.example/join?referrer=whatsapp_inviter:" + gameModel.ThisPlayer.PlayerInfo.uniqueId));
        };
        this.toggle_selectAll.onChange.Add(new EventDelegate(this.OnSelectAllToggled));
    }

    void Update() {
        // Escape, which Unity also reports for the Android back button, closes the popup.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            this.Hide();
        }
    }

    /// <summary>
    /// Applies the select-all value to the checkbox of every row that holds a friend, including
    /// rows hidden by the search filter, and records a selection change for each one.
    /// </summary>
    private void OnSelectAllToggled() {
        foreach (FriendItemView view in this.friendItemViews) {
            if (view.IsActive) {
                OnFriendSelected(toggle_selectAll.value);
                view.Toggle_checkbox.value = toggle_selectAll.value;
            }
        }
    }

    private void UnselectAll() {
        foreach (FriendItemView view in this.friendItemViews) {
            if (view.IsActive) {
                OnFriendSelected(false);
                view.Toggle_checkbox.value = false;
            }
        }
    }

    public void Show(string tabName) {
        // The coroutine runs on GameModel.instance, so it does not need this popup's own
        // GameObject to be active when Show is called.
        GameModel.instance.StartCoroutine(this.ShowCo());
    }

    /// <summary>
    /// The chosen tab gets the NavBarCurved1 sprite in all button states and a black label, and the
    /// other tab gets NavBarCurved0 and a cyan label. Only the chosen tab's group stays active.
    /// </summary>
    private void SelectTabFromTop(bool isPlayWithFriends) {
        UIButton playWithFriendsBG = button_playWithFriendsTab.GetComponent<UIButton>();
        UIButton inviteFriendsBG = button_inviteFriendsTab.GetComponent<UIButton>();
        playWithFriendsBG.normalSprite = isPlayWithFriends ? "NavBarCurved1" : "NavBarCurved0";
        playWithFriendsBG.hoverSprite = isPlayWithFriends ? "NavBarCurved1" : "NavBarCurved0";
        playWithFriendsBG.pressedSprite = isPlayWithFriends ? "NavBarCurved1" : "NavBarCurved0";
        playWithFriendsBG.defaultColor = Color.white;
        playWithFriendsBG.hover = Color.white;
        button_playWithFriendsTab.GetComponentInChildren<UILabel>().color = isPlayWithFriends ? Color.black : Color.cyan;
        inviteFriendsBG.normalSprite = isPlayWithFriends ? "NavBarCurved0" : "NavBarCurved1";
        inviteFriendsBG.hoverSprite = isPlayWithFriends ? "NavBarCurved0" : "NavBarCurved1";
        inviteFriendsBG.pressedSprite = isPlayWithFriends ? "NavBarCurved0" : "NavBarCurved1";
        inviteFriendsBG.defaultColor = Color.white;
        inviteFriendsBG.hover = Color.white;
        button_inviteFriendsTab.GetComponentInChildren<UILabel>().color = isPlayWithFriends ? Color.cyan : Color.black;
        group_playWithFriends.SetActive(isPlayWithFriends);
        group_inviteFriends.SetActive(!isPlayWithFriends);
    }

    private IEnumerator ShowCo() {
        base.Show();
        SelectTabFromTop(true);

        // Reserves three depth levels above everything shown so far. With a next highest depth of
        // 10, the list panel gets 11, the call-to-table panel gets 12, and the next popup starts
        // at 13.
        var nextHighest = GameView.NextHighestPanelDepth;
        playerListPanel.depth = nextHighest + 1;
        callToTablePanel.depth = nextHighest + 2;
        GameView.SetNextHighestPanelDepth(nextHighest + 3);

        totalCheckboxSelectCount = 0;

        // Clear friend list
        yield return GameModel.instance.StartCoroutine(this.ClearFriendsListCo());
        this.UnselectAll();
        this.ClearSearchFilter();
        // Inside the game screen the search bar moves left and the call-to-table button and
        // select-all toggle appear; outside the game screen they are hidden.
        this.MoveSearchFilter(GameScreenView.IsInGameScreen);
        this.ShowCallToTablePanel(GameScreenView.IsInGameScreen);
        this.ShowSelectAllToggle(GameScreenView.IsInGameScreen);

        // Populate list
        yield return GameModel.instance.StartCoroutine(this.PopulateListWithFriendsCo());

        // Update List
        UpdateList();
    }

    /// <summary>
    /// Hides and deactivates every row before the caller refills them.
    /// </summary>
    private IEnumerator ClearFriendsListCo() {
        foreach (FriendItemView view in this.friendItemViews) {
            view.gameObject.SetActive(false);
            view.IsActive = false;
        }

        // Wait for deactivation
        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// Fills rows in the order the Friends dictionary returns them and stops when the pool is full,
    /// so with 20 rows and 25 friends only the first 20 appear.
    /// </summary>
    private IEnumerator PopulateListWithFriendsCo() {
        int i = 0;

        foreach (FriendData friendData in gameModel.ThisPlayer.Friends.Values) {
            CreateFriendUserItemView(i++, friendData, GameScreenView.IsInGameScreen);
            if (i >= friendItemViews.Count) {
                break;
            }
        }

        yield return new WaitForFixedUpdate();
    }

    private IEnumerator PopulateListWithFriendsWithoutAppCo() {
        List<Teenpatti.Friends.FacebookFriendInfo> fbFriends = this.gameModel.ThisPlayer.FacebookFriendsWithoutApp.ToList();
        int i = 0;
        while (i < this.friendItemViews.Count && fbFriends.Count > 0) {
            Teenpatti.Friends.FacebookFriendInfo friendInfo = fbFriends[UnityEngine.Random.Range(0, fbFriends.Count - 1)];
            CreateFriendNonUserItemView(i, friendInfo);
            fbFriends.Remove(friendInfo);
            i++;
        }

        yield return new WaitForFixedUpdate();
    }

    private void CreateFriendNonUserItemView(int position, Teenpatti.Friends.FacebookFriendInfo friendInfo) {
        this.friendItemViews[position].SetFriendInfo(friendInfo, friendInfo.UniqueId, true, false);
        this.friendItemViews[position].gameObject.SetActive(true);
        this.friendItemViews[position].IsActive = true;
    }

    private void CreateFriendUserItemView(int position, IFriendInfo friendInfo, bool isInGameScreen) {
        // The picture is fetched with friendFacebookId from the player's Friends entry for this
        // UniqueId, so the friend must be in that dictionary.
        this.friendItemViews[position].SetFriendInfo(friendInfo, gameModel.ThisPlayer.Friends[friendInfo.UniqueId].friendFacebookId, false, isInGameScreen);
        this.friendItemViews[position].gameObject.SetActive(true);
        this.friendItemViews[position].IsActive = true;
    }

    private void OnFriendSelected(bool selected) {
        UpdateSelectedState(selected);
    }

    /// <summary>
    /// Hides the row and marks it inactive, so later filtering does not show it again.
    /// </summary>
    private void OnFriendRemoved(long uniqueId) {
        foreach (FriendItemView view in this.friendItemViews) {
            if (view.IsActive && view.FriendInfo.UniqueId == uniqueId) {
                view.gameObject.SetActive(false);
                view.IsActive = false;
            }
        }
        // Resetting the scroll view and repositioning the grid lays out the rows that remain after
        // the hide.
        this.scrollview.ResetPosition();
        this.grid.Reposition();
    }

    private void UpdateSelectedState(bool selected) {
        if (selected) {
            this.totalCheckboxSelectCount++;
        } else {
            this.totalCheckboxSelectCount--;
        }
    }

    /// <summary>
    /// Empties every row before hiding, so the next show starts with no stale friends.
    /// </summary>
    override public void Hide() {
        foreach (FriendItemView view in this.friendItemViews) {
            view.gameObject.SetActive(false);
            view.IsActive = false;
        }
        base.Hide();
    }

    public void OnSubmit() {
        // Stores the search text, turning null into empty, then sorts and filters again.
        FriendFilterStr = string.IsNullOrEmpty(input_searchBar.value) ? string.Empty : input_searchBar.value;
        UpdateList();
    }

    private void UpdateList() {
        // Sorting runs before filtering, and neither changes which friends the rows hold.
        // Afterwards the scroll view resets and the grid lays the rows out again.
        UpdateSort();
        UpdateFilter();
        this.scrollview.ResetPosition();
        this.grid.Reposition();
    }

    private void UpdateSort() {
        // Reorders the pool online-first. List.Sort is not stable, so rows within the online group
        // or the offline group may change places.
        this.friendItemViews.Sort(ONLINE_SORT);
        foreach (FriendItemView view in this.friendItemViews) {
            if (view.IsActive) {
                // Each active row is renamed to its friend's name, so the GameObject name follows
                // the friend the row now shows.
                view.name = String.Format("{0}", view.FriendInfo.Name);
            }
        }
    }

    private void UpdateFilter() {
        foreach (FriendItemView view in this.friendItemViews) {
            // Only rows that hold a friend are touched; inactive rows stay hidden whatever the
            // filter is.
            if (view.IsActive) {
                view.gameObject.SetActive(MeetsFilter(view.FriendInfo));
            }
        }
    }

    private void InviteFriendsToTable() {
        List<long> playerIds = new List<long>();
        foreach (FriendItemView view in this.friendItemViews) {
            // Collects rows that hold a friend and have a checked box. A checked row hidden by the
            // search filter is still included, and if none are checked an empty array is still
            // sent.
            if (view.IsActive && view.Toggle_checkbox.value) {
                playerIds.Add(view.FriendInfo.UniqueId);
            }
        }
        // Selections are cleared before the invitation is sent, and then the popup closes.
        UnselectAll();
        this.eventDispatcher.InviteFriendsToTable(playerIds.ToArray());
        this.Hide();
    }

    private bool MeetsFilter(IFriendInfo friendInfo) {
        // Case-insensitive substring match: the filter "pl" keeps "Player7" because "player7"
        // contains "pl", and an empty filter keeps everyone.
        return FriendFilterStr == string.Empty || friendInfo.Name.ToLower().Contains(FriendFilterStr.ToLower());
    }

    /// <summary>
    /// Refreshes only active rows with the given id. The list is not re-sorted, so a friend who
    /// comes online keeps its place until the next UpdateList.
    /// </summary>
    public void UpdateFriendsOnlineStatus(long uniqueId) {
        foreach (FriendItemView view in this.friendItemViews) {
            if (view.IsActive && view.FriendInfo.UniqueId == uniqueId) {
                view.UpdateOnlineStatus();
            }
        }
    }

    /// <summary>
    /// Ranks online FriendData rows before all others. Rows without a FriendData, including
    /// Facebook-only and empty rows, count as offline, and equal pairs return 0.
    /// </summary>
    private class OnlineSort : IComparer<FriendItemView> {
        public int Compare(FriendItemView x, FriendItemView y) {
            int rvalue = 0;
            var f1 = x.FriendInfo as FriendData;
            var f2 = y.FriendInfo as FriendData;
            bool online1 = f1 != null && f1.online;
            bool online2 = f2 != null && f2.online;
            if (online1 && !online2) {
                rvalue = -1;
            } else if (!online1 && online2) {
                rvalue = 1;
            }
            return rvalue;
        }
    }
}
}
