// Starts the game the way host/ does, against the stand-in game server run in the test on a free
// loopback port, and pumps the engine's frames with a bounded real-time wait.
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Assets.Scripts.Network;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace TeenPatti.Tests
{
	public sealed class TestGame : IDisposable
	{
		public readonly GameServer.Server Server = new GameServer.Server();

		/// <param name="configure">Settings for the server before it starts.</param>
		public TestGame(Action<GameServer.Server> configure = null)
		{
			Engine.Reset(true);
			// A new process starts with the game's statics at their defaults.
			TeenPattiSceneManager.ScreensLoaded = false;
			TeenPattiSceneManager.ScreenLoadinProgress = 0;
			EventDispatcherV2.HasConnectedBefore = false;
			EventDispatcherV2.LoggedInWithFacebook = false;
			LoginScreenView.HasConnectedToServer = false;
			PlayNowScreenView.IsLoggedInWithFacebook = false;
			GameView.CurrentScreen = null;
			if (configure != null)
			{
				configure(Server);
			}
			Server.Start(0);
			Boot.Start("127.0.0.1", Server.Port);
		}

		/// <summary>A game started and logged in: the lobby with the server's player.</summary>
		public static TestGame InLobby(Action<GameServer.Server> configure = null)
		{
			TestGame game = new TestGame(configure);
			Assert.True(game.RunUntil(() => GameView.CurrentScreen == TeenPattiSceneManager.SCREEN_PLAY_NOW && GameModel.instance.ThisPlayer.PlayerInfo != null));
			return game;
		}

		/// <summary>Runs frames until condition holds or the real-time limit passes.</summary>
		public bool RunUntil(Func<bool> condition, double seconds = 20)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (watch.Elapsed.TotalSeconds < seconds)
			{
				Engine.Frame();
				if (condition())
				{
					return true;
				}
				Thread.Sleep(2);
			}
			return false;
		}

		/// <summary>Runs frames until a view of that type is active; gives it.</summary>
		public T Shown<T>(double seconds = 10) where T : Component
		{
			T view = null;
			Assert.True(RunUntil(() => (view = Object.FindObjectOfType<T>()) != null && view.gameObject.activeInHierarchy, seconds));
			return view;
		}

		/// <summary>What the user's tap on a button does.</summary>
		public static void Click(Component button)
		{
			button.SendMessage("OnClick");
		}

		/// <summary>Types the text in the input and submits it, as NGUI does on Enter.</summary>
		public static void Submit(UIInput input, string text)
		{
			input.value = text;
			typeof(EventDelegate).GetMethod("Execute", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { input.onSubmit });
		}

		public static string Text(Component view, string path)
		{
			return view.transform.Find(path).GetComponent<UILabel>().text;
		}

		public void Dispose()
		{
			ConnectionManager.instance.CloseConnection();
			Server.Stop();
			Engine.Reset(true);
		}
	}
}
