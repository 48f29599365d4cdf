// Settings and the other local screens, the server-driven popups, rating, Facebook without a
// session, logout and reconnection: each through the game started as the host starts it and the
// stand-in server, acting as the user on the views' buttons.
using BranoVex.Util;
using TeenPatti.Player;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TeenPatti.Tests.TestGame;

namespace TeenPatti.Tests
{
	public class SettingsTests
	{
		private const string SoundKey = "Settings-IsSoundOn";
		private const string ChatKey = "Settings-IsChatOn";

		private static GameServer.Player Me(TestGame game)
		{
			return game.Server.Players.Find(SystemInfo.deviceUniqueIdentifier);
		}

		/// <summary>The session of a new login, other than the given one, once the client has the
		/// player it sent and is in the lobby.</summary>
		private static GameServer.Session LoggedInAgain(TestGame game, GameServer.Session before)
		{
			PlayerInfo info = GameModel.instance.ThisPlayer.PlayerInfo;
			GameServer.Session session = null;
			Assert.True(game.RunUntil(() => (session = game.Server.SessionOf(Me(game))) != null && session != before
				&& GameModel.instance.ThisPlayer.PlayerInfo != null && GameModel.instance.ThisPlayer.PlayerInfo != info
				&& GameView.CurrentScreen == TeenPattiSceneManager.SCREEN_PLAY_NOW));
			// The login's last packets (the auth response after the player) handled too.
			game.RunUntil(() => false, 0.2);
			return session;
		}

		[Fact]
		public void SettingsSwitchesAreSavedAndReadBackAtTheNextStart()
		{
			int sound, chat;
			using (TestGame game = InLobby())
			{
				// A first start: every switch on, the language Indian.
				Assert.True(SettingsManager.IsSoundOn && SettingsManager.IsChatOn && SettingsManager.IsVibrateOn && SettingsManager.IsPersonalizationOn);
				Assert.Equal(Language.INDIAN, SettingsManager.GetLanguage());

				Click(GameObject.Find("Button_Settings").GetComponent<ButtonEventHandler>());
				SettingsPopupView settings = game.Shown<SettingsPopupView>();
				game.RunUntil(() => false, 0.2);
				Click(settings.transform.Find("SettingsScreenForeground/Group_Sound/Switch_Sound").GetComponent<SwitchEventHandler>());
				Click(settings.transform.Find("SettingsScreenForeground/Group_Chat/Switch_Chat").GetComponent<SwitchEventHandler>());

				Assert.False(SettingsManager.IsSoundOn);
				Assert.False(SettingsManager.IsChatOn);
				sound = PlayerPrefs.GetInt(SoundKey, -1);
				chat = PlayerPrefs.GetInt(ChatKey, -1);
				Assert.Equal(0, sound);
				Assert.Equal(0, chat);
			}

			// The next start on the same device: its storage holds what the switches saved.
			using (TestGame game = InLobby(server => { PlayerPrefs.SetInt(SoundKey, sound); PlayerPrefs.SetInt(ChatKey, chat); }))
			{
				Assert.False(SettingsManager.IsSoundOn);
				Assert.False(SettingsManager.IsChatOn);
				Assert.True(SettingsManager.IsVibrateOn);
				game.RunUntil(() => false, 0.5);
				Assert.Equal(0f, GameView.Instance.AudioPlayer.GetComponent<AudioSource>().volume);

				// The popup's switch shows sound off: a click turns it on again.
				Click(GameObject.Find("Button_Settings").GetComponent<ButtonEventHandler>());
				SettingsPopupView settings = game.Shown<SettingsPopupView>();
				game.RunUntil(() => false, 0.2);
				Click(settings.transform.Find("SettingsScreenForeground/Group_Sound/Switch_Sound").GetComponent<SwitchEventHandler>());
				Assert.True(SettingsManager.IsSoundOn);
				Assert.Equal(1, PlayerPrefs.GetInt(SoundKey, -1));
			}
		}

