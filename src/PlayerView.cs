/*
 * Drives one seat's on-screen widgets from a PlayerModel. Awake finds the seat's child objects and
 * its numbered HUD, and Start wires the avatar clicks to the profile popup. Assigning playerModel
 * and calling UpdatePlayerView either activates the seat and refreshes its avatar, gift, badge,
 * crown, status and timer, or hides everything. Game events (turn begin and end, pack, win, lose,
 * sideshow, round begin and end) arrive as Do* calls that toggle the face-down deal cards, the
 * revealed hand and the winner animation. Timed reveals run as coroutines on GameView.Instance,
 * and the win reveal uses a HOTween callback.
 */
using System;
using System.Collections;
using static DealCards;
using Holoville.HOTween;
using UnityEngine;

public class PlayerView : MonoBehaviour, PlayerViewBase
{
    PlayerModel _playerModel;
    public DealCardsContainer dealCards;
    private ChipStack chipStack;
    private SidePotChipStack sidePotChipStack;
    private UIHudHandler hudHandler;
    private CardView displayCards;
    private GameModel gameModel;
    private DataManager dataManager;
    private ButtonEventHandler avatarCollider;
    private ButtonEventHandler fbAvatarCollider;
    private UITexture avatar;
    private UITexture fbAvatar;
    private UISprite turnGlow;
    private UISprite chair;
    private GameObject vipBadge;
    private UISprite sprite_crown;
    private bool _wonRoundAfterSideshow = false;
    public bool isSide;
    private GameView gameView;
    private GameObject winnerAnimationGroup;
    private GameObject mainView;

    private UITexture sprite_gift;
    private UISprite sprite_plusSymbol;

    /// <summary>
    /// The HUD receives the new model before the field changes, and it does so even when the value
    /// is null. For a non-null model, the default profile image and mask go on right away, and the
    /// fetched photo replaces them later when the callback fires.
    /// </summary>
    public PlayerModel playerModel {
		get {
			return _playerModel;
		}
		set {
            hudHandler.SetPlayerModel(false, value);
			_playerModel = value;

			if (_playerModel != null) {
                fbAvatar.mainTexture = FacebookHelper.instance.DefaultProfileImage;
                fbAvatar.material.SetTexture("_MainTex", FacebookHelper.instance.DefaultProfileImage);
                fbAvatar.material.SetTexture("_AlphaTex", FacebookHelper.instance.photoMask);

                FacebookHelper.instance.GetFacebookProfileImage (_playerModel.FacebookId, delegate(Texture2D tex) {
                    fbAvatar.mainTexture = tex;
                    fbAvatar.material.SetTexture("_MainTex", tex);
                    fbAvatar.material.SetTexture("_AlphaTex", FacebookHelper.instance.photoMask);
                });
			}
		}
	}

	public DealCardsContainer GetDealCards()
	{
		return this.dealCards;
	}

