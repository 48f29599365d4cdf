/*
 * Drives one row of the friend list, and the same row is reused for different friends.
 * SetFriendInfo fills it from either a FriendData or a FacebookFriendInfo and chooses which button
 * groups show. Its buttons pass join, invite, info and remove actions to the EventDispatcher and
 * GameView. Awake finds those two objects and wires the buttons once, so each handler reads
 * FriendInfo when it is clicked, not when it was wired. The owning list learns of checkbox changes
 * through OnSelected and of confirmed removals through OnRemovedFriend. Profile pictures load
 * asynchronously through FacebookImageContainer, which drops results that arrive after the row has
 * been given another friend.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TeenPatti.Network.Packets;
namespace TeenPatti.Friends{
public class FriendItemView : MonoBehaviour {
    private const string SPRITE_ONLINE_NAME = "OnlineDotBg";
    private const string SPRITE_OFFLINE_NAME = "OfflineDotBg";

    private EventDispatcher eventDispatcher;
    private GameView gameView;

    public Action<bool> OnSelected;
    public Action<long> OnRemovedFriend;
    public UITexture Sprite_profileImage;
    public UILabel Label_profileName;
    public UISprite Sprite_onlineStatus;
    public UISprite Sprite_loading;
    public ButtonEventHandler Button_join;
    public ButtonEventHandler Button_invite;
    public ButtonEventHandler Button_info;
    public ButtonEventHandler Button_remove;
    public UIToggle Toggle_checkbox;
    public GameObject Group_Invite;
    public GameObject Group_Join;
    public GameObject Group_Select;
    public GameObject Group_InvitationSent;
    public GameObject Group_ActionButtons;
    public static List<long> InvitedFacebookIds = new List<long>();
    /// <summary>
    /// Set by the owning list to mark that the row holds a friend. This is separate from whether
    /// its GameObject is shown, which the search filter toggles.
    /// </summary>
    public bool IsActive;
    /// <summary>
    /// Pending picture requests for this row; SetFriendInfo flags the earlier entries with
    /// shouldRemove whenever the row gets a new friend.
    /// </summary>
    private List<FacebookImageContainer> imageContainers = new List<FacebookImageContainer>();

    public bool IsSelected { get; private set; }
    public IFriendInfo FriendInfo { get; private set; }

    private void Awake() {
        this.eventDispatcher = GameObject.FindObjectOfType<EventDispatcher>();
        this.gameView = GameObject.FindObjectOfType<GameView>();
        this.RegisterCallbacks();
    }

    private void RegisterCallbacks() {
        // Reports the checkbox's new value, so listeners receive true when it is checked and false
        // when it is unchecked.
        this.Toggle_checkbox.onChange.Add(new EventDelegate(() => {
            if (this.OnSelected != null) {
                this.OnSelected(this.Toggle_checkbox.value);
            }
        }));
        this.Button_invite.Clicked += () => {
            this.eventDispatcher.InviteFbFriendToGame(this.FriendInfo.UniqueId);
            // The flag is stored in PlayerPrefs under a key that holds the friend's id, so
            // SetFriendInfo keeps showing the sent state for that friend when the list is opened
            // again, in later sessions too.
            PlayerPrefs.SetInt("HasInvitedFbFriendWithThisId:" + this.FriendInfo.UniqueId, 1);
            // Swaps the invite group for the invitation-sent group right away.
            CanInvite(false);
        };
        this.Button_remove.Clicked += () => {
            // The popup callback runs later, so the friend is captured at click time in case the
            // row is reused before the answer.
            GameView gameView = this.gameView;
            IFriendInfo confirmedFriend = FriendInfo;
            gameView.ShowYesNoPopup("Are you sure?",
                    String.Format("Are you sure you want to remove {0} from your friends?", FriendInfo.Name),
                    (bool result) => {
                        // Only a yes answer sends the removal and notifies the list, and both use
                        // the friend captured at click time.
                        if (result) {
                            eventDispatcher.RemoveFriend(confirmedFriend.UniqueId);
                            if (OnRemovedFriend != null) {
                                OnRemovedFriend(confirmedFriend.UniqueId);
                            }
                        }
                    });
        };
        this.Button_join.Clicked += () => {
            this.eventDispatcher.JoinOthersGame(this.FriendInfo.UniqueId);
        };
        this.Button_info.Clicked += () => {
            this.gameView.ShowProfilePopup(this.FriendInfo.UniqueId);
        };
    }

    /// <summary>
    /// Shows exactly one of the invite group and the invitation-sent group; true shows the invite
    /// group.
    /// </summary>
    private void CanInvite(bool state) {
        Group_Invite.SetActive(state);
        Group_InvitationSent.SetActive(!state);
    }

    /// <summary>
    /// Rebinds the row to a friend. When isNonUser is true, friendData must be a
    /// FacebookFriendInfo; otherwise it must be a FriendData. facebookId is used only to fetch the
    /// picture and can differ from the friend's UniqueId.
    /// </summary>
    public void SetFriendInfo(IFriendInfo friendData, long facebookId, bool isNonUser, bool isInGameScreen) {
        FriendInfo = friendData;
        Label_profileName.text = friendData.Name;
        // The old picture is hidden behind the loading sprite until the new one arrives, so a
        // reused row never shows the previous friend's image.
        Sprite_profileImage.gameObject.SetActive(false);
        Sprite_loading.gameObject.SetActive(true);
        // Flagging every older request makes its container ignore a slow response for the previous
        // friend, so that response cannot overwrite this one.
        foreach (FacebookImageContainer container in imageContainers) {
            container.shouldRemove = true;
        }
        FacebookImageContainer imageContainer = new FacebookImageContainer();
        imageContainer.GetImage(facebookId, (Texture tex) => {
            Sprite_profileImage.mainTexture = tex;
            Sprite_profileImage.gameObject.SetActive(true);
            Sprite_loading.gameObject.SetActive(false);
            // Once a picture is applied the list is emptied; the older entries were already
            // flagged, so only that flag still matters for them.
            imageContainers.Clear();
        });
        imageContainers.Add(imageContainer);

        bool isBeingInGame = false;
        if (isNonUser) {
            Teenpatti.Friends.FacebookFriendInfo fb = friendData as Teenpatti.Friends.FacebookFriendInfo;
            Group_Join.SetActive(false);
            Group_Select.SetActive(false);
            Group_ActionButtons.SetActive(false);
            // Non-users get no join, select or action buttons. Only the invite group or the
            // invitation-sent group shows, chosen by the PlayerPrefs flag that the invite button
            // writes.
            CanInvite(!PlayerPrefs.HasKey("HasInvitedFbFriendWithThisId:" + fb.UniqueId));
        } else {
            FriendData friend = friendData as FriendData;
            isBeingInGame = friend.Online;
            // The null check lets a row that has no status sprite skip the online dot.
            if (Sprite_onlineStatus != null) {
                Sprite_onlineStatus.spriteName = isBeingInGame ? SPRITE_ONLINE_NAME : SPRITE_OFFLINE_NAME;
            }
            Group_Invite.SetActive(false);
            Group_InvitationSent.SetActive(false);
            Group_ActionButtons.SetActive(true);
            // Join shows only outside the game screen and only for an online friend; inside the
            // game screen the select checkbox shows instead. For example, an online friend in the
            // lobby shows Join and no checkbox, while the same friend at a table shows the
            // checkbox and no Join.
            Group_Join.SetActive(!isInGameScreen && isBeingInGame);
            Group_Select.SetActive(isInGameScreen);
        }
    }

    /// <summary>
    /// Refreshes the dot and the join button after an online change. FriendInfo must be a
    /// FriendData, the game-screen state is read at call time, and this toggles the join button
    /// itself rather than Group_Join.
    /// </summary>
    public void UpdateOnlineStatus() {
        FriendData friend = FriendInfo as FriendData;
        Sprite_onlineStatus.spriteName = friend.Online ? SPRITE_ONLINE_NAME : SPRITE_OFFLINE_NAME;
        Button_join.gameObject.SetActive(!GameScreenView.IsInGameScreen && friend.Online);
    }

    /// <summary>
    /// Wraps one picture request and records, through shouldRemove, whether the row has since been
    /// given another friend.
    /// </summary>
    private class FacebookImageContainer {
        public FacebookImageContainer() {
            this.timeRequested = Time.realtimeSinceStartup;
        }

        public float timeRequested;
        public bool shouldRemove;

        public void GetImage(long facebookId, System.Action<Texture> callback) {
            FacebookHelper.instance.GetFacebookProfileImage(facebookId, (Texture2D image) => {
                // The callback runs only if the row has not been rebound since this request was
                // made.
                if (!shouldRemove) {
                    callback(image);
                }
            });
        }
    }
}
}
