// The start: Unity's part at launch and no more. It makes the boot scene's objects with their
// inspector values, registers a builder for each screen and popup scene that TeenPattiSceneManager
// loads, and points the ConnectionManager at the given server before GameController connects.
// The host's Program and the tests both start the game through Boot.Start.
using Assets.Scripts.Network;
using TeenPatti.BuyChips;
using TeenPatti.Friends;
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
			View<PlayNowScreenView>(TeenPattiSceneManager.SCREEN_PLAY_NOW, "PlayNowLoadingCircle", "PlayNowItemsPopup/BottomBar/Button_Treasure",
				"Button_Settings", "Button_GreenFriends", "Button_Leaderboard", "Button_HowToPlay", "PlayNowTreasureLabel", "PlayNowArrow",
				"ProfileWidgetButton", "ProfileWidgetLoadingCircle", "ProfileWidgetIconSprite", "ProfileWidgetNameLabel",
				"ProfileWidgetChipsLabel", "ProfileWidgetGoldLabel", "Sprite_PlayNowLevelProgressFg", "Label_PlayNowLevel");
			Engine.RegisterScene(TeenPattiSceneManager.SCREEN_GAME, BuildGameScreen);
			View<ProfilePopupView>(TeenPattiSceneManager.POPUP_PROFILE);
			View<LeaderboardPopupView>(TeenPattiSceneManager.POPUP_LEADERBOARD);
			View<GiftShopPopupView>(TeenPattiSceneManager.POPUP_GIFTSHOP);
			View<TipDealerPopupView>(TeenPattiSceneManager.POPUP_TIP_DEALER);
			View<ChangeThemePopupView>(TeenPattiSceneManager.POPUP_CHANGE_THEME);
			View<DailyBonusPromptPopupView>(TeenPattiSceneManager.POPUP_DAILY_LOGIN);
			View<AvatarSelectPopupView>(TeenPattiSceneManager.POPUP_AVATAR_SELECT);
			View<LevelUpPopupView>(TeenPattiSceneManager.POPUP_LEVEL_UP);
			View<TableInfoPopupView>(TeenPattiSceneManager.POPUP_TABLE_INFO);
			View<HowToPlayPopupView>(TeenPattiSceneManager.POPUP_HOW_TO_PLAY);
			View<SettingsPopupView>(TeenPattiSceneManager.POPUP_SETTINGS);
			View<RatePopupView>(TeenPattiSceneManager.POPUP_RATE);
			View<BuyChipsPopupView>(TeenPattiSceneManager.POPUP_BUY_CHIPS);
			View<HandRankingsPopupView>(TeenPattiSceneManager.POPUP_HAND_RANKINGS);
			View<SalePopupView>(TeenPattiSceneManager.POPUP_SALE);
			View<FacebookSharePopupView>(TeenPattiSceneManager.POPUP_FACEBOOK_SHARE);
			View<InsufficientFundsPopupView>(TeenPattiSceneManager.POPUP_INSUFFICIENT_FUNDS);
			View<ConnectToFacebookPopupView>(TeenPattiSceneManager.POPUP_FACEBOOK_CONNECT);
			View<InviteFriendsView>(TeenPattiSceneManager.POPUP_IVITE_FRIENDS);
			View<DisconnectedPopupView>(TeenPattiSceneManager.POPUP_DISCONNECTED);
			View<ErrorPopupView>(TeenPattiSceneManager.POPUP_ERROR);
			View<InformationPopupView>(TeenPattiSceneManager.POPUP_INFORMATION);
			View<NotificationsPopupView>(TeenPattiSceneManager.POPUP_NOTIFICATIONS);
			View<FreeChipsView>(TeenPattiSceneManager.POPUP_FREE_CHIPS);
			View<FbScreenshotView>(TeenPattiSceneManager.POPUP_FB_SCREENSHOT);
			View<PrivateTablePopupView>(TeenPattiSceneManager.POPUP_PRIVATE_TABLE);
			View<GenericPopupView>(TeenPattiSceneManager.POPUP_GENERIC_POPUP);
			View<SweepStakesPopupView>(TeenPattiSceneManager.POPUP_SWEEP_STAKES);
			View<SweepStakesInfoPopupView>(TeenPattiSceneManager.POPUP_SWEEP_STAKES_INFO);
			View<SweepStakesRankingPopupView>(TeenPattiSceneManager.POPUP_SWEEP_STAKES_RANKING);
			View<InviteFriendsMiscPopup>(TeenPattiSceneManager.POPUP_INVITE_FRIENDS_MISC);
			View<SitNGoPopupView>(TeenPattiSceneManager.POPUP_SIT_N_GO);
			View<SitNGoWaitingPopupView>(TeenPattiSceneManager.POPUP_SIT_N_GO_WAITING);
		}

		/// <summary>A scene holding its camera and the view on an object named after the scene,
		/// with the children at paths the view looks up by name (the scene's root goes away once the
		/// view moves under the main camera).</summary>
		private static void View<T>(string sceneName, params string[] paths) where T : MonoBehaviour
		{
			Engine.RegisterScene(sceneName, root =>
			{
				GameObject view = SceneView(root, sceneName);
				foreach (string path in paths)
				{
					Child(view, path);
				}
				view.AddComponent<T>();
			});
		}

		private static void BuildGameScreen(GameObject root)
		{
			GameObject view = SceneView(root, TeenPattiSceneManager.SCREEN_GAME);
			Child(view, "ThisPlayer").AddComponent<ThisPlayerView>();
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

		/// <summary>The scene's camera and its view object (the engine wakes the scene once built).</summary>
		private static GameObject SceneView(GameObject root, string sceneName)
		{
			Child(root, "Camera").AddComponent<Camera>();
			return Child(root, sceneName);
		}

		/// <summary>The object at path under parent; the engine makes what is missing (scene wiring).</summary>
		private static GameObject Child(GameObject parent, string path)
		{
			return parent.transform.Find(path).gameObject;
		}
	}
}
