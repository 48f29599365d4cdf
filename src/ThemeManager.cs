/*
 * Keeps the theme list from the server, keyed by id, and answers lookups from it. Each received
 * list replaces the stored one and raises OnThemeListPopulated. Purchase events mark a stored
 * theme as bought, and ids not in the list resolve to a built-in default theme.
 */
using UnityEngine;
using System.Collections.Generic;
using TeenPatti.Network.Packets;
using System.Linq;

public class ThemeManager : MonoBehaviour
{
	Dictionary<int, ThemePacketData> themeInfo = new Dictionary<int, ThemePacketData>();
	private GameModel gameModel;
	private EventDispatcher eventDispatcher;

	public System.Action OnThemeListPopulated;

	ThemePacketData defaultTheme;
 
	void Awake()
	{
		gameModel = FindObjectOfType<GameModel>();
		eventDispatcher = FindObjectOfType<EventDispatcher>();

		defaultTheme = new ThemePacketData()
		{
			id = 1,
			purchased = true,
			requiredLevel = 1,
			name = "Garage",
		};

		eventDispatcher.OnThemesListReceived += (ThemePacketData[] themes) => 
		{
			themeInfo.Clear();

			foreach (ThemePacketData theme in themes)
			{
				// Free themes are treated as purchased once the player's level reaches their
				// required level.
				if (theme.cost == 0 && theme.requiredLevel <= gameModel.ThisPlayer.Level )
				{
					theme.purchased = true;
				}

				// A repeated id in one list keeps the later entry.
				if (!themeInfo.ContainsKey(theme.id))
				{
					themeInfo.Add(theme.id, theme);
				}
				else 
				{
					themeInfo[theme.id] = theme;
				}
			}

			if (OnThemeListPopulated != null)
			{
				OnThemeListPopulated();
			}
		};

		eventDispatcher.OnThemePurchasedEvent += (int themeId)  => 
		{
			// The id must already be in the list, since the indexer throws for a missing key.
			themeInfo[themeId].purchased = true;
		};
	}

	public void GetThemeImageById(int id, System.Action<Texture> onLoaded, bool showDefault = false)
	{
		// Unlike GetThemeDataWithId, this does not fall back to the default theme for an unknown
		// id.
		AssetBundleManager.instance.GetTheme(themeInfo[id], onLoaded, showDefault);
	}

	public int GetThemesCount()
	{
		return themeInfo.Count;
	}

	public ThemePacketData[] GetAllThemeData()
	{
		return themeInfo.Values.ToArray();
	}

	public ThemePacketData GetThemeDataWithId(int id)
	{
		if (themeInfo.ContainsKey(id))
		{
			return themeInfo[id];
		}

		// Unknown ids, including any asked for before a list arrives, get the default theme
		// created in Awake.
		return defaultTheme;
	}
}
