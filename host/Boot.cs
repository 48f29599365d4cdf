// The start: Unity's part at launch and no more. It makes the boot scene's objects with their
// inspector values, registers a builder for each screen and popup scene that TeenPattiSceneManager
// loads, and points the ConnectionManager at the given server before GameController connects.
// The host's Program and the tests both start the game through Boot.Start.
using Assets.Scripts.Network;
using TeenPatti.BuyChips;
using TeenPatti.Friends;
using TeenPatti.Leaderboard;
using TeenPatti.Network;
using TeenPatti.Notification;
using TeenPatti.Purchase;
using TeenPatti.PushNotification;
using TeenPatti.Tapjoy;
using UnityEngine;

namespace Host
{
	public static class Boot
	{
		/// <summary>The clips AudioPlayer is asked to play by name.</summary>
		private static readonly string[] ClipNames = { "Bet", "Click", "DealCardsOne", "LevelUp", "Pack", "Timer", "Winner", "YourTurn" };

		public static void Start(string ip, int port)
		{
			RegisterScenes();

			// Every boot object is active before any of them wakes, as in a loaded scene.
			GameObject scene = new GameObject("BootScene");
			scene.SetActive(false);
			GameObject camera = Child(scene, "MainCamera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			Child(Child(scene, "LoadingScreen"), "Group_Retry/Button_Retry").AddComponent<ButtonEventHandler>();

			GameObject gameView = Child(scene, "GameView");
			gameView.AddComponent<AudioSource>();
			AudioPlayer audioPlayer = gameView.AddComponent<AudioPlayer>();
			audioPlayer.audioClips = new AudioClip[ClipNames.Length];
			for (int i = 0; i < ClipNames.Length; i++)
			{
				audioPlayer.audioClips[i] = new AudioClip { name = ClipNames[i] };
			}
			gameView.AddComponent<TeenPattiSceneManager>();
			gameView.AddComponent<GameView>();
			Child(scene, "GameModel").AddComponent<GameModel>();

			GameObject data = Child(scene, "DataManager");
			DataManager dataManager = data.AddComponent<DataManager>();
			dataManager.AvatarManager = data.AddComponent<AvatarManager>();
			dataManager.ThemeManager = data.AddComponent<ThemeManager>();
			dataManager.PrivateTablesManager = data.AddComponent<PrivateTablesManager>();
			dataManager.GiftsManager = data.AddComponent<GiftManager>();
			dataManager.DealerManager = data.AddComponent<DealerManager>();
			dataManager.LevelUpManager = data.AddComponent<LevelUpDataManager>();
			dataManager.SweepStakesManager = data.AddComponent<SweepStakesManager>();

			Child(scene, "AndroidGcmRegistrationService").AddComponent<AndroidGcmRegistrationService>();
			Child(scene, "PurchaseServiceSpawner").AddComponent<PurchaseServiceSpawner>();
			Child(scene, "TapjoyService").AddComponent<TapjoyService>();
			Child(scene, "Helper").AddComponent<Helper>();
			Child(scene, "FacebookHelper").AddComponent<FacebookHelper>();
			Child(scene, "AssetBundleManager").AddComponent(typeof(GameModel).Assembly.GetType("AssetBundleManager"));
			Child(scene, "NotificationsManager").AddComponent<NotificationsManager>();
			Child(scene, "GameNotificationPopup").AddComponent<GameNotificationPopupView>();

			EventDispatcherV2 eventDispatcher = Child(scene, "EventDispatcher").AddComponent<EventDispatcherV2>();
			eventDispatcher.dataManager = dataManager;
			eventDispatcher.ClientSource = ClientSource.GOOGLE_PLAY;

			// EventDispatcherV2.Awake makes the ConnectionManager; GameController.Awake connects.
			scene.SetActive(true);
			ConnectionManager.instance.ConnectionIp = ip;
			ConnectionManager.instance.port = port;
			GameObject controller = new GameObject("GameController");
			controller.SetActive(false);
			controller.AddComponent<GameController>();
			controller.SetActive(true);
		}

		private static void RegisterScenes()
		{
			View<LoginScreenView>(TeenPattiSceneManager.SCREEN_LOGIN);
			Engine.RegisterScene(TeenPattiSceneManager.SCREEN_PLAY_NOW, BuildPlayNow);
			Engine.RegisterScene(TeenPattiSceneManager.SCREEN_GAME, BuildGameScreen);
			View<ProfilePopupView>(TeenPattiSceneManager.POPUP_PROFILE);
			Engine.RegisterScene(TeenPattiSceneManager.POPUP_LEADERBOARD, BuildLeaderboard);
			Engine.RegisterScene(TeenPattiSceneManager.POPUP_GIFTSHOP, BuildGiftShop);
			View<TipDealerPopupView>(TeenPattiSceneManager.POPUP_TIP_DEALER);
			View<ChangeThemePopupView>(TeenPattiSceneManager.POPUP_CHANGE_THEME);
			View<DailyBonusPromptPopupView>(TeenPattiSceneManager.POPUP_DAILY_LOGIN);
			View<AvatarSelectPopupView>(TeenPattiSceneManager.POPUP_AVATAR_SELECT, "AvatarScreenForeground/AvatarScrollView/Grid/Avatar0",
				"AvatarScreenForeground/AvatarScrollView/Grid/Avatar1", "AvatarScreenForeground/AvatarScrollView/Grid/Avatar2", "AvatarScreenForeground/AvatarScrollView/Grid/Avatar3");
			View<LevelUpPopupView>(TeenPattiSceneManager.POPUP_LEVEL_UP);
			View<TableInfoPopupView>(TeenPattiSceneManager.POPUP_TABLE_INFO);
			Engine.RegisterScene(TeenPattiSceneManager.POPUP_HOW_TO_PLAY, BuildHowToPlay);
			View<SettingsPopupView>(TeenPattiSceneManager.POPUP_SETTINGS);
			View<RatePopupView>(TeenPattiSceneManager.POPUP_RATE);
			Engine.RegisterScene(TeenPattiSceneManager.POPUP_BUY_CHIPS, BuildBuyChips);
			View<HandRankingsPopupView>(TeenPattiSceneManager.POPUP_HAND_RANKINGS);
			View<SalePopupView>(TeenPattiSceneManager.POPUP_SALE);
			Engine.RegisterScene(TeenPattiSceneManager.POPUP_FACEBOOK_SHARE, BuildFacebookShare);
			View<InsufficientFundsPopupView>(TeenPattiSceneManager.POPUP_INSUFFICIENT_FUNDS);
			View<ConnectToFacebookPopupView>(TeenPattiSceneManager.POPUP_FACEBOOK_CONNECT);
			Engine.RegisterScene(TeenPattiSceneManager.POPUP_IVITE_FRIENDS, BuildInviteFriends);
			View<DisconnectedPopupView>(TeenPattiSceneManager.POPUP_DISCONNECTED);
			View<ErrorPopupView>(TeenPattiSceneManager.POPUP_ERROR);
			View<InformationPopupView>(TeenPattiSceneManager.POPUP_INFORMATION);
			View<NotificationsPopupView>(TeenPattiSceneManager.POPUP_NOTIFICATIONS);
			View<FreeChipsView>(TeenPattiSceneManager.POPUP_FREE_CHIPS);
			View<FbScreenshotView>(TeenPattiSceneManager.POPUP_FB_SCREENSHOT);
			View<PrivateTablePopupView>(TeenPattiSceneManager.POPUP_PRIVATE_TABLE);
			View<GenericPopupView>(TeenPattiSceneManager.POPUP_GENERIC_POPUP);
			Engine.RegisterScene(TeenPattiSceneManager.POPUP_SWEEP_STAKES, BuildSweepStakes);
			View<SweepStakesInfoPopupView>(TeenPattiSceneManager.POPUP_SWEEP_STAKES_INFO);
			Engine.RegisterScene(TeenPattiSceneManager.POPUP_SWEEP_STAKES_RANKING, BuildSweepStakesRanking);
			View<InviteFriendsMiscPopup>(TeenPattiSceneManager.POPUP_INVITE_FRIENDS_MISC);
			View<SitNGoPopupView>(TeenPattiSceneManager.POPUP_SIT_N_GO);
			View<SitNGoWaitingPopupView>(TeenPattiSceneManager.POPUP_SIT_N_GO_WAITING, "Group_Players/Player0", "Group_Players/Player1", "Group_Players/Player2",
				"Group_Players/Player3", "Group_Players/Player4");
		}

		/// <summary>A scene holding its camera and the view on an object named after the scene,
		/// with the children at paths the view looks up by name (the scene's root goes away once the
		/// view moves under the main camera).</summary>
		private static void View<T>(string sceneName, params string[] paths) where T : MonoBehaviour
		{
			Engine.RegisterScene(sceneName, root => SceneView(root, sceneName, paths).AddComponent<T>());
		}

		/// <summary>The lobby with the children it finds by name and the notifications widget (the
		/// widget's own children are made as it looks them up).</summary>
		private static void BuildPlayNow(GameObject root)
		{
			GameObject view = SceneView(root, TeenPattiSceneManager.SCREEN_PLAY_NOW, "PlayNowLoadingCircle", "PlayNowItemsPopup/BottomBar/Button_Treasure",
				"Button_Settings", "Button_GreenFriends", "Button_Leaderboard", "Button_HowToPlay", "PlayNowTreasureLabel", "PlayNowArrow",
				"ProfileWidgetButton", "ProfileWidgetLoadingCircle", "ProfileWidgetIconSprite", "ProfileWidgetNameLabel",
				"ProfileWidgetChipsLabel", "ProfileWidgetGoldLabel", "Sprite_PlayNowLevelProgressFg", "Label_PlayNowLevel");
			Child(view, "NotificationsWidget").AddComponent<NotificationsWidgetView>();
			view.AddComponent<PlayNowScreenView>();
		}

		private static void BuildGameScreen(GameObject root)
		{
			GameObject view = SceneView(root, TeenPattiSceneManager.SCREEN_GAME);
			Child(view, "ThisPlayer").AddComponent<ThisPlayerView>();
			// The action buttons and both bet sliders sit in the group that the view hides.
			GameObject buttons = Child(view, "ThisPlayer/ButtonsPopupView");
			foreach (string button in new[] { "BetButton", "AllInButton", "ShowButton", "SeeButton", "PackButton" })
			{
				Child(buttons, button);
			}
			Child(buttons, "BetButton/Label").AddComponent<UILabel>();
			GameObject slider = Child(buttons, "BetAmountSlider");
			slider.AddComponent<TeenPattiSlider>().IsSliderEnabled = true;
			Child(slider, "PlusButton").AddComponent<TeenPattiSliderButton>().buttonType = TeenPattiSliderButton.ButtonType.PLUS;
			Child(slider, "MinusButton").AddComponent<TeenPattiSliderButton>().buttonType = TeenPattiSliderButton.ButtonType.MINUS;
			GameObject noLimit = Child(buttons, "NoLimitBetAmountSlider");
			EventDelegate.Add(noLimit.AddComponent<UISlider>().onChange, noLimit.AddComponent<NoLimitSlider>().OnSliderChanged);
			Child(view, "ThisPlayerHud").AddComponent<UIHudHandler>();
			Child(view, "ChatHistoryPopup").AddComponent<ChatHistoryPopupView>();
			Child(view, "DealCards").AddComponent<DealCards>();
			Child(view, "ChatHandler").AddComponent<TeenPattiChatHandler>();
			for (int i = 0; i < 4; i++)
			{
				Child(view, "Players/player" + i).AddComponent<PlayerView>();
			}
			Child(view, "GameMenuPopup").AddComponent<GameMenuPopupView>();
			Child(view, "GameScreenGroup/Window_SideShow").AddComponent<SideshowWindow>();
			Child(view, "CenterPotChipStack").AddComponent<CenterChipStack>();
			Child(view, "DealerPotChipStack").AddComponent<ChipStack>();
			view.AddComponent<GameScreenView>();
		}

		/// <summary>The how-to-play popup with the buttons it finds by name and a tab per group.</summary>
		private static void BuildHowToPlay(GameObject root)
		{
			GameObject view = SceneView(root, TeenPattiSceneManager.POPUP_HOW_TO_PLAY, "HowToPlayBackButton", "HowToPlayBackToTopButton", "HowToPlayBackToTopButton1");
			Tabs<HowToPlayTabActions>(Child(view, "HowToPlayScrollView/Group_TabSelector"), "handrankings", "basics", "variations");
			view.AddComponent<HowToPlayPopupView>();
		}

		/// <summary>The chips and gold shop with its two tabs.</summary>
		private static void BuildBuyChips(GameObject root)
		{
			GameObject view = SceneView(root, TeenPattiSceneManager.POPUP_BUY_CHIPS);
			Tabs<BuyChipsTabActions>(Child(view, "BuyChipsScreenForeground/Group_TabSelector"), "buychips", "buygold");
			view.AddComponent<BuyChipsPopupView>();
		}

		/// <summary>The gift shop with a tab per gift list.</summary>
		private static void BuildGiftShop(GameObject root)
		{
			GameObject view = SceneView(root, TeenPattiSceneManager.POPUP_GIFTSHOP);
			Tabs<GiftShopTabActions>(Child(view, "Group_TabSelector"), "featured", "drinks", "food", "fun");
			view.AddComponent<GiftShopPopupView>();
		}

		/// <summary>A tab selector, the selector's actions and a tab per name (the tab names are
		/// inspector values).</summary>
		private static void Tabs<T>(GameObject selector, params string[] names) where T : NGUITabActions
		{
			selector.AddComponent<NGUITabSelector>();
			selector.AddComponent<T>();
			foreach (string tab in names)
			{
				Child(selector, "Tab_" + tab).AddComponent<NGUITab>().Name = tab;
			}
		}

		/// <summary>The friends popup with its pool of rows under the grid, each row wired to its
		/// own buttons, the groups they sit in and its checkbox, and a search box that filters the
		/// list when submitted.</summary>
		private static void BuildInviteFriends(GameObject root)
		{
			GameObject view = SceneView(root, TeenPattiSceneManager.POPUP_IVITE_FRIENDS);
			for (int i = 0; i < 5; i++)
			{
				GameObject row = Child(view, "Group_PlayWithFriends/ScrollView/Grid/Friend" + i);
				FriendItemView item = row.AddComponent<FriendItemView>();
				item.Button_join = Child(row, "Group_Join/Button_Join").AddComponent<ButtonEventHandler>();
				item.Button_invite = Child(row, "Group_Invite/Button_Invite").AddComponent<ButtonEventHandler>();
				item.Button_info = Child(row, "Group_ActionButtons/Button_Info").AddComponent<ButtonEventHandler>();
				item.Button_remove = Child(row, "Group_ActionButtons/Button_Remove").AddComponent<ButtonEventHandler>();
				item.Group_Join = Child(row, "Group_Join");
				item.Group_Invite = Child(row, "Group_Invite");
				item.Group_ActionButtons = Child(row, "Group_ActionButtons");
				item.Group_InvitationSent = Child(row, "Group_InvitationSent");
				item.Group_Select = Child(row, "Group_Select");
				item.Toggle_checkbox = Child(row, "Group_Select/Toggle_checkbox").AddComponent<UIToggle>();
			}
			UIInput search = Child(view, "Group_PlayWithFriends/SearchFilter").AddComponent<UIInput>();
			EventDelegate.Add(search.onSubmit, view.AddComponent<InviteFriendsView>().OnSubmit);
		}

		/// <summary>The leaderboard popup with a tab per board (names, types and tab sprites are
		/// inspector values; tab 0 is shown first) and its rows.</summary>
		private static void BuildLeaderboard(GameObject root)
		{
			GameObject view = SceneView(root, TeenPattiSceneManager.POPUP_LEADERBOARD);
			LeaderboardPopupView leaderboard = view.AddComponent<LeaderboardPopupView>();
			leaderboard.closeButton = Child(view, "Button_Close").AddComponent<ButtonEventHandler>();
			leaderboard.ThisPlayerEntry = Child(view, "ThisPlayerEntry").AddComponent<LeaderboardRow>();
			// The friends-only checkbox tells its handler of each change by the OnActivate message.
			GameObject friendsOnly = Child(view, "Checkbox_FriendsOnly");
			UIToggle checkbox = friendsOnly.AddComponent<UIToggle>();
			leaderboard.friendsCheckBox = friendsOnly.AddComponent<CkeckBoxEventHandler>();
			EventDelegate.Add(checkbox.onChange, () => friendsOnly.SendMessage("OnActivate", checkbox.value));
			string[] names = { "Total Chips", "Biggest Pot Won", "Pots Won" };
			LeaderBoardType[] types = { LeaderBoardType.TOTAL_POINTS, LeaderBoardType.BIGGEST_POT_WON, LeaderBoardType.POTS_WON };
			leaderboard.leaderboardTabs = new LeaderboardPopupView.TabInfo[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				GameObject tab = Child(view, "Tabs/Tab" + i);
				StateButtonHandler graphics = tab.AddComponent<StateButtonHandler>();
				graphics.pressedSpriteName = "TabPressed";
				graphics.unpressedSpriteName = "TabUnpressed";
				leaderboard.leaderboardTabs[i] = new LeaderboardPopupView.TabInfo { Name = names[i], Button = tab.AddComponent<ButtonEventHandler>(), ButtonGraphics = graphics, LeaderBoardType = types[i] };
			}
			leaderboard.Rows = new LeaderboardRow[10];
			for (int i = 0; i < leaderboard.Rows.Length; i++)
			{
				leaderboard.Rows[i] = Child(view, "PlayerListScrollView/Grid/Row" + i).AddComponent<LeaderboardRow>();
			}
		}

		/// <summary>The sweepstakes ranking popup with its rows and the player's own row.</summary>
		private static void BuildSweepStakesRanking(GameObject root)
		{
			GameObject view = SceneView(root, TeenPattiSceneManager.POPUP_SWEEP_STAKES_RANKING);
			SweepStakesRankingPopupView ranking = view.AddComponent<SweepStakesRankingPopupView>();
			ranking.closeButton = Child(view, "Button_Close").AddComponent<ButtonEventHandler>();
			ranking.ThisPlayerEntry = Child(view, "ThisPlayerRow").AddComponent<SweepStakesRankingView>();
			ranking.Rows = new SweepStakesRankingView[5];
			for (int i = 0; i < ranking.Rows.Length; i++)
			{
				ranking.Rows[i] = Child(view, "PlayerListScrollView/Grid/Row" + i).AddComponent<SweepStakesRankingView>();
			}
		}

		/// <summary>The reward popup with an image per reward type (the types are inspector values).
		/// The popup takes every child with an image as one, so its other children are plain objects
		/// and its buttons sit in its main group.</summary>
		private static void BuildFacebookShare(GameObject root)
		{
			GameObject view = SceneView(root, TeenPattiSceneManager.POPUP_FACEBOOK_SHARE);
			foreach (GameRewardType type in System.Enum.GetValues(typeof(GameRewardType)))
			{
				Part(view, "Image_" + type).AddComponent<FacebookSharePopupImage>().ImageType = type;
			}
			Part(view, "Cards").AddComponent<CardView>();
			Part(view, "Group_Main");
			Part(view, "Group_SngResult");
			FacebookSharePopupView share = view.AddComponent<FacebookSharePopupView>();
			share.ClosePopupButton = Child(view, "Group_Main/Button_Close").AddComponent<ButtonEventHandler>();
			share.button_share = Child(view, "Group_Main/Button_Share").AddComponent<ButtonEventHandler>();
		}

		/// <summary>A plain child object: unlike a blank, it does not take on the components looked up on it.</summary>
		private static GameObject Part(GameObject parent, string name)
		{
			GameObject part = new GameObject(name);
			part.transform.parent = parent.transform;
			return part;
		}

		/// <summary>The sweepstakes popup with the current contest's card and the card's buttons.</summary>
		private static void BuildSweepStakes(GameObject root)
		{
			GameObject view = SceneView(root, TeenPattiSceneManager.POPUP_SWEEP_STAKES);
			GameObject card = Child(view, "Group_CurrentPromotion");
			SweepStakesPromotionView promotion = card.AddComponent<SweepStakesPromotionView>();
			promotion.Button_Info = Child(card, "Group_Success/Button_Info").AddComponent<ButtonEventHandler>();
			promotion.Button_Rankings = Child(card, "Group_Success/Button_Rankings").AddComponent<ButtonEventHandler>();
			view.AddComponent<SweepStakesPopupView>();
		}

		/// <summary>The scene's camera and its view object with the children at paths (the engine
		/// wakes the scene once built).</summary>
		private static GameObject SceneView(GameObject root, string sceneName, params string[] paths)
		{
			Child(root, "Camera").AddComponent<Camera>();
			GameObject view = Child(root, sceneName);
			foreach (string path in paths)
			{
				Child(view, path);
			}
			return view;
		}

		/// <summary>The object at path under parent; the engine makes what is missing (scene wiring).</summary>
		private static GameObject Child(GameObject parent, string path)
		{
			return parent.transform.Find(path).gameObject;
		}
	}
}
