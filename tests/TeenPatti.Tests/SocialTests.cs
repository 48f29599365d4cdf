// The social jobs: a player's profile (block, report), the leaderboard, friends (list, online
// states, invitations, removal), joining a friend's game and game requests, server notifications
// and popups.
// The stand-in server's players Asha (11) and Ravi (12) are each new player's friends and online;
// Kiran (13) is neither.
using System.Linq;
using TeenPatti.ClientActions;
using TeenPatti.Friends;
using TeenPatti.Network.Packets;
using TeenPatti.Notification;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TeenPatti.Tests.TestGame;

namespace TeenPatti.Tests
{
	/// <summary>
	/// Each test builds its own TestGame in a using block, so Dispose closes the client connection,
	/// stops the server and resets the engine before the next test starts; the constructor also
	/// resets several of the game's statics, so screens and login flags do not carry over between
	/// tests.
	/// </summary>
	public class SocialTests
	{
		/// <summary>
		/// Unique ids of the server's seeded players, compared against FriendInfo.UniqueId,
		/// leaderboard rows and the abuse-report pairs the server records.
		/// </summary>
		private const long Asha = 11, Ravi = 12, Kiran = 13;

		/// <summary>
		/// Hides TestGame.InLobby: besides the play-now screen, it also waits until the friends
		/// list holds both seeded friends, so tests that read Friends or friend rows do not run
		/// before the friends reply arrives. It uses RunUntil's default 20-second limit, and a
		/// timeout fails the assertion instead of returning a half-loaded game.
		/// </summary>
		private static TestGame InLobby()
		{
			TestGame game = new TestGame();
			Assert.True(game.RunUntil(() => GameView.CurrentScreen == TeenPattiSceneManager.SCREEN_PLAY_NOW && GameModel.instance.ThisPlayer.Friends.Count == 2));
			return game;
		}




		/// <summary>
		/// Looked up again on every read, so it always finds the EventDispatcher of the current
		/// engine after Engine.Reset; calls through it send the client's requests without pressing
		/// any button.
		/// </summary>
		private static EventDispatcher Dispatcher
		{
			get { return Object.FindObjectOfType<EventDispatcher>(); }
		}

		/// <summary>
		/// Read from the model on each use rather than stored, so it always gives the id of the
		/// player logged in to the current game.
		/// </summary>
		private static long Me
		{
			get { return GameModel.instance.ThisPlayer.PlayerInfo.uniqueId; }
		}

		/// <summary>
		/// Shown waits up to 10 seconds for the popup, then the labels must match exactly. Hiding
		/// it afterwards matters: Shown returns the first active ErrorPopupView, so a popup left
		/// open would satisfy the next AssertError at once with stale text.
		/// </summary>
		private static void AssertError(TestGame game, string title, string message)
		{
			ErrorPopupView error = game.Shown<ErrorPopupView>();
			Assert.Equal(title, Text(error, "TopLabel"));
			Assert.Equal(message, Text(error, "CentreLabel"));
			error.Hide();
		}