	void Awake ()
	{
		// Builds the deal-card container from the centre card plus four hand slots, named Card0 to
		// Card3.
		this.dealCards = new DealCardsContainer (this.transform.FindChild ("Group/DealCards/CardCentre").gameObject);
		for (int i = 0; i < 4; i++) 
		{
			this.dealCards.SetPlayerCard (i, this.transform.FindChild ("Group/DealCards/CardHand/Card" + i).gameObject);
		}
		// The seat number is the last character of the GameObject's name: "Player3" gives 3, which
		// binds this view to "HUD3". Only one trailing digit is read, and a non-digit makes
		// Convert.ToInt32 throw a FormatException.
		int playerNum = Convert.ToInt32("" + this.gameObject.name[this.gameObject.name.Length-1]);
		this.hudHandler = GameObject.Find ("HUD" + playerNum).GetComponent<UIHudHandler> ();
		this.mainView = this.transform.FindChild ("Group").gameObject;
		this.chipStack = this.transform.FindChild ("Group/ChipStack").GetComponent<ChipStack> ();
		this.sidePotChipStack = this.transform.FindChild ("Group/Group_SidepotChipStack").GetComponent<SidePotChipStack> ();
		this.displayCards = this.transform.FindChild ("Group/Cards").GetComponent<CardView> ();
		this.sprite_gift = this.transform.FindChild ("Group/Sprite_Gift").GetComponent<UITexture> ();
        this.sprite_plusSymbol = this.transform.FindChild("Group/Sprite_PlusSymbol").GetComponent<UISprite>();
		this.gameModel = GameObject.Find ("GameModel").GetComponent<GameModel> ();
		this.avatar = this.transform.FindChild ("Group/avatar").GetComponent<UITexture> ();
		this.fbAvatar = this.transform.FindChild ("Group/Sprite_FbAvatar").GetComponent<UITexture> ();
        // Each seat gets its own Material instance, so the per-player SetTexture calls don't
        // change other seats that would otherwise share one material.
        this.fbAvatar.material = new Material(Shader.Find("Unlit/Transparent Colored with mask"));
		this.sprite_crown = this.transform.FindChild ("Group/Sprite_Crown").GetComponent<UISprite> ();
		this.vipBadge = this.transform.FindChild ("Group/VipBadge").gameObject;
		this.avatarCollider = this.avatar.GetComponent<ButtonEventHandler> ();
        this.fbAvatarCollider = this.fbAvatar.GetComponent<ButtonEventHandler>();
		this.chair = this.transform.FindChild ("Group/Chair").GetComponent<UISprite> ();
		this.turnGlow = this.transform.FindChild ("Group/Glow").GetComponent<UISprite> ();
        this.dataManager = FindObjectOfType<DataManager>();
		this.winnerAnimationGroup = this.transform.FindChild ("Group/WinnerAnimation").gameObject;
        this.gameView = GameObject.Find("GameView").GetComponent<GameView>();
	}

	void Start ()
	{
		// Both avatar images open the same profile popup, keyed by the player's uniqueId. An empty
		// seat ignores the click.
		this.avatarCollider.Clicked += () => {
            if (this.playerModel != null)
            {
                this.gameView.ShowProfilePopup(this.playerModel.PlayerInfo.uniqueId);
            }
		};

        this.fbAvatarCollider.Clicked += () =>
        {
            if (this.playerModel != null)
            {
                this.gameView.ShowProfilePopup(this.playerModel.PlayerInfo.uniqueId);
            }
        };
		// Starts with the revealed hand hidden. This runs through the coroutine, and with zero
		// delay it takes effect before returning.
		this.ShowDisplayCards (false, false, 0);
	}

    public void UpdateAvatarView()
    {
        // A missing preference or a stored 0 selects the drawn avatar and its chair. Any other
        // value selects the profile photo and hides the chair.
        bool isAvatarView = PlayerPrefs.GetInt(GameScreenView.AVATAR_VIEW_KEY, 0) == 0;
        avatar.gameObject.SetActive(isAvatarView);
        fbAvatar.gameObject.SetActive(!isAvatarView);
        chair.gameObject.SetActive(isAvatarView);
    }

	public void ShowWinnersCrown (bool state)
	{
		this.sprite_crown.gameObject.SetActive (state);
	}

    public void OnSaidPublicChatMessage(string message)
    {
        ShowChatMessage(string.Format("{0}", message));
    }

	public void ShowChatMessage (string msg, bool isPublic = true)
	{
        this.hudHandler.ShowChat(msg, isPublic);
	}

    public void ShowChat(string msg)
    {
        hudHandler.ShowChat(msg, true);
    }

	public void HideChatMessage ()
	{
        hudHandler.HideChat();
	}

    public void UpdateFbAvatarImage()
    {
        if (this.playerModel != null)
        {
            FacebookHelper.instance.GetFacebookProfileImage(this.playerModel.FacebookId, delegate(Texture2D tex)
            {
                fbAvatar.mainTexture = tex;
                fbAvatar.material.SetTexture("_MainTex", tex);
                fbAvatar.material.SetTexture("_AlphaTex", FacebookHelper.instance.photoMask);
            });
        }
    }