		[Fact]
		public void HowToPlayOpensOnHandRankingsAndSwitchesTabs()
		{
			using (TestGame game = InLobby())
			{
				Click(GameObject.Find("Button_HowToPlay").GetComponent<ButtonEventHandler>());
				HowToPlayPopupView howToPlay = game.Shown<HowToPlayPopupView>();
				Transform scroll = howToPlay.transform.Find("HowToPlayScrollView");
				Assert.True(scroll.Find("Group_HandRankings").gameObject.activeSelf);
				Assert.False(scroll.Find("Group_Basics").gameObject.activeSelf);

				Transform tabs = scroll.Find("Group_TabSelector");
				Click(tabs.Find("Tab_basics").GetComponent<ButtonEventHandler>());
				Assert.True(scroll.Find("Group_Basics").gameObject.activeSelf);
				Assert.False(scroll.Find("Group_HandRankings").gameObject.activeSelf);
				Click(tabs.Find("Tab_variations").GetComponent<ButtonEventHandler>());
				Assert.True(scroll.Find("Group_Variations").gameObject.activeSelf);
				Assert.False(scroll.Find("Group_Basics").gameObject.activeSelf);

				// Closed and opened again, it is back on hand rankings.
				Click(GameObject.Find("HowToPlayBackButton").GetComponent<ButtonEventHandler>());
				Assert.False(howToPlay.gameObject.activeSelf);
				GameView.Instance.ShowHowToPlayPopup();
				Assert.True(howToPlay.gameObject.activeSelf);
				Assert.True(scroll.Find("Group_HandRankings").gameObject.activeSelf);
				Assert.False(scroll.Find("Group_Variations").gameObject.activeSelf);
			}
		}

		[Fact]
		public void HandRankingsOpensAndClosesOnItsButton()
		{
			using (TestGame game = InLobby())
			{
				// What the scene's hand rankings button calls.
				GameView.Instance.ShowHandRankingsPopup();
				HandRankingsPopupView rankings = game.Shown<HandRankingsPopupView>();
				Click(rankings.transform.Find("Button_Close").GetComponent<ButtonEventHandler>());
				Assert.False(rankings.gameObject.activeSelf);
			}
		}

		[Fact]
		public void RatingFromFreeChipsIsRewardedOnceAndTheRatePopupMarksTheAppRated()
		{
			using (TestGame game = InLobby())
			{
				GameServer.Player player = Me(game);
				long chips = player.Chips;

				// Not rated yet: the store page opens and the server rewards the rating.
				GameView.Instance.ShowFreeChipsView();
				FreeChipsView freeChips = game.Shown<FreeChipsView>();
				game.RunUntil(() => false, 0.1);
				Click(freeChips.transform.Find("RateUs").GetComponent<ButtonEventHandler>());
				Assert.Contains(UniRate.Instance.RatingIOSURL, Application.openedURLs);
				PlayNowScreenView playNow = Object.FindObjectOfType<PlayNowScreenView>();
				Assert.True(game.RunUntil(() => playNow.label_chips.text == NumberUtil.FormatChips(chips + GameServer.Server.RatedAppReward)));
				Assert.Equal(chips + GameServer.Server.RatedAppReward, player.Chips);

				// UniRate's prompt: "rate now" marks the app rated, and free chips says so.
				GameView.Instance.ShowRatePopup();
				RatePopupView rate = game.Shown<RatePopupView>();
				game.RunUntil(() => false, 0.1);
				Click(rate.transform.Find("Button_RateNow").GetComponent<ButtonEventHandler>());
				Assert.False(rate.gameObject.activeSelf);
				Assert.Equal(1, PlayerPrefs.GetInt("PlayerHasRatedTheApp", 0));

				Click(freeChips.transform.Find("RateUs").GetComponent<ButtonEventHandler>());
				ErrorPopupView error = game.Shown<ErrorPopupView>();
				Assert.Equal("Thanks, but you have already rated the app!", Text(error, "CentreLabel"));
				game.RunUntil(() => false, 0.3);
				Assert.Equal(chips + GameServer.Server.RatedAppReward, player.Chips);
			}
		}