		[Fact]
		public void ProfileShowsThePlayersStatsAndWhetherTheyAreBlocked()
		{
			using (TestGame game = InLobby())
			{
				GameView gameView = Object.FindObjectOfType<GameView>();
				gameView.ShowProfilePopup(Ravi);
				ProfilePopupView profile = game.Shown<ProfilePopupView>();
				// Polling the name label until it reads Ravi shows that the profile reply has
				// arrived; the labels after it are read once without polling, so they must be
				// filled no later than the name.
				Assert.True(game.RunUntil(() => GameObject.Find("ProfileNameLabel").GetComponent<UILabel>().text == "Ravi", 5));
				Assert.Equal("31/80", GameObject.Find("ProfileHandsWonLabel").GetComponent<UILabel>().text);
				// The expectation uses the same N0 formatting as the label, so it matches under
				// the test's culture (for example "91,000 Chips" with comma grouping).
				Assert.Equal(string.Format("{0:N0} Chips", 91000), GameObject.Find("ProfileLargestPotLabel").GetComponent<UILabel>().text);
				Assert.Equal("Level 2", Text(profile, "ProfileValues/Sprite_LevelProgressBg/ProfileLevelLabel"));
				Assert.Equal("ID: 12", Text(profile, "Label_Id"));
				Assert.Equal("Block", Text(profile, "Button_Block/Label_Block"));

				// Blocking and unblocking with the profile's button; the next profile of that player,
				// once loaded, shows what the server keeps.
				ButtonEventHandler block = profile.transform.Find("Button_Block").GetComponent<ButtonEventHandler>();
				// profile and loading are kept from the first opening, so each pass relies on
				// ShowProfilePopup reusing the same popup object.
				GameObject loading = profile.transform.Find("ProfileLoadingCircle").gameObject;
				// The first click turns "Block" into "Unblock" and the second turns it back. Each
				// pass reopens the profile and waits for the loading circle to hide, so the second
				// label check reads the state the server stored, not just the button's local
				// change.
				foreach (string label in new[] { "Unblock", "Block" })
				{
					Click(block);
					Assert.Equal(label, Text(profile, "Button_Block/Label_Block"));
					profile.Hide();
					gameView.ShowProfilePopup(Ravi);
					Assert.True(game.RunUntil(() => !loading.activeSelf, 5));
					Assert.Equal(label, Text(profile, "Button_Block/Label_Block"));
				}

				// The popup is checked first. The server's AbuseReports is then polled for a
				// [reporter, reported] pair, because the request can reach the server after the
				// popup shows.
				Dispatcher.ReportAbuse(Ravi);
				AssertError(game, "Reported Player", "You have successfully reported this player for inappropriate behaviour and it will be reviewed, thank you");
				Assert.True(game.RunUntil(() => game.Server.AbuseReports.Any(r => r[0] == Me && r[1] == Ravi), 5));
			}
		}

		[Fact]
		public void LeaderboardTabsShowTheirBoardRankedAndFriendsOnlyIsRankedHere()
		{
			using (TestGame game = InLobby())
			{
				Click(GameObject.Find("Button_Leaderboard").GetComponent<ButtonEventHandler>());
				LeaderboardPopupView board = game.Shown<LeaderboardPopupView>();

				// The first tab: total chips over every player the server knows, richest first.
				Assert.True(game.RunUntil(() => board.Rows[0].PlayerName.text == "Asha", 5));
				Assert.Equal("Total Chips", board.dataTypeLabel.text);
				// There are exactly three tabs, and only the first shows as pressed.
				Assert.Equal(new[] { true, false, false }, board.leaderboardTabs.Select(t => t.ButtonGraphics.isPressed));
				Assert.Equal("TabPressed", board.leaderboardTabs[0].Button.GetComponent<UISprite>().spriteName);
				Assert.Equal(new[] { "#1", "#2", "#3", "#4" }, board.Rows.Take(4).Select(r => r.RankLabel.text));
				// The server knows four players (the three seeded ones and this player), so the
				// fifth row stays inactive.
				Assert.False(board.Rows[4].gameObject.activeSelf);
				// The rank comes from the row list's position: a row at index 2 gives "#3". The
				// pinned entry for this player must show the same rank.
				int myRank = board.Rows.ToList().FindIndex(r => r.UniqueId == Me) + 1;
				Assert.Equal("#" + myRank, board.ThisPlayerEntry.RankLabel.text);

				// The biggest pot tab: Ravi 91,000, Asha 48,000, Kiran 2,500, the new player none.
				Click(board.leaderboardTabs[1].Button);
				Assert.True(game.RunUntil(() => board.Rows[0].PlayerName.text == "Ravi", 5));
				Assert.Equal(new[] { false, true, false }, board.leaderboardTabs.Select(t => t.ButtonGraphics.isPressed));
				Assert.Equal(new[] { "Ravi", "Asha", "Kiran" }, board.Rows.Take(3).Select(r => r.PlayerName.text));
				Assert.Equal(string.Format("{0:N0}", 91000), board.Rows[0].DetailLabel.text);
				// This player has no biggest pot, so it ranks last of the four players.
				Assert.Equal("#4", board.ThisPlayerEntry.RankLabel.text);

				// Friends only: the player and the friends, ranked on the client.
				board.transform.Find("Checkbox_FriendsOnly").GetComponent<UIToggle>().value = true;
				// With the toggle on, the pot ranking keeps Ravi at 91,000 and Asha at 48,000,
				// drops Kiran, and puts this player last. That leaves three rows, so the fourth
				// row is hidden and the player is third.
				Assert.True(game.RunUntil(() => !board.Rows[3].gameObject.activeSelf && board.Rows[2].UniqueId == Me, 5));
				Assert.Equal(new[] { "Ravi", "Asha" }, board.Rows.Take(2).Select(r => r.PlayerName.text));
				Assert.Equal("#3", board.ThisPlayerEntry.RankLabel.text);
			}
		}

