// Rules that rest on the game code's own mended types: the settings toggles are kept for the next
// launch through MyPlayerPrefs.
using UnityEngine;
using Xunit;

namespace TeenPatti.Tests
{
	public class GameCodeTests
	{
		[Fact]
		public void SettingsTogglesAreKeptForTheNextLaunch()
		{
			Engine.Reset(true);
			SettingsManager.LoadSettings();
			Assert.True(SettingsManager.IsChatOn);

			SettingsManager.SetIsChatOn(false);
			// A new launch: the engine starts anew with the saved prefs, and the game loads them.
			Engine.Reset(false);
			SettingsManager.LoadSettings();

			Assert.False(SettingsManager.IsChatOn);
			Assert.True(SettingsManager.IsVibrateOn);
		}
	}
}
