/*
 * Drives the local player's seat view at a Teen Patti table. Awake looks up the seat's child
 * objects and the shared scene controls, and Start wires button clicks to EventDispatcher calls
 * such as Move, Pack, SeeCards and the show or sideshow requests. After each action the buttons
 * hide and a loading circle shows until the game layer calls back through the Do* methods:
 * DoRoundBegin, DoTurnBegin, DoSawCards, DoTurnPlayed, the win, lose and sideshow sequences, and
 * DoRoundEnd. Those callbacks read PlayerModel and GameModel to decide which controls to show.
 * Per-round counters are gathered along the way and sent as one analytics summary when the round
 * ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using TeenPatti.Network.Packets;
using static DealCards;

public class ThisPlayerView : MonoBehaviour, PlayerViewBase {
	PlayerModel _playerModel;
	
	public DealCardsContainer dealCards;
	ChipStack chipStack;
	SidePotChipStack sidePotChipStack;
	ButtonEventHandler betButton;
	ButtonEventHandler allInButton;
	ButtonEventHandler showButton;
	ButtonEventHandler packButton;
	ButtonEventHandler seeButton;
	ButtonEventHandler avatarCollider;
	ButtonEventHandler fbAvatarCollider;
	ButtonEventHandler requestsButton;
	ButtonEventHandler menuPopupButton;
	ButtonEventHandler chatButton;
	
	UILabel betButtonLabel;
	
	UIHudHandler hudHandler;
	UILabel requestsLabel;
	
	GameModel gameModel;
	GameView gameView;
	
	bool _isShowingGameMenuPopup = false;
	
	GameObject vipBadge;
	
	GameObject group_actionButtons;
	TeenPattiSlider slider;
	NoLimitSlider noLimitSlider;
	
	CardView cards;
	
	EventDispatcher eventDispatcher;

	GameObject winnerAnimationGroup;
	GameObject turnLoading;
	UITexture avatar;
	UITexture fbAvatar;
	
	DataManager dataManager;
	
	bool isSide = false;
	bool winRoundAfterSideshow = false;
	
	UITexture sprite_gift;
	
	UISprite sprite_crown;

	UIPanel _firstGameOverlayPanel;
	bool _hasShownFirstGameOverlay = false;

	/// <summary>
	/// Passes the value to the HUD before storing it, so the HUD sees a null model too. For a
	/// non-null model it starts an asynchronous Facebook picture fetch; the callback sets both the
	/// texture and the photo mask on fbAvatar's own material.
	/// </summary>
	public PlayerModel playerModel {
		get { return _playerModel; }
		set { 
			hudHandler.SetPlayerModel(true, value);
			_playerModel = value;
			if (_playerModel != null) {
				FacebookHelper.instance.GetFacebookProfileImage(_playerModel.FacebookId, 
					delegate (Texture2D tex) {
						fbAvatar.mainTexture = tex;
						fbAvatar.material.SetTexture("_MainTex", tex);
						fbAvatar.material.SetTexture("_AlphaTex", FacebookHelper.instance.photoMask);	
					});
			}
		}
	}
	
	public DealCards.DealCardsContainer GetDealCards() {
		return dealCards;
	}
	
	public void SentChatMessage() {
		chatMessagesSent++;
	}
	
	public bool IsShowingGameMenuPopup {
		get { return _isShowingGameMenuPopup; }
	}
	
	public void ReportedAbuse() {
		reportedAbuseCount++;
	}
	
	bool sawCardsByChoice = false;
	
	ShowOptions showOptionsBeforeSee;
	
	int turnsPlayedThisRound = 0;
	
	bool shouldShowBottomTablePopup = false;
	bool hasShownBottomTablePopup = false;

	bool isShownFirstGameOverlay = false;
	
	// Use this for initialization
	void Awake () {
		
		// The deal container is built on the centre card, then given four hand slots named Card0
		// to Card3 under CardHand.
		dealCards = new DealCardsContainer(transform.FindChild("Group/DealCards/CardCentre").gameObject);
		for (int i = 0; i < 4; i++) {
			dealCards.SetPlayerCard(i, transform.FindChild("Group/DealCards/CardHand/Card" + i).gameObject);
		}

		
		// The overlay is found by a global name and hidden at once; ShowFirstGameOverlayCo later
		// activates it, fades it and destroys it.
		_firstGameOverlayPanel = GameObject.Find("FirstGameOverlayGroup").GetComponent<UIPanel>();
		_firstGameOverlayPanel.gameObject.SetActive(false);

		chipStack = transform.FindChild("Group/ChipStack").GetComponent<ChipStack>();
		sidePotChipStack = transform.FindChild("Group/Group_SidepotChipStack").GetComponent<SidePotChipStack>();

		betButton = GameObject.Find("BetButton").GetComponent<ButtonEventHandler>();
		betButtonLabel = betButton.GetComponentInChildren<UILabel>();
		allInButton = GameObject.Find("AllInButton").GetComponent<ButtonEventHandler>();
		showButton = GameObject.Find("ShowButton").GetComponent<ButtonEventHandler>();
		seeButton = GameObject.Find("SeeButton").GetComponent<ButtonEventHandler>();
		packButton = GameObject.Find("PackButton").GetComponent<ButtonEventHandler>();
		hudHandler = GameObject.Find("ThisPlayerHud").GetComponent<UIHudHandler>();
		group_actionButtons = GameObject.Find("ButtonsPopupView").gameObject;

		slider = GameObject.Find("BetAmountSlider").GetComponent<TeenPattiSlider>();
		noLimitSlider = GameObject.Find("NoLimitBetAmountSlider").GetComponent<NoLimitSlider>();
		// The no-limit slider pushes every bet change into the bet button's label through
		// OnNoLimitBetChanged.
		noLimitSlider.OnBetChanged += OnNoLimitBetChanged;

		cards = transform.FindChild("Group/Cards").GetComponent<CardView>();

		vipBadge = transform.FindChild("Group/VipBadge").gameObject;

		sprite_gift = transform.FindChild("Group/Sprite_Gift").GetComponent<UITexture>();

		gameModel = GameObject.Find("GameModel").GetComponent<GameModel>();
		eventDispatcher = GameObject.Find("EventDispatcher").GetComponent<EventDispatcher>();

		turnLoading = transform.FindChild("Group/TurnLoading").gameObject;
		
		requestsButton = GameObject.Find("GameScreenRequestsButton").GetComponent<ButtonEventHandler>();
		requestsLabel = requestsButton.transform.FindChild("GameScreenRequestsLabel").GetComponent<UILabel>();
		gameView = GameObject.Find("GameView").GetComponent<GameView>();
		
		winnerAnimationGroup = transform.FindChild("Group/WinnerAnimation").gameObject;
		ShowWinnerAnimation(false);
		
		avatar = transform.FindChild("Group/avatar").GetComponent<UITexture>();
		fbAvatar = transform.FindChild("Group/Sprite_FbAvatar").GetComponent<UITexture>();
		// Each view gets its own material instance, so setting the masked Facebook texture on it
		// does not change other users of the shader.
		fbAvatar.material = new Material(Shader.Find("Unlit/Transparent Colored with mask"));
		sprite_crown = transform.FindChild("Group/Sprite_Crown").GetComponent<UISprite>();
		
		avatarCollider = avatar.GetComponent<ButtonEventHandler>();
		fbAvatarCollider = fbAvatar.GetComponent<ButtonEventHandler>();
		
		dataManager = FindObjectOfType<DataManager>();
		
		menuPopupButton = GameObject.Find("GameMenuButton").GetComponent<ButtonEventHandler>();
	}
	
	public void UpdateAvatarView() {
		// A stored value of 0, which is also the default, selects the built-in avatar; any other
		// value selects the Facebook picture instead.
		bool avatarsVisible = (PlayerPrefs.GetInt(GameScreenView.AVATAR_VIEW_KEY, 0) == 0);

		avatar.gameObject.SetActive(avatarsVisible);
		fbAvatar.gameObject.SetActive(!avatarsVisible);
		
		// Inactive players are dimmed to a 0.25 grey on both the avatar tint and the Facebook
		// button's default colour, the same values DoPacked uses.
		if (playerModel.Active) {
			avatar.color = Color.white;
			fbAvatar.GetComponent<UIButton>().defaultColor = Color.white;
		} else {
			avatar.color = new Color(0.25f, 0.25f, 0.25f, 1f);
			fbAvatar.GetComponent<UIButton>().defaultColor = new Color(0.25f, 0.25f, 0.25f, 1f);
		}
	}
	
	void ShowActionButtons() {
		group_actionButtons.SetActive(true);
	}
	
	void HideActionButtons() {
		group_actionButtons.SetActive(false);
	}
	
	/// <summary>
	/// On pause the action buttons and See button are hidden. On resume the loading circle shows
	/// until a later call such as UpdatePlayerView or DoTurnBegin turns it off.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if (paused) {
			HideActionButtons();
			ShowSeeButton(false);
		} else {
			ShowLoadingCircle(true);
		}
	}
		
	public void ShowWinnersCrown(bool state) {
		sprite_crown.gameObject.SetActive(state);
	}
	
	public void UpdateFbAvatarImage() {
		if (playerModel != null) {
			FacebookHelper.instance.GetFacebookProfileImage(playerModel.FacebookId, 
				delegate (Texture2D tex) {
					fbAvatar.mainTexture = tex;
					fbAvatar.material.SetTexture("_MainTex", tex);
					fbAvatar.material.SetTexture("_AlphaTex", FacebookHelper.instance.photoMask);
				});
		}
	}

	public void UpdateAvatarImage() {
		if (playerModel != null) {
			dataManager.AvatarManager.GetAvatarImageById(playerModel.PlayerInfo.avatarId, true, 
				delegate(Texture texture) {
					avatar.mainTexture = texture;
				});	
		}
	}

	/// <summary>
	/// The button is shown only when at least one notification exists; for example, 3 notifications
	/// give the label "Requests (3)".
	/// </summary>
	public void UpdateRequestsLabel() {
		if (NotificationsManager.Instance.AllNotifications.Count > 0) {
			requestsButton.gameObject.SetActive(true);
			requestsLabel.text = "Requests (" + NotificationsManager.Instance.AllNotifications.Count.ToString() + ")";
		} else {
			requestsButton.gameObject.SetActive(false);
		}
	}
	
	public void ShowSideshowActionButton() {
		HandleActionButtons(ShowOptions.SIDESHOW, ShouldDisplayAllInButton());
	}
	
	void ShowLoadingCircle(bool state) {
		turnLoading.SetActive(state);
	}
	
	public void OnReceivedPrivateChatMessage(string message, string fromUsername) {
		// Private messages are wrapped in an NGUI colour tag and go to the HUD as non-public;
		// public ones pass through unchanged.
		ShowChatMessage(string.Format("[5CE3F7]Private Message from {0}[-]\n{1}", fromUsername, message), false);
	}
	
	public void OnSaidPublicChatMessage(string message) {
		ShowChatMessage(string.Format("{0}", message), true);
	}
	
	public void OnSentPrivateChatMessage(string message, string sentToUsername) {
		ShowChatMessage(string.Format("[5CE3F7]Private Message to {0}[-]\n{1}", sentToUsername, message), false);
	}
	
	/// <summary>
	/// Clears the seat's visuals, timer and buttons, and zeroes the per-table win and round
	/// counters. GamesLostSinceTableJoined and ChipsWhenJoinedTable are left as they are.
	/// </summary>
	public void ResetPlayer() {
		winRoundAfterSideshow = false;
		ShowWinnerAnimation(false);
		ShowDealCards(false);
		ShowSeeButton(false);
		ShowCards(false, false, 0);
		ShowLoadingCircle(false);
		gameView.HideBottomTablePopup ();
		hudHandler.StopTimer();
		HideActionButtons();
		UpdateStatus();
		GamesWonSinceTableJoined = 0;
		RoundCountOnTable = 0;
	}
	
	void ShowSeeButton(bool enabled) {
		seeButton.gameObject.SetActive(enabled);
	}
	
	public long ChipsWhenJoinedTable = 0;
	public int GamesWonSinceTableJoined = 0;
	public int GamesLostSinceTableJoined = 0;
	public int RoundCountOnTable = 0;

	
	void Start() {
		ShowLoadingCircle(false);

		// Choosing to see sets sawCardsByChoice, which DoSawCards checks before it re-runs turn
		// setup for this player.
		seeButton.Clicked += delegate {
			sawCardsByChoice = true;
			ShowLoadingCircle(true);
			ShowSeeButton(false);
			HideActionButtons();
			eventDispatcher.SeeCards();
		};
		
		// In limited tables the bet is the minimum bet, or on raise twice the minimum capped at
		// the table max. For example, a minimum of 200 and a max of 300 raise to min(400, 300) =
		// 300. In no-limit tables the bet comes from the slider.
		betButton.Clicked += delegate {
			long bet = 0;
			if (gameModel.Table.GameConfig.isLimited) {
				bet = slider.stateRaise ? System.Math.Min(2 * playerModel.MinimumBet, gameModel.Table.GameConfig.maxBet) : playerModel.MinimumBet;
			} else {
				bet = noLimitSlider.CurrentBet;
			}

			// A bet above the player's chips or below the minimum is refused. A positive SNG
			// template id gets a dealer chat bubble, and any other game gets the buy-chips popup
			// for a pack covering the minimum bet.
			if (bet > playerModel.Chips || bet < playerModel.MinimumBet) {
				if (gameModel.CurrentSngTemplateId > 0) {
					gameView.ShowMessageInDealerChatBubble("Sorry, you don't have enough chips to bet that much.");
				} else {			
					gameView.ShowInsufficientFundsPopup("You don't have a sufficient amount to play.\nBuy chips?", gameModel.GetPackToSatisfyAmount(playerModel.MinimumBet));
				}			
			} else {
				if (bet <= 0) {
					bet = 0;
				}
			
				// hasBetThisTurn stops the UpdatedChips handler from showing the bet options again
				// while this move is pending.
				hasBetThisTurn = true;
				eventDispatcher.Move(bet);
				HideActionButtons();
				ShowLoadingCircle(true);
			}		
		};
		
		allInButton.Clicked += delegate {
			hasBetThisTurn = true;
			// Sends a move with amount 0 and otherwise follows the same steps as a regular bet.
			eventDispatcher.Move(0);
			HideActionButtons();
			ShowLoadingCircle(true);
		};

		packButton.Clicked += delegate {
			eventDispatcher.Pack();
			HideActionButtons();
			ShowLoadingCircle(true);
		};

		showButton.Clicked += delegate {
			hasBetThisTurn = true;

			HideActionButtons();
			ShowLoadingCircle(true);
			ShowSeeButton(false);
			

			// The request type is read back from the sprite that SetShowButtonImage assigned:
			// "ButtonShow" sends a showdown request, and anything else counts and sends a sideshow
			// request. The buttons are hidden and the loading circle shown before this check.
			if (playerModel.MinimumBet > playerModel.Chips) {
				gameView.ShowInsufficientFundsPopup("You don't have a sufficient amount to play.\nBuy chips?", gameModel.GetPackToSatisfyAmount(playerModel.MinimumBet));
			} else if (showButton.GetComponent<UIButton>().normalSprite == "ButtonShow") {
				eventDispatcher.ShowDownRequest();
			} else {
				sideshowRequestCount++;
				eventDispatcher.SideShowRequest();
			}
		};

		
		requestsButton.Clicked += delegate {
			gameView.ShowNotificationsPopup(true);	
		};

		avatarCollider.Clicked += delegate {
			gameView.ShowProfilePopup(gameModel.ThisPlayer.PlayerInfo.uniqueId);
		};

		fbAvatarCollider.Clicked += delegate {
			gameView.ShowProfilePopup(gameModel.ThisPlayer.PlayerInfo.uniqueId);
		};

		menuPopupButton.Clicked += delegate {
			gameView.AudioPlayer.PlayAudio("Click");
			gameView.ShowGameMenuPopup();			
		};	

		// A chip update re-evaluates the bet options only while it is this player's seat, their
		// turn is active, and no move has been sent yet this turn.
		eventDispatcher.UpdatedChips += delegate {
			if (gameModel.Table != null && (playerModel != null && gameModel.Table.CurrentSeat == playerModel.SeatId)) {
				if (!hasBetThisTurn) {
					if (isPlayerTurn) {
						UpdateBetOptions();
					}

				}
			}
		};
		
		ShowCards(false, false, 0);
	}
	
	void OnNoLimitBetChanged(long newBet) {
		betButtonLabel.text = newBet.ToString();
	}
	
	public void HideGameMenuPopup() {
		_isShowingGameMenuPopup = false;
		gameView.HideGameMenuPopup();
	}
	
	
	public void SetStatusToWaiting() {
		playerModel.status = TeenPatti.Game.GamerStatus.WAITING;
		hudHandler.SetStatusToWaiting();
	}
	
	/// <summary>
	/// When the server confirms the cards were seen during this player's own turn after a See
	/// click, turn setup runs again with startingTurn false. The timer keeps running, and the bet
	/// button switches from blind to chaal.
	/// </summary>
	public void DoSawCards() {
		ShowSeeButton(false);
		if (gameModel.Table.CurrentSeat == playerModel.SeatId && sawCardsByChoice) {
			DoTurnBegin(0, false);
		}
		
		// The no-limit slider is rebuilt because the minimum bet can change once the cards are
		// seen.
		if (!gameModel.Table.GameConfig.isLimited) {
			noLimitSlider.SetupSlider(playerModel.MinimumBet, playerModel.Chips);
		}
		
		ShowLoadingCircle(false);
		UpdateStatus();
	}
	
	void ShowStatus(bool state) {
		hudHandler.ShowStatus(state);
	}
	
	public void UpdateStatus() {
		if (playerModel != null) {
			hudHandler.SetPlayerStatus(playerModel.status);
		}
	}
	
	int sideshowRequestCount = 0;
	
	/// <summary>
	/// PACKED maps to "Packed", ALL_IN to "AllIn", the five playing statuses to "Show", and any
	/// other status to "Other".
	/// </summary>
	public void DoRoundEnd() {
		
		
		string gameEndType = "Other";
		switch (playerModel.status) {
		case TeenPatti.Game.GamerStatus.PACKED:
			gameEndType = "Packed";
			break;
		
		case TeenPatti.Game.GamerStatus.SIDESHOW:
		case TeenPatti.Game.GamerStatus.CHAAL:
		case TeenPatti.Game.GamerStatus.BLIND:
		case TeenPatti.Game.GamerStatus.SEEN:
		case TeenPatti.Game.GamerStatus.SHOW:
			gameEndType = "Show";
			break;
		
		case TeenPatti.Game.GamerStatus.ALL_IN:
			gameEndType = "AllIn";
			break;
		}
		
		// The same summary goes to GameAnalytics as one string and to Localytics as key/value
		// pairs. Chip_Balance_Difference is a ratio, not a difference: 1500 chips now against 1000
		// at round start reports 1.5.
		GA.API.Design.NewEvent("Game_Summary: Sideshow_Request_Count - " + sideshowRequestCount + 
		                     " | Game_Ended_Type - " + gameEndType.ToString() +
		                     " | Saw_Cards - " + playerModel.Seen.ToString() + 
		                     " | Total_Game_Rounds - " + turnsPlayedThisRound.ToString() +
		                       " | Chip_Balance_Difference - " + (((float)playerModel.Chips)/((float)startingChips)).ToString() +
		                       " | Chat_Count - " + chatMessagesSent + 
		                       " | Reported_Abuse - " + reportedAbuseCount +
		                       " | Game_Type - " + gameModel.GameType.ToString() +
		                       " | Table_Type - " + (gameModel.Table.GameConfig.isLimited ? "Limited" : "No Limit") +
		                       " | Profile_View_Type - " + (PlayerPrefs.GetInt(GameScreenView.AVATAR_VIEW_KEY, 0) == 0 ? "Avatars" : "ProfileImages")
		                       										 );

		string key = "Game_Summary";
		var eventData = new Dictionary<string, string>() {
			{ "Sideshow_Request_Count", sideshowRequestCount.ToString()},
			{ "Game_Ended_Type", gameEndType.ToString() },
			{ "Saw_Cards", playerModel.Seen.ToString() },
			{ "Total_Game_Rounds", turnsPlayedThisRound.ToString() },
			{ "Chip_Balance_Difference", (((float)playerModel.Chips)/((float)startingChips)).ToString() },
			{ "Chat_Count", chatMessagesSent.ToString() },
			{ "Reported_Abuse", reportedAbuseCount.ToString() },
			{ "Game_Type", gameModel.GameType.ToString() },
			{ "Table_Type", gameModel.Table.GameConfig.isLimited ? "Limited" : "No Limit"},
			{ "Profile_View_Type", PlayerPrefs.GetInt(GameScreenView.AVATAR_VIEW_KEY, 0) == 0 ? "Avatars" : "ProfileImages" }
		};
		
		
		LocalyticsManager.TagEvent(key, eventData);
		
		// Clearing isPlayerTurn stops later chip updates from bringing the bet options back after
		// the round.
		isPlayerTurn = false;
		hudHandler.StopTimer();
		ShowDealCards(false);
	}
	
	/// <summary>
	/// Sets the per-table baselines when this player sits down. shouldShowBottomTablePopup is set
	/// to false here so that the first DoRoundBegin toggle makes it true.
	/// </summary>
	public void DoJoinedTable() {
		sawCardsByChoice = false;
		
		shouldShowBottomTablePopup = false;
		UpdateStatus();
		hudHandler.ShowStatus(true);
		gameView.ResetBottomTableCycle();
		ChipsWhenJoinedTable = playerModel.Chips;
		GamesWonSinceTableJoined = 0;
		GamesLostSinceTableJoined = 0;
		RoundCountOnTable = 0;

	}
	
	long startingChips = 0;
	int chatMessagesSent = 0;
	int reportedAbuseCount = 0;
	
	/// <summary>
	/// Only active players reset the per-round analytics counters and take startingChips as the
	/// baseline for the chip ratio; inactive players just get their cards hidden.
	/// </summary>
	public void DoRoundBegin(int minBet, bool rejoiningGame) {
		if (playerModel.Active) {
			sideshowRequestCount = 0;
			startingChips = playerModel.Chips;
			chatMessagesSent = 0;
			reportedAbuseCount = 0;
			RoundCountOnTable++;
			UpdatePlayerHand();
			UpdateStatus();
			if (!rejoiningGame) {
				turnsPlayedThisRound = 0;
				hasShownBottomTablePopup = false;
				// The flag toggles on each fresh round, so the bottom-table popup is eligible
				// every other round. A rejoin does not toggle it.
				shouldShowBottomTablePopup = !shouldShowBottomTablePopup;

				// The delayed See button runs on GameModel's object, so its lifetime follows that
				// object rather than this view. On rejoin the button shows at once, and only if
				// the cards are still unseen.
				GameModel.instance.StartCoroutine (ShowSeeButtonDelayedCo (1f));			

				// The first-game overlay appears only when the player has played zero games, and
				// at most once per view instance.
				if (playerModel.playerStats.gamesPlayed == 0 && !isShownFirstGameOverlay) {
					ShowFirstGameOverlay();
					isShownFirstGameOverlay = true;
				}

			} else {
				ShowSeeButton(!playerModel.Seen);
			}
			ShowCards(true, false, 0);

		} else {
			ShowCards(false, false, 0);
		}
	}

	IEnumerator ShowSeeButtonDelayedCo(float delay) {
		yield return new WaitForSeconds (delay);
		ShowSeeButton (true);
	}
	
	public void ShowChatMessage(string msg, bool isPublic = true) {
		hudHandler.ShowChat(msg, isPublic);
	}
	
	public void HideChatMessage() {
		hudHandler.HideChat ();
	}
	
	public void UpdateHudDisplayInfo() {
		hudHandler.UpdateDisplayInfo(true, 0);
	}
	
	void UpdateVipBadgeVisibility() {
		vipBadge.SetActive(playerModel.HasVipBadge);
	}
	
	/// <summary>
	/// Refreshes every part of the seat from the current model; it does nothing when no model is
	/// set. UpdateAvatarView runs last so the active or inactive tint matches the model.
	/// </summary>
	public void UpdatePlayerView() {
		if (playerModel == null) {
			return;
		}
		UpdateAvatarImage();
		UpdateFbAvatarImage();
		UpdateHandCards();
		UpdateStatus();
		UpdateGiftImage();
		UpdateVipBadgeVisibility();
		UpdateCrownVisibility();
		UpdateTimer();
		ShowLoadingCircle(false);
		UpdateAvatarView();
	}
	
	void UpdateCrownVisibility() {
		sprite_crown.gameObject.SetActive(playerModel.HasCrown);
	}
	
	void UpdateHandCards() {
		// The hide coroutine is started by name in the win and lose sequences, which is what
		// allows it to be stopped here by name.
		StopCoroutine("HideCardsAfterWinOrLossCo");
		if (playerModel.Active) {
			// An active player who has not seen their cards gets a new TeenpattiHand in place of
			// the current one.
			if (!playerModel.Seen) {
				playerModel.Hand = new TeenpattiHand();
			}
		} else {
			ShowCards(false, false, 0);
		}
	}
	
	void UpdateTimer() {
		// Whenever it is not this player's seat, any running timer and the action buttons are
		// cleared.
		if (gameModel.Table.CurrentSeat != playerModel.SeatId) {
			hudHandler.StopTimer();
			HideActionButtons();
		}
	}
	
	public void UpdateGiftImage() {
		if (playerModel != null && playerModel.Gift != null && playerModel.Gift.giftId > 0) {
			dataManager.GiftsManager.GetGiftImageById(playerModel.Gift.giftId, 
				delegate(Texture texture) {
					sprite_gift.mainTexture = texture;
				});
		}
		
		UpdateGiftVisibility();
	}
	
	void UpdateGiftVisibility() {
		// GiftEndTime is compared with Time.realtimeSinceStartup, so it must be in seconds on that
		// same clock.
		if (playerModel != null && playerModel.Gift != null && playerModel.Gift.giftId > 0 && playerModel.GiftEndTime > Time.realtimeSinceStartup) {
			ShowGift(true);
		} else {
			ShowGift(false);
		}
	}
	
	void ShowGift(bool state) {
		sprite_gift.gameObject.SetActive(state);
	}
	
	public void ShowDealCardsCenter (bool state){
		dealCards.ShowCenter(state);
	}
	
	void ShowDealCards(bool state) {
		dealCards.Show(state);
	}
	
	void ShowWinnerAnimation(bool state) {
		winnerAnimationGroup.SetActive(state);
	}
	
	IEnumerator HideCardsAfterWinOrLossCo(float delay) {
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		cards.Hide();
		ShowSeeButton(false);
	}
	
	public void ShowCards(bool state, bool shouldGlow = false, float delay = 0) {
		// Runs on GameView's instance, so the optional delay still elapses while this view's
		// object is inactive. Each call starts its own coroutine, and several calls can overlap.
		GameView.Instance.StartCoroutine(ShowCardsCo (state, shouldGlow, delay));
		
	}
	
	IEnumerator ShowCardsCo (bool state, bool shouldGlow, float delay){
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
	
		if (state) {
			cards.Show(shouldGlow);
		} else {
			// Hiding the cards also hides the See button.
			cards.Hide();
			ShowSeeButton(false);
		}
	}
	
	
	void HandleActionButtons(ShowOptions moves, bool allIn = false) {
		betButton.gameObject.SetActive(!allIn);
	}
	
	void SetBetButtonImage() {
		// The sprite is set on both the UISprite and the UIButton's normal sprite so that hover
		// and press states return to the same image.
		if (playerModel.Seen) {
			betButton.GetComponent<UISprite>().spriteName = "ButtonChaal";
			betButton.GetComponent<UIButton>().normalSprite = "ButtonChaal";
		} else {
			betButton.GetComponent<UISprite>().spriteName = "ButtonBlind";
			betButton.GetComponent<UIButton>().normalSprite = "ButtonBlind";
		}
	}
	
	void SetShowButtonImage() {
		// playerModel.opt decides the button: NONE hides it, and SIDESHOW or SHOW sets the sprite
		// that the show-button click handler later reads to pick the request.
		switch (playerModel.opt) {
			case ShowOptions.NONE:
				showButton.gameObject.SetActive(false);
				break;
			case ShowOptions.SIDESHOW:
				showButton.gameObject.SetActive(true);		
				showButton.GetComponent<UISprite>().spriteName = "ButtonSideshow";
				showButton.GetComponent<UIButton>().normalSprite = "ButtonSideshow";
				break;
			case ShowOptions.SHOW:
				showButton.gameObject.SetActive(true);		
				showButton.GetComponent<UISprite>().spriteName = "ButtonShow";
				showButton.GetComponent<UIButton>().normalSprite = "ButtonShow";
				break;

		}
		
	}
	
	
	/// <summary>
	/// Counts opponents who have seen their cards, and only on this player's turn. The first blind
	/// opponent resets the count to zero and ends the loop, so the result is true only when every
	/// opponent has seen and there are at least two of them.
	/// </summary>
	bool AllowSideshow() {
		int playersCount = 0;
		
		if (gameModel.Table.CurrentSeat == playerModel.SeatId) {
			foreach (PlayerModel p in gameModel.Table.Players) {
				if (!gameModel.IsThisPlayer(p)) {
					if (p.Seen) {
						playersCount++;
					} else {
						playersCount = 0;
						break;
					}
				}
			}
		}	
		return (playersCount > 1);
	}
	
	bool isPlayerTurn = false;
	bool hasBetThisTurn = false;
	
	/// <summary>
	/// A startingTurn of false is the re-entry from DoSawCards: the timer is not restarted and
	/// hasBetThisTurn keeps its value.
	/// </summary>
	public void DoTurnBegin(float elapsedTime, bool startingTurn = true) {
		sawCardsByChoice = false;
		ShowStatus(false);
		ShowLoadingCircle(false);
		gameView.HideBottomTablePopup ();
		if (SettingsManager.IsVibrateOn) {
			Handheld.Vibrate();
		}
		if (startingTurn) {
			hudHandler.StartTimer(elapsedTime, gameModel.Table.GameConfig.actionTime);
			hasBetThisTurn = false;
		}
		hudHandler.HidePlayerStatus();
		UpdateBetOptions();
		isPlayerTurn = true;
		// The cards are shown without the glow that the win sequences use.
		cards.Show(false);
	}
	
	public void DoTurnEnd() {
		isPlayerTurn = false;
		HideActionButtons();
	}

	/// <summary>
	/// The slider is prepared first. Then the player gets the normal buttons if the chips cover the
	/// minimum bet, the all-in layout in an SNG game, and otherwise the buy-chips popup with
	/// ShowAllInButton passed as its callback.
	/// </summary>
	void UpdateBetOptions() {
		UpdateSliderInfo();
		
		if (HasEnoughChipsToBet()) {
			ShowNormalBetButtons();
		} else if (IsInTournament()) {
			ShowAllInButton();
		} else {			
				gameView.ShowInsufficientFundsPopup("You don't have a sufficient amount to play.\nBuy chips?",  
			                                    gameModel.GetPackToSatisfyAmount(playerModel.MinimumBet), () => ShowAllInButton());
		}
	}

	void ShowNormalBetButtons() {
		SetBetButtonImage();
		SetShowButtonImage();
		allInButton.gameObject.SetActive(false);
		betButton.gameObject.SetActive(true);
		ShowActionButtons();
	}

	/// <summary>
	/// The all-in button appears only if the table config enables it. Bet, show and both sliders
	/// are hidden, but the action group is still shown.
	/// </summary>
	void ShowAllInButton() {
		if (CanShowAllIn()) {
			allInButton.gameObject.SetActive(true);
		} else {
			allInButton.gameObject.SetActive(false);
		}

		betButton.gameObject.SetActive(false);
		showButton.gameObject.SetActive(false);
		slider.gameObject.SetActive(false);
		noLimitSlider.gameObject.SetActive(false);		
		ShowActionButtons();
	}

	bool HasEnoughChipsToBet() {
		return playerModel.Chips >= playerModel.MinimumBet;
	}

	bool IsInTournament() {
		return gameModel.CurrentSngTemplateId > 0;
	}

	bool CanShowAllIn() {
		return gameModel.Table.GameConfig.allInEnabled;
	}

	bool ShouldDisplayAllInButton() {
		return playerModel.Chips < playerModel.MinimumBet && gameModel.Table.GameConfig.allInEnabled;
	}

	float GetMaxBet() {
		// Blind players may bet half the table max, capped by their chips. For example, a max of
		// 1000 when blind gives 500, and with 300 chips the result is 300.
		return Mathf.Min (gameModel.Table.GameConfig.maxBet * (playerModel.Seen ? 1 : .5f), playerModel.Chips);
	}

	void UpdateSliderInfo() {
		if (gameModel.Table.GameConfig.isLimited) {
			float maxBet = GetMaxBet();
			// The limited slider appears only when there is room above the minimum. stateRaise is
			// cleared so that the bet button defaults to the minimum bet.
			slider.gameObject.SetActive(playerModel.MinimumBet < maxBet);
			noLimitSlider.gameObject.SetActive(false);
			
			slider.MaxBet = maxBet;
			slider.minValue = playerModel.MinimumBet;
			slider.stateRaise = false;
		} else {
			noLimitSlider.gameObject.SetActive(true);
			slider.gameObject.SetActive(false);
			// The no-limit slider is set up later because its parent group is activated only
			// afterwards, in ShowNormalBetButtons.
			StartCoroutine(DelaySetupSlider());
		}
	}

	IEnumerator DelaySetupSlider() {	
		// Waits one frame at a time until the slider is active in the hierarchy, then sizes it
		// from the minimum bet up to the player's chips.
		while (!noLimitSlider.gameObject.activeInHierarchy) {
			yield return 0;
		}
		noLimitSlider.SetupSlider(playerModel.MinimumBet, playerModel.Chips);		
	}

	
	public void UpdatePlayerHand() {
		cards.UpdateView(playerModel.Hand);
	}
	
	public void DoSideShowLoseSequence() {
		cards.UpdateView(playerModel.Hand);
		// A lost sideshow reveals the hand and hides it after 3 seconds.
		ShowCards(false, false, 3);
	}
	
	public void DoWinSequence(bool sideShow = false) {
		winRoundAfterSideshow = true;
		
		if (SettingsManager.IsVibrateOn) {
			Handheld.Vibrate();
		}
		
		cards.UpdateView(playerModel.Hand);
		
		ShowCards(true, true, 0);
		
		// Started by name so that UpdateHandCards can cancel it. The glowing cards stay up for 3
		// seconds.
		StartCoroutine("HideCardsAfterWinOrLossCo", 3);
		ShowSeeButton(false);
		ShowWinnerAnimation(true);
		
		// The tween moves the transform to its own current position, so it only acts as a timer.
		// OnComplete runs after the 3 second delay plus the 3 second duration, about 6 seconds in
		// total, and hides the winner animation.
		HOTween.To(transform, 3, new TweenParms().Prop("position", transform.position).Ease(EaseType.EaseInOutQuint).Delay(3)
			           .OnComplete(delegate {
			ShowWinnerAnimation(false);
			if(!sideShow) {
				ShowWinnerAnimation(false);
			}
		}));
		
		GamesWonSinceTableJoined++;
	}
	
	public void DoSideShowWinSequence() {
		
		if (SettingsManager.IsVibrateOn) {
			Handheld.Vibrate();
		}
		
		cards.UpdateView(playerModel.Hand);
		// Each call starts its own coroutine: the cards glow at once and are shown again without
		// the glow after 3 seconds.
		ShowCards(true, true, 0);
		ShowCards(true, false, 3);
		
		ShowSeeButton(false);
	}
	
	public void DoSideShowRequest(bool val, int requestId, float elapsedTime = 0) {
		
		
		if (val) {
						
			if (SettingsManager.IsVibrateOn) {
				Handheld.Vibrate();
			}
			
			// requestId is used as a seat id to find the requesting player, whose name and avatar
			// fill the popup. The timer runs on the table's sideShowTime instead of actionTime.
			PlayerModel sendingPlayer =  gameModel.Table.GetPlayerBySeatId(requestId);
			gameView.ShowSideShowPopup(sendingPlayer.PlayerInfo.userName, sendingPlayer.PlayerInfo.avatarId);
			hudHandler.StartTimer(elapsedTime, gameModel.Table.GameConfig.sideShowTime);
		} else {
			gameView.HideSideShowPopup();
			hudHandler.StopTimer();
		}	
		
		ShowLoadingCircle(false);
		UpdateStatus();
	}
	
	public void DoSideshowDenied(){
		gameView.HideSideShowPopup();
		hudHandler.StopTimer();
	}
	
	public void DoPacked() {
		// Applies the same grey tint that UpdateAvatarView uses for inactive players, without
		// waiting for the model to change.
		avatar.color = new Color(0.25f, 0.25f, 0.25f, 1f);
		fbAvatar.GetComponent<UIButton>().defaultColor = new Color(0.25f, 0.25f, 0.25f, 1f);
		ShowCards(false, false, 0);
		
		UpdateStatus();
	}
	
	public void DisablePlayerTimer(){
		hudHandler.StopTimer();
		HideActionButtons();
	}
	public void DoLoseSequence() {
		HideActionButtons();
		ShowLoadingCircle(false);
		hudHandler.StopTimer();
		gameView.HideSideShowPopup();

		ShowSeeButton(false);
		// The hand is revealed and then hidden by name after 3 seconds, the same as in the win
		// sequence.
		ShowCards(true, false, 0);
		StartCoroutine("HideCardsAfterWinOrLossCo", 3);
		
		GamesLostSinceTableJoined++;
	}
	

	public void DoTurnPlayed(long bet) {
		ShowStatus(true);
		HideActionButtons();
		ShowLoadingCircle(false);
		hudHandler.StopTimer();

		HandleBottomTablePopup();

		UpdateStatus();
	}
	
	/// <summary>
	/// Applies only to games with no positive SNG template id. Random.Range(0, 2) returns 0 or 1,
	/// so the first turn never shows the popup, the second shows it with probability one half, and
	/// the third always does. Each case needs the round's flag to be on and no earlier display this
	/// round.
	/// </summary>
	void HandleBottomTablePopup() {
	
		if (gameModel.CurrentSngTemplateId <= 0) {
			if (!hasShownBottomTablePopup && shouldShowBottomTablePopup && turnsPlayedThisRound > UnityEngine.Random.Range(0, 2)) {
				gameView.ShowBottomTablePopup ();
				gameView.CycleBottomTablePopup ();

				hasShownBottomTablePopup = true;
			}

			// The turn counter advances only in this non-SNG branch; it feeds both the popup
			// threshold and the round summary's Total_Game_Rounds.
			turnsPlayedThisRound++;
		}

	}
	
	public ChipStack GetPlayerChipStack(){
		return chipStack;
	}
	
	public SidePotChipStack GetSidePotChipStack(){
		return sidePotChipStack;
	}

	void ShowFirstGameOverlay() {
		_firstGameOverlayPanel.alpha = 0f;

		// Alpha is zeroed before the panel is activated so it does not flash at full opacity. The
		// coroutine runs on GameModel's object.
		GameModel.instance.StartCoroutine(ShowFirstGameOverlayCo());
	}

	IEnumerator ShowFirstGameOverlayCo() {
		_firstGameOverlayPanel.gameObject.SetActive(true);

		yield return new WaitForSeconds(1f);

		// Twelve steps of 0.083333333 add up to full opacity in about twelve fixed updates. The
		// panel then holds for 3 seconds, fades out over the same steps, and is destroyed.
		float increment = 0.083333333f;

		for (int i = 0; i < 12; i++) {
			_firstGameOverlayPanel.alpha += increment;
			yield return new WaitForFixedUpdate();
		}

		yield return new WaitForSeconds(3f);

		for (int i = 0; i < 12; i++) {
			_firstGameOverlayPanel.alpha -= increment;
			yield return new WaitForFixedUpdate();
		}
		
		GameObject.Destroy(_firstGameOverlayPanel.gameObject);
	}
}