		[Fact]
		public void FriendsListOnlineStatesInvitationsAndRemoval()
		{
			using (TestGame game = InLobby())
			{
				PlayerModel me = GameModel.instance.ThisPlayer;
				Click(GameObject.Find("Button_GreenFriends").GetComponent<ButtonEventHandler>());
				InviteFriendsView friendsView = game.Shown<InviteFriendsView>();
				FriendItemView[] rows = null;
				// rows is assigned inside the lambda, so it holds the array from the poll that
				// succeeded.
				Assert.True(game.RunUntil(() => (rows = friendsView.GetComponentsInChildren<FriendItemView>()).Length == 2, 5));
				// The rows are sorted before comparing because the test does not fix the order in
				// which the rows appear.
				Assert.Equal(new[] { "Asha", "Ravi" }, rows.Select(r => r.Label_profileName.text).OrderBy(n => n));
				FriendItemView ravi = rows.Single(r => r.FriendInfo.UniqueId == Ravi);
				Assert.Equal("OnlineDotBg", ravi.Sprite_onlineStatus.spriteName);

				game.Server.SetOnline(Ravi, false);
				// The test waits on the model, then reads the sprite without waiting, so the row
				// must already show offline once the model does.
				Assert.True(game.RunUntil(() => !me.Friends[Ravi].online, 5));
				Assert.Equal("OfflineDotBg", ravi.Sprite_onlineStatus.spriteName);

				// Kiran's invitation is a notification, shown on the lobby's widget; declining it
				// there keeps them apart.
				game.Server.InviteFriend(Kiran, Me);
				Assert.True(game.RunUntil(() => NotificationsManager.Instance.AllNotifications.Count == 1, 5));
				Assert.Equal(NotificationModel.RequestTypes.FRIEND_REQUEST, NotificationsManager.Instance.AllNotifications[0].RequestType);
				Assert.Equal("Friend Request", GameObject.Find("NotificationsWidgetTypeLabel").GetComponent<UILabel>().text);
				Click(GameObject.Find("NotificationsWidgetNoButton").GetComponent<ButtonEventHandler>());
				// Declining clears the notification locally at once. The RunUntil(() => false,
				// 0.3) call then only pumps frames for 0.3 seconds, giving the decline time to
				// reach the server before AreFriends is checked; its false result is ignored.
				Assert.Empty(NotificationsManager.Instance.AllNotifications);
				game.RunUntil(() => false, 0.3);
				Assert.False(game.Server.AreFriends(Me, Kiran));

				// Inviting Kiran: the stand-in accepts, and the client says so.
				Dispatcher.SendFriendInvitation(Kiran);
				Assert.True(game.RunUntil(() => me.Friends.ContainsKey(Kiran), 5));
				Assert.True(game.RunUntil(() => GameObject.Find("GameNotificationPopup").transform.Find("Group_Client/Label_Message").GetComponent<UILabel>().text == "Kiran accepted your friend request.", 5));

				// Removing Kiran from the row, confirmed; then Asha removes the player.
				friendsView.Hide();
				// The view is closed and reopened so its list is rebuilt and includes the newly
				// added Kiran.
				Object.FindObjectOfType<GameView>().ShowInviteFriends("playwithfriends");
				FriendItemView kiran = null;
				Assert.True(game.RunUntil(() => (kiran = friendsView.GetComponentsInChildren<FriendItemView>().SingleOrDefault(r => r.FriendInfo.UniqueId == Kiran)) != null, 5));
				Click(kiran.Button_remove);
				ErrorPopupView confirm = game.Shown<ErrorPopupView>();
				// After Yes, the model and the row change within the click itself, so they are
				// asserted at once; only the server side is polled.
				Click(confirm.transform.Find("YesButton"));
				Assert.False(me.Friends.ContainsKey(Kiran));
				Assert.False(kiran.gameObject.activeSelf);
				Assert.True(game.RunUntil(() => !game.Server.AreFriends(Kiran, Me), 5));
				// A search does not bring the removed row back.
				Submit(friendsView.transform.Find("Group_PlayWithFriends/SearchFilter").GetComponent<UIInput>(), "i");
				Assert.False(kiran.gameObject.activeSelf);
				Assert.Equal(Ravi, friendsView.GetComponentsInChildren<FriendItemView>().Single().FriendInfo.UniqueId);

				// The removal starts on the server and reaches the client as a push, so the model
				// is polled.
				game.Server.RemoveFriend(Asha, Me);
				Assert.True(game.RunUntil(() => !me.Friends.ContainsKey(Asha), 5));
			}
		}