	public void UpdateAvatarImage ()
	{
		if (this.playerModel != null) {
			// The inverse of isSide is passed to the avatar lookup, and the texture is applied
			// whenever the callback delivers it.
			this.dataManager.AvatarManager.GetAvatarImageById (this.playerModel.PlayerInfo.avatarId, !isSide, delegate(Texture texture) {
				this.avatar.mainTexture = texture;
			});
		}
	}

	public void UpdateAvatar ()
	{
		if (this.playerModel != null) {
            UpdateAvatarImage();
            UpdateFbAvatarImage();

			// Inactive players are dimmed to 25% grey. The photo is tinted through its UIButton's
			// defaultColor, while the avatar and chair are tinted directly.
			if(this.playerModel.Active){
                this.avatar.color = Color.white;
                this.fbAvatar.GetComponent<UIButton>().defaultColor = Color.white;
				this.chair.color = Color.white;
			}else{
				this.avatar.color = new Color(0.25f,0.25f,0.25f,1);
                this.fbAvatar.GetComponent<UIButton>().defaultColor = new Color(0.25f, 0.25f, 0.25f, 1);
				this.chair.color = new Color(0.25f,0.25f,0.25f,1);
			}
			
		}
	}

	public void DisablePlayerTimer ()
	{
        hudHandler.StopTimer();
	}

	/// <summary>
	/// Reads playerModel without a null check, so it is only safe on the Activate path, which
	/// UpdatePlayerView takes for a non-null model.
	/// </summary>
	void UpdateVipBadgeVisibility ()
	{
        this.vipBadge.SetActive(this.playerModel.HasVipBadge);
	}

	void ShowVipBadge (bool state)
	{
        this.vipBadge.SetActive(state);
	}

    /// <summary>
    /// Turns off the whole seat: the group, chair, HUD and every overlay, including the revealed
    /// and face-down cards.
    /// </summary>
    public void Deactivate()
    {
        this.mainView.SetActive(false);
        this.chair.gameObject.SetActive(false);
        this.hudHandler.Disable();
        this.ShowGift(false);
        this.ShowWinnersCrown(false);
        this.ShowVipBadge(false);
        this.ShowPlusSymbol(false);
        this.ShowDisplayCards(false, false, 0);
        this.ShowDealCards(false);
        this.ShowTurnGlow(false);
        this.ShowWinnerAnimation(false);
    }

	public void UpdateStatus ()
	{
		if (this.playerModel != null) {
            this.hudHandler.SetPlayerStatus(this.playerModel.status);
            this.hudHandler.ShowStatus(true);
		}
	}

    public void ShowPlusSymbol(bool state)
    {
        this.sprite_plusSymbol.gameObject.SetActive(state);
    }

    public void UpdatePlusSymbol()
    {
        this.ShowPlusSymbol(false);
    }

	/// <summary>
	/// Both branches hide the revealed hand and the winner animation. Only an inactive player also
	/// loses the face-down deal cards.
	/// </summary>
	void UpdateGameRoundInfo ()
	{
		if (this.playerModel.Active) {
			this.ShowDisplayCards (false, false,0);
            this.ShowWinnerAnimation(false);
		}else{
			this.ShowDisplayCards (false, false, 0);
			this.ShowDealCards (false);
			this.ShowWinnerAnimation (false);
		}
	}

	void UpdateTimer ()
	{
        // Only the seat on turn keeps its countdown and glow. Every other seat has them cleared.
        if (gameModel.Table.CurrentSeat != playerModel.SeatId)
        {
            hudHandler.StopTimer();
            ShowTurnGlow(false);
        }
	}

	public void DoJoinedTable ()
	{
		this.UpdateChips ();
	}

