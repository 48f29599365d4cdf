/*
 * Groups references to the avatar, theme, private table, gift, dealer, level-up and sweepstakes
 * managers, so other components can reach them through one object.
 */
using UnityEngine;
using TeenPatti.Network.Packets;

public class DataManager : MonoBehaviour
{
	public AvatarManager AvatarManager;
	public ThemeManager ThemeManager;
	public PrivateTablesManager PrivateTablesManager;
	public GiftManager GiftsManager;
	public DealerManager DealerManager;
	public LevelUpDataManager LevelUpManager;
	public SweepStakesManager SweepStakesManager;
}