		[Fact]
		public void ReachingALevelShowsTheLevelUpPopupWithItsBonus()
		{
			using (TestGame game = InLobby())
			{
				game.Server.AwardExp(Me(game), 1500);
				LevelUpPopupView levelUp = game.Shown<LevelUpPopupView>();
				Assert.Equal(2, GameModel.instance.ThisPlayer.Level);
				Assert.Equal("2", Text(levelUp, "Label_NewLevel"));
				Assert.Equal("2,000 CHIPS", Text(levelUp, "Label_ChipsEarned"));
				Assert.False(levelUp.transform.Find("Button_Share").gameObject.activeSelf);
				Click(levelUp.transform.Find("Button_Close").GetComponent<ButtonEventHandler>());
				Assert.False(levelUp.gameObject.activeSelf);

				// Experience within the level shows nothing.
				game.Server.AwardExp(Me(game), 100);
				Assert.True(game.RunUntil(() => GameModel.instance.ThisPlayer.Exp == 1600));
				game.RunUntil(() => false, 0.3);
				Assert.False(levelUp.gameObject.activeSelf);
				Assert.Equal(2, GameModel.instance.ThisPlayer.Level);
			}
		}

		[Fact]
		public void DailyRewardAndAWonHandsBonusShowTheirPopups()
		{
			using (TestGame game = InLobby())
			{
				// The third day in a row: days 1 and 2 are marked received, 5 is not yet.
				game.Server.GiveDailyReward(Me(game), 3);
				DailyBonusPromptPopupView daily = game.Shown<DailyBonusPromptPopupView>();
				Assert.Equal("3,000 Chips", Text(daily, "Sprite_Plaque/Label_ComebackChips"));
				Assert.Contains(UIHudHandler.ReturnPrettyChipsString(4000), Text(daily, "Label_ComeBackTomorrow"));
				Assert.False(daily.transform.Find("Sprite_CalendarBlackBg2").gameObject.activeSelf);
				Assert.True(daily.transform.Find("Sprite_CalendarBlackBg3").gameObject.activeSelf);
				Assert.True(game.RunUntil(() => Text(daily, "Sprite_Plaque/Label_ComebackDay") == "3", 3));
				Assert.Equal(3, PlayerPrefs.GetInt("HighestConsecutiveLoginDays", 0));
				Click(daily.transform.Find("CloseButton").GetComponent<ButtonEventHandler>());
				Assert.False(daily.gameObject.activeSelf);

				// A won hand's bonus prompts to share it; without a Facebook session there is no
				// share button.
				game.Server.GiveGameBonus(Me(game), TeenPatti.Notification.GameRewardType.WIN_STREAK, 2500);
				TeenPatti.Notification.FacebookSharePopupView share = game.Shown<TeenPatti.Notification.FacebookSharePopupView>();
				Assert.Equal("2,500 CHIPS!", Text(share, "Group_Main/Label_ChipsWon"));
				Assert.False(share.button_share.gameObject.activeSelf);
			}
		}

		[Fact]
		public void FacebookWithoutASessionEndsInItsFailureAndKeepsTheGuest()
		{
			using (TestGame game = InLobby())
			{
				long id = GameModel.instance.ThisPlayer.PlayerInfo.uniqueId;
				EventDispatcher dispatcher = Object.FindObjectOfType<EventDispatcher>();

				Click(GameObject.Find("Button_Settings").GetComponent<ButtonEventHandler>());
				SettingsPopupView settings = game.Shown<SettingsPopupView>();
				game.RunUntil(() => false, 0.1);
				Click(settings.transform.Find("SettingsScreenForeground/Button_FacebookConnect").GetComponent<ButtonEventHandler>());
				Assert.False(settings.gameObject.activeSelf);
				ErrorPopupView error = game.Shown<ErrorPopupView>();
				Assert.Equal("Facebook Connect Failed!", Text(error, "TopLabel"));
				Click(error.transform.Find("CloseButton").GetComponent<ButtonEventHandler>());

				// Inviting friends asks to connect first; connecting fails the same way.
				settings.Show();
				Click(settings.transform.Find("SettingsScreenForeground/Button_Friends").GetComponent<ButtonEventHandler>());
				ConnectToFacebookPopupView connect = game.Shown<ConnectToFacebookPopupView>();
				game.RunUntil(() => false, 0.1);
				Click(connect.transform.Find("ConnectButton").GetComponent<ButtonEventHandler>());
				Assert.False(connect.gameObject.activeSelf);
				error = game.Shown<ErrorPopupView>();
				Assert.Equal("Facebook Connect Failed!", Text(error, "TopLabel"));
				Click(error.transform.Find("CloseButton").GetComponent<ButtonEventHandler>());

				// A feed post needs the publish permission, which cannot be had.
				dispatcher.PostFeed(TeenPatti.Notification.GameRewardType.FLUSH);
				error = game.Shown<ErrorPopupView>();
				Assert.Equal("Facebook Reauthorization Failed!", Text(error, "TopLabel"));

				Assert.False(EventDispatcherV2.LoggedInWithFacebook);
				Assert.Equal(TeenPattiSceneManager.SCREEN_PLAY_NOW, GameView.CurrentScreen);
				Assert.Equal(id, GameModel.instance.ThisPlayer.PlayerInfo.uniqueId);
				Assert.NotNull(game.Server.SessionOf(Me(game)));
			}
		}