		[Fact]
		public void JoiningAFriendsGameDependsOnWhereTheFriendIs()
		{
			using (TestGame game = InLobby())
			{
				// Asha is seated at a table, so her row offers Join; Ravi and Kiran are not.
				game.Server.StartPlaying(Asha);
				Click(GameObject.Find("Button_GreenFriends").GetComponent<ButtonEventHandler>());
				InviteFriendsView friendsView = game.Shown<InviteFriendsView>();
				FriendItemView asha = null;
				Assert.True(game.RunUntil(() => (asha = friendsView.GetComponentsInChildren<FriendItemView>().SingleOrDefault(r => r.FriendInfo.UniqueId == Asha)) != null, 5));
				Assert.True(asha.Button_join.gameObject.activeInHierarchy);

				// Ravi is online in the lobby; Kiran is offline.
				Dispatcher.JoinOthersGame(Ravi);
				AssertError(game, "Error joining Table", "Sorry, that user is not currently at a table");
				Dispatcher.JoinOthersGame(Kiran);
				AssertError(game, "Error joining Table", "Sorry, that user is not currently online");

				Click(asha.Button_join);
				// Joining a table loads the game screen, so the wait here is up to 10 seconds.
				Assert.True(game.RunUntil(() => GameView.CurrentScreen == TeenPattiSceneManager.SCREEN_GAME && GameModel.instance.Table != null, 10));
				Assert.Contains(GameModel.instance.Table.Players, p => p.PlayerInfo.uniqueId == Asha);

				// At a table the rows offer a checkbox to pick friends rather than Join.
				Object.FindObjectOfType<GameView>().ShowInviteFriends("playwithfriends");
				// The asha row is reused from the earlier opening; at a table it shows the
				// checkbox instead of Join.
				Assert.True(game.RunUntil(() => friendsView.gameObject.activeInHierarchy && asha.Toggle_checkbox.gameObject.activeInHierarchy, 5));
				Assert.False(asha.Button_join.gameObject.activeInHierarchy);
			}
		}