	/// <summary>
	/// The group and HUD are enabled first so that the updates that follow act on visible objects.
	/// UpdateTimer runs after UpdateStatus and clears the glow when it isn't this seat's turn.
	/// </summary>
	public void Activate ()
	{
        this.mainView.SetActive(true);
        this.chair.gameObject.SetActive(true);
        this.hudHandler.Enable();
        this.UpdateGameRoundInfo();
        this.UpdateAvatar();
        this.UpdateGiftImage();
        this.UpdateVipBadgeVisibility();
        this.UpdateCrownVisibility();
        this.UpdatePlusSymbol();
        this.UpdateStatus();
        this.UpdateTimer();
        this.UpdateAvatarView();
	}

	void UpdateCrownVisibility ()
	{
        this.sprite_crown.gameObject.SetActive (playerModel.HasCrown);
	}

	public void UpdateGiftImage ()
	{
		// An image is requested only for a positive giftId. Visibility is still re-evaluated
		// either way, so a missing or expired gift gets hidden.
		if (this.playerModel != null && this.playerModel.Gift != null && this.playerModel.Gift.giftId > 0) {
			this.dataManager.GiftsManager.GetGiftImageById (this.playerModel.Gift.giftId, delegate(Texture texture) {
                this.sprite_gift.mainTexture = texture;
			});
        }
            UpdateGiftVisibility();
	}

	private void UpdateGiftVisibility ()
	{
		// A gift shows only while GiftEndTime is still ahead of Time.realtimeSinceStartup, which
		// is the clock its end time is compared against.
		if (this.playerModel != null && this.playerModel.Gift != null && this.playerModel.Gift.giftId > 0 && this.playerModel.GiftEndTime > Time.realtimeSinceStartup) {
			this.ShowGift (true); 
		}else{
			this.ShowGift (false);
		}
	}

	void ShowGift (bool state)
	{
        this.sprite_gift.gameObject.SetActive (state);
	}

    void ShowWinnerAnimation(bool state)
    {
        this.winnerAnimationGroup.SetActive(state);
    }

    void ShowTurnGlow(bool state)
    {
        this.turnGlow.gameObject.SetActive(state);
    }

	public void DoTurnBegin (float elapsedTime)
	{
		// The HUD countdown starts at the given elapsed time and runs against the table's
		// configured actionTime.
		this.hudHandler.StartTimer (elapsedTime, this.gameModel.Table.GameConfig.actionTime);
		this.ShowTurnGlow (true);
		this.ShowDealCards (true);
	}

	public void DoPacked ()
	{
		this.ShowDealCards (false);
		this.ShowDisplayCards (false,false,0.0f);
		this.UpdateAvatar ();
	}

	public void DoTurnPlayed (long bet)
	{
        // LastBet is recorded only when the table is not limited.
        if (!this.gameModel.Table.GameConfig.isLimited)
        {
            this.playerModel.LastBet = bet;
        }
        this.hudHandler.StopTimer();
		this.ShowTurnGlow (false);
	}

	public ChipStack GetPlayerChipStack ()
	{
		return this.chipStack;
	}

    public SidePotChipStack GetSidePotChipStack ()
    {
        return this.sidePotChipStack;
    }

	public void UpdatePlayerHand ()
	{
		this.displayCards.UpdateView (this.playerModel.Hand);
	}

	public void DoSideShowLoseSequence ()
	{
		this.displayCards.UpdateView (this.playerModel.Hand);
		// Two coroutines are started here. The zero-delay one shows the hand at once, because it
		// never yields. The second one hides the hand 3 seconds later.
		this.ShowDisplayCards (true,false,0);
		this.ShowDisplayCards (false,false,3f);
		
		this.ShowDealCards (false);
		
		this.UpdateAvatar ();
	}

	public void DoLoseSequence ()
	{
        this.hudHandler.StopTimer();
        this.ShowTurnGlow(false);
		this.displayCards.UpdateView (this.playerModel.Hand);
		this.ShowDealCards (false);
		this.ShowDisplayCards (true,false,0);
		this.ShowDisplayCards (false,false,3f);
	}

	public void ShowDealCardsCenter(bool state)
	{
		this.dealCards.ShowCenter(state);
	}

	void ShowDealCards (bool state, float delay = 0)
	{
        this.dealCards.Show(state);
	}