		[Fact]
		public void ADroppedConnectionIsResumedAndALongOutageShowsTheDisconnectedPopup()
		{
			using (TestGame game = InLobby())
			{
				// The server drops the client: it reconnects at once and its login resumes.
				GameServer.Session session = game.Server.SessionOf(Me(game));
				Assert.False(session.ResumingGame);
				game.Server.Disconnect(Me(game));
				session = LoggedInAgain(game, session);
				Assert.True(session.ResumingGame);

				// The same when the client closes its connection.
				Assets.Scripts.Network.ConnectionManager.instance.CloseConnection();
				session = LoggedInAgain(game, session);
				Assert.True(session.ResumingGame);

				// The server away for over a minute: after some tries the disconnected popup shows;
				// when it is back the popup hides, and the login no longer resumes.
				int port = game.Server.Port;
				game.Server.Stop();
				float dropped = Time.realtimeSinceStartup;
				Assert.True(game.RunUntil(() => !Assets.Scripts.Network.ConnectionManager.instance.IsConnected));
				DisconnectedPopupView popup = game.Shown<DisconnectedPopupView>();
				Assert.Equal("Disconnected", Text(popup, "TopLabel"));
				while (Time.realtimeSinceStartup < dropped + 61)
				{
					Engine.Frame();
				}
				game.Server.Start(port);
				session = LoggedInAgain(game, session);
				Assert.False(session.ResumingGame);
				Assert.False(popup.gameObject.activeSelf);
			}
		}

		[Fact]
		public void ConnectionClosedWithAReasonEndsTheSessionAsTheCodeSays()
		{
			// Banned: told so, never reconnects, and closing the message quits.
			using (TestGame game = InLobby())
			{
				game.Server.Disconnect(Me(game), BranoVex.Network.ConnectionCloseReason.BAN);
				InformationPopupView info = game.Shown<InformationPopupView>();
				Assert.Equal("Server", Text(info, "TopLabel"));
				game.RunUntil(() => false, 1);
				Assert.Null(game.Server.SessionOf(Me(game)));
				Assert.False(Assets.Scripts.Network.ConnectionManager.instance.IsConnected);
				Application.quitRequested = false;
				Click(info.transform.Find("AcceptButton").GetComponent<ButtonEventHandler>());
				Assert.True(Application.quitRequested);
			}

			// Any other reason: the message names it and asks for a restart.
			using (TestGame game = InLobby())
			{
				game.Server.Disconnect(Me(game), BranoVex.Network.ConnectionCloseReason.KICK);
				ErrorPopupView error = game.Shown<ErrorPopupView>();
				Assert.Equal("You've been disconnected from the server: KICK. Please restart the game.", Text(error, "CentreLabel"));
				game.RunUntil(() => false, 1);
				Assert.Null(game.Server.SessionOf(Me(game)));
			}

			// A server restart: told so, and reconnected once the 30 s block is over.
			using (TestGame game = InLobby())
			{
				GameServer.Session session = game.Server.SessionOf(Me(game));
				game.Server.Disconnect(Me(game), BranoVex.Network.ConnectionCloseReason.SERVER_RESTART);
				Assert.Equal("Server Update", Text(game.Shown<InformationPopupView>(), "TopLabel"));
				for (int frame = 0; frame < 25 * 30; frame++)
				{
					Engine.Frame();
				}
				Assert.Null(game.Server.SessionOf(Me(game)));
				LoggedInAgain(game, session);
			}
		}