		[Fact]
		public void GameRequestsAreCountedListedDeclinedAndAccepted()
		{
			using (TestGame game = InLobby())
			{
				// StartPlaying returns Asha's table, and its Id is what every request below refers
				// to.
				long table = game.Server.StartPlaying(Asha).Id;
				game.Server.SendGameRequest(Asha, Me, table);
				Assert.True(game.RunUntil(() => NotificationsManager.Instance.AllNotifications.Count == 1, 5));
				// The game screen's requests button counts them (the screen is loaded, not shown).
				Transform screen = Object.FindObjectOfType<TeenPattiSceneManager>().GetScreenView<GameScreenView>().transform;
				// The climb goes to the root because the requests label may sit outside the screen
				// view's own subtree. GetComponentsInChildren(true) includes inactive objects,
				// which are needed because the screen is not shown.
				while (screen.parent != null)
				{
					screen = screen.parent;
				}
				UILabel requests = screen.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "GameScreenRequestsLabel");
				Assert.Equal("Requests (1)", requests.text);

				Object.FindObjectOfType<GameView>().ShowNotificationsPopup(true);
				NotificationsPopupView popup = game.Shown<NotificationsPopupView>();
				NotificationItem item = null;
				Assert.True(game.RunUntil(() => (item = popup.GetComponentsInChildren<NotificationItem>().FirstOrDefault()) != null, 5));
				Assert.Equal("Game Request", item.RequestType.text);
				Assert.Equal("Asha", item.PlayerName.text);
				Assert.Equal("Boot Value: 100", item.BootValue.text);

				Click(item.NoButton);
				Assert.Empty(NotificationsManager.Instance.AllNotifications);
				// The notification list empties inside the click, while the popup closes over
				// later frames.
				Assert.True(game.RunUntil(() => !popup.gameObject.activeSelf, 5));

				// Ravi is not at Asha's table: accepting his request for it fails.
				game.Server.SendGameRequest(Ravi, Me, table);
				Assert.True(game.RunUntil(() => NotificationsManager.Instance.AllNotifications.Count == 1, 5));
				// This accepts through the manager, without any UI. The join fails because Ravi
				// has no seat at that table.
				NotificationsManager.Instance.AcceptNotificationAtIndex(0);
				AssertError(game, "Error joining game", "The table you are trying to join no longer exists.");

				// Asha's request accepted on the lobby's widget: the player is seated at her table.
				game.Server.SendGameRequest(Asha, Me, table);
				Assert.True(game.RunUntil(() => NotificationsManager.Instance.AllNotifications.Count == 1, 5));
				Assert.Equal("Boot Value: 100", GameObject.Find("NotificationsWidgetDescriptionLabel").GetComponent<UILabel>().text);
				Click(GameObject.Find("NotificationsWidgetYesButton").GetComponent<ButtonEventHandler>());
				Assert.Empty(NotificationsManager.Instance.AllNotifications);
				Assert.True(game.RunUntil(() => GameView.CurrentScreen == TeenPattiSceneManager.SCREEN_GAME && GameModel.instance.Table != null, 10));
				// Being seated is confirmed by the table id matching the one the request named.
				Assert.Equal(table, GameModel.instance.Table.Id);
			}
		}

		[Fact]
		public void ServerNotificationsShowOneAfterAnother()
		{
			using (TestGame game = InLobby())
			{
				Transform popup = GameObject.Find("GameNotificationPopup").transform;
				game.Server.Notify(Me, "Hello", "Welcome back!", NotificationStyle.NORMAL);
				game.Server.Notify(Me, "Server Update", "Back in five minutes", NotificationStyle.ADMIN);
				// Both messages are queued before any frame runs, so the order they appear in
				// comes from the client's queue.
				Assert.True(game.RunUntil(() => Text(popup, "Group_Client/Label_Message") == "Welcome back!", 5));
				Assert.True(popup.Find("Group_Client").gameObject.activeSelf);
				Assert.Equal("", Text(popup, "Group_Server/Label_Title"));

				// The admin message waits until the first has shown for its five seconds.
				Assert.True(game.RunUntil(() => Text(popup, "Group_Server/Label_Title") == "Server Update", 10));
				Assert.Equal("Back in five minutes", Text(popup, "Group_Server/Label_Message"));
				Assert.True(popup.Find("Group_Server").gameObject.activeSelf);

				// A generic popup shows with its image from the content server (at half its 800x480
				// size) and its button, which follows its link; one whose image is not there never shows.
				ClientActionLinkInfo link = new ClientActionLinkInfo { type = ClientActionLinkType.OPEN_URL, parameters = new[] { "https://cardgame.example/sale" } };
				game.Server.DisplayPopups(Me, new GenericPopupInfo { image = "sale.png", buttons = new[] { new GenericPopupButton { width = 200, height = 60, text = "See the sale", link = link } } },
					new GenericPopupInfo { image = "news.png", buttons = new GenericPopupButton[0] });
				GenericPopupView generic = game.Shown<GenericPopupView>();
				// The image is shown at half its 800-pixel width, which gives 400.
				Assert.Equal(400, generic.transform.Find("Sprite_ImageBg").GetComponent<UITexture>().width);
				// Only a button that is a direct child of the popup counts, so any handler nested
				// deeper is excluded.
				ButtonEventHandler button = generic.GetComponentsInChildren<ButtonEventHandler>().Single(b => b.transform.parent == generic.transform);
				Assert.Equal("See the sale", Text(button, "Label_Text"));
				Click(button);
				Assert.Contains("https://cardgame.example/sale", Application.openedURLs);
				// After the click, frames are pumped for one second. The popup must then be
				// inactive, because news.png has no image and its popup never appears.
				game.RunUntil(() => false, 1);
				Assert.False(generic.gameObject.activeInHierarchy);
			}
		}
	}
}