    IEnumerator ShowDealCardsCo(bool state, float delay = 0)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);
        this.dealCards.Show(state);
    }

	void ShowDisplayCards (bool state, bool shouldGlow = false, float delay = 0)
	{
        // The coroutine is hosted on the GameView, so its lifetime follows that component rather
        // than this view.
        GameView.Instance.StartCoroutine(ShowDisplayCardsCo(state, shouldGlow, delay));
	}

    IEnumerator ShowDisplayCardsCo(bool state, bool shouldGlow, float delay)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        if (state)
        {
            // When shown, the glow setting controls both the Undulator component and the
            // CardView's own Show argument.
            this.displayCards.GetComponent<Undulator>().enabled = shouldGlow;
            this.displayCards.Show(shouldGlow);
        }
        else
        {
            this.displayCards.Hide();
        }
    }

	public void ResetPlayer ()
	{
		if (this.playerModel != null) {
			this._wonRoundAfterSideshow = false;
            ShowWinnerAnimation(false);
            ShowDealCards(false);
            ShowTurnGlow(false);
            ShowDisplayCards(false, false, 0);
			this.UpdateStatus ();
		}
	}

	public void DoWinSequence (bool sideShow = false)
	{
		// The flag is set before the visibility check, so it is set whether or not the hand is
		// revealed.
		this._wonRoundAfterSideshow = true;
		this.displayCards.UpdateView (this.playerModel.Hand);
        ShowWinnerAnimation(true);
		this.ShowDealCards (false);
		if(this.playerModel.Hand.IsVisible){
			this.ShowDisplayCards (true,true,0);
			// The tween moves the transform to the position it already has, so it works as a
			// timer. After a 2-second delay plus a 2-second run, about 4 seconds in total,
			// OnComplete hides the hand and the winner animation. When the hand isn't visible, no
			// tween starts, and the animation stays on until ResetPlayer or Deactivate hides it.
			TweenParms param = new TweenParms ().Prop ("position", this.transform.position).Ease (EaseType.EaseInOutQuint).Delay (2)
                .OnComplete(delegate() {
                    this.ShowDisplayCards(false, false, 0f);
                    this.ShowWinnerAnimation(false);
                });
			HOTween.To (this.transform, 2, param);
		}
	}

	public void DoSideShowWinSequence ()
	{
		this.displayCards.UpdateView (this.playerModel.Hand);
		if (this.playerModel.Hand.IsVisible) {
			this.ShowTurnGlow (false);
			this.ShowDealCards (false);
			// The hand glows for 3 seconds and is then hidden by the delayed coroutine.
			this.ShowDisplayCards (true,true,0);
			this.ShowDisplayCards (false,false, 3f);
			this.ShowDealCards (true, 3f);
		}
	}

	public void DoSawCards ()
	{
		this.UpdateStatus ();
	}

	public void UpdateChips ()
	{
		// The HUD chip figure is refreshed only on a limited table. The balance comes from
		// playerModel.Chips, so sit-and-go seats show SngChips.
		if (this.gameModel.Table != null && this.gameModel.Table.GameConfig.isLimited) {
			this.hudHandler.UpdateDisplayInfo (false, this.playerModel.Chips);
		}
	}

	public void DoRoundBegin (int minBet, bool rejoiningGame)
	{
		// Only active players get fresh face-down cards. The centre pile is hidden, and the avatar
		// tint and status are refreshed.
		if (this.playerModel.Active) {
			this.ShowDisplayCards (false,false,0);
            this.ShowDealCards(true);
            this.ShowDealCardsCenter(false);

            this.UpdateAvatar();
            this.UpdateStatus();
		}
	}

	public void DoRoundEnd ()
	{
		this.hudHandler.StopTimer ();
		ShowDealCards (false);
	}

	public void UpdatePlayerView ()
	{
		// The single entry point that picks between the full refresh and hiding the seat, based on
		// whether a model is bound.
		if (this.playerModel == null) { 
			this.Deactivate ();
		} else {
			this.Activate ();
		}
	}
}