		[Fact]
		public void LogoutFromSettingsGoesToTheLoginScreenAndRetryLogsInAgain()
		{
			using (TestGame game = InLobby())
			{
				GameServer.Session session = game.Server.SessionOf(Me(game));
				Click(GameObject.Find("Button_Settings").GetComponent<ButtonEventHandler>());
				SettingsPopupView settings = game.Shown<SettingsPopupView>();
				game.RunUntil(() => false, 0.1);
				Click(settings.transform.Find("SettingsScreenForeground/Button_Logout").GetComponent<ButtonEventHandler>());

				Assert.Equal(TeenPattiSceneManager.SCREEN_LOGIN, GameView.CurrentScreen);
				LoginScreenView login = game.Shown<LoginScreenView>();
				Assert.True(login.transform.Find("Group_LoginButtons").gameObject.activeSelf);
				Assert.False(settings.gameObject.activeSelf);
				Assert.Null(GameModel.instance.ThisPlayer.PlayerInfo);

				// Retrying repeats the last kind of login, a guest's, on the same connection.
				Object.FindObjectOfType<EventDispatcher>().RetryLogin();
				Assert.Same(session, LoggedInAgain(game, null));
				Assert.Equal(Me(game).Id, GameModel.instance.ThisPlayer.PlayerInfo.uniqueId);
			}
		}

		[Fact]
		public void AtATableTheInfoButtonShowsTheTableAndLogoutLeavesIt()
		{
			using (TestGame game = InLobby())
			{
				// Play now; closing the daily Facebook prompt joins.
				Object.FindObjectOfType<EventDispatcher>().QuickPlay();
				game.Shown<ConnectToFacebookPopupView>().CloseWithButton();
				Assert.True(game.RunUntil(() => GameView.CurrentScreen == TeenPattiSceneManager.SCREEN_GAME));
				GameScreenView screen = Object.FindObjectOfType<GameScreenView>();
				TableInfoPopupView info = game.Shown<TableInfoPopupView>();
				Assert.True(game.RunUntil(() => !info.gameObject.activeSelf, 5));

				Click(screen.transform.Find("NewButtonGroup/Group_RightIcons/Button_TableInfo").GetComponent<ButtonEventHandler>());
				Assert.True(info.gameObject.activeSelf);
				Assert.Equal("3 CARD NORMAL", Text(info, "Group_GameType/Label_GameType"));
				Assert.StartsWith("You can play maximum 4 blinds.", Text(info, "MaximumBlinds"));
				Click(info.transform.Find("CloseButton").GetComponent<ButtonEventHandler>());
				Assert.False(info.gameObject.activeSelf);

				// The camera asks to connect to Facebook first.
				Click(screen.transform.Find("NewButtonGroup/Group_RightIcons/Button_Camera").GetComponent<ButtonEventHandler>());
				game.Shown<ConnectToFacebookPopupView>().CloseWithButton();

				// Logout from the menu's settings leaves the table.
				GameServer.Session session = game.Server.SessionOf(Me(game));
				Assert.NotNull(game.Server.TableOf(session));
				Click(screen.transform.Find("GameMenuPopup/SettingsButton").GetComponent<ButtonEventHandler>());
				SettingsPopupView settings = game.Shown<SettingsPopupView>();
				game.RunUntil(() => false, 0.1);
				Click(settings.transform.Find("SettingsScreenForeground/Button_Logout").GetComponent<ButtonEventHandler>());
				Assert.True(game.RunUntil(() => game.Server.TableOf(session) == null));
				Assert.Null(GameModel.instance.Table);
				Assert.Equal(TeenPattiSceneManager.SCREEN_LOGIN, GameView.CurrentScreen);
			}
		}
	}
}
