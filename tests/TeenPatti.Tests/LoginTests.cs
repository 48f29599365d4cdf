// The login job: the game connects to the stand-in server, logs in as a guest and arrives in the
// lobby; and the version check that blocks an out-of-date client.
using BranoVex.Util;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace TeenPatti.Tests
{
	public class LoginTests
	{
		[Fact]
		public void GuestLoginArrivesInTheLobbyWithTheServersPlayer()
		{
			using (TestGame game = new TestGame())
			{
				Assert.True(game.RunUntil(() => GameView.CurrentScreen == TeenPattiSceneManager.SCREEN_PLAY_NOW));
				GameServer.Player player = game.Server.Players.Find(SystemInfo.deviceUniqueIdentifier);
				PlayNowScreenView playNow = Object.FindObjectOfType<PlayNowScreenView>();
				Assert.True(playNow.gameObject.activeInHierarchy);

				// The chip and gold labels count up to the player's amounts over a few frames.
				game.RunUntil(() => playNow.label_chips.text == NumberUtil.FormatChips(player.Chips) && playNow.label_gold.text == player.Gold.ToString());
				Assert.Equal(NumberUtil.FormatChips(player.Chips), playNow.label_chips.text);
				Assert.Equal(player.Gold.ToString(), playNow.label_gold.text);
				Assert.Equal(player.Name, GameObject.Find("ProfileWidgetNameLabel").GetComponent<UILabel>().text);
				Assert.Equal("Level 1", GameObject.Find("Label_PlayNowLevel").GetComponent<UILabel>().text);

				PlayerModel thisPlayer = GameModel.instance.ThisPlayer;
				Assert.Equal(player.Id, thisPlayer.PlayerInfo.uniqueId);
				Assert.Equal(player.Name, thisPlayer.PlayerInfo.userName);
				Assert.Equal(player.Chips, thisPlayer.PlayerInfo.chips);
				Assert.Equal(player.Gold, thisPlayer.Gold);
				Assert.Equal(1, thisPlayer.Level);
				// No device country here: the login falls back to IN and sends it as its short.
				Assert.Equal((short)TeenPatti.Util.CountryCode.IN, game.Server.SessionOf(player).CountryCode);
			}
		}

		[Fact]
		public void OutOfDateClientIsToldSoAndDoesNotLogIn()
		{
			using (TestGame game = new TestGame(server => server.MinClientVersion = 1))
			{
				InformationPopupView popup = null;
				Assert.True(game.RunUntil(() => (popup = Object.FindObjectOfType<InformationPopupView>()) != null
					&& popup.gameObject.activeInHierarchy));
				Assert.Equal("Out of date!", popup.transform.FindChild("TopLabel").GetComponent<UILabel>().text);

				game.RunUntil(() => false, 2);
				Assert.Null(game.Server.Players.Find(SystemInfo.deviceUniqueIdentifier));
				Assert.Null(GameModel.instance.ThisPlayer.PlayerInfo);
				Assert.NotEqual(TeenPattiSceneManager.SCREEN_PLAY_NOW, GameView.CurrentScreen);
			}
		}
	}
}
