/*
 * Runs the strip of popups under the table, and shows at most one group at a time because every
 * Show entry point first calls HideAll. Awake finds the scene's GameView, GameModel and
 * EventDispatcher and caches the child labels by path, so the public methods must not run before
 * Awake. ShowWinner fills the winner and pot labels. ShowPopup checks whether this player's chips
 * have fallen to the low-chip threshold. ResetCycle puts all four group numbers back in the
 * available list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TableBottomPopup : MonoBehaviour {
	/// <summary>
	/// The low-chip threshold is this times the table boot. For example, a boot of 100 gives a
	/// threshold of 5000 chips.
	/// </summary>
	private readonly int BOOT_MULTIPLIER_FOR_LOW_CHIPS = 50;
	
	private EventDispatcher eventDispatcher;
	private GameModel gameModel;
	private GameView gameView;

	private List<GameObject> groupObjects = new List<GameObject>();

	private GameObject group_winner;
	private UILabel label_winnerName;
	private UILabel label_potAmount;

	private UILabel label_saleTimeLeft;

	private List<int> availableGroups = new List<int>() { 0, 1, 2, 3 };
	private int[] groupNumbers = new int[] { 0, 1, 2, 3 };

	private void Awake () {
		gameView = FindObjectOfType<GameView>();
		gameModel = FindObjectOfType<GameModel>();
		eventDispatcher = FindObjectOfType<EventDispatcher>();

		group_winner = transform.FindChild("Group_WinningPlayer").gameObject;
		label_winnerName = group_winner.transform.FindChild("Label_WinnerName").GetComponent<UILabel>();
		label_potAmount = group_winner.transform.FindChild("Label_PotValue").GetComponent<UILabel>();

		label_saleTimeLeft = transform.FindChild("Group_Sale/Label_TimeLeft").GetComponent<UILabel>();
		
		// Everything starts hidden, so nothing shows until a Show method is called.
		HideAll();
	}

	public void ShowWinner (string winnerName, long potAmount, bool isThisPlayer) {
		HideAll();
		// The "S" is added only when the winner is another player, which gives "NAME WINS" for
		// others and "NAME WIN" for this player. The name is upper-cased first.
		label_winnerName.text = string.Format("{0} WIN" + (!isThisPlayer ? "S" : string.Empty), winnerName.ToUpper());
		label_potAmount.text = string.Format("[-Star-] POT VALUE {0} [-Star-]", UIHudHandler.ReturnPrettyChipsString(potAmount));
		group_winner.gameObject.SetActive(true);
	}

	public void ResetCycle () {
		// Clearing before AddRange means a reset never leaves duplicate entries, whatever the list
		// held before.
		availableGroups.Clear();
		availableGroups.AddRange(groupNumbers);
	}

	public void ShowPopup () {
		HideAll();
		// The null checks run before any dereference. The test is inclusive, so chips exactly
		// equal to boot times 50 count as low.
		if (gameModel.ThisPlayer != null && gameModel.Table != null && gameModel.ThisPlayer.PlayerInfo.chips <= (gameModel.Table.GameConfig.boot * BOOT_MULTIPLIER_FOR_LOW_CHIPS)) {
			ShowLowOnChips();
		}
	}

	private void FixedUpdate () {
	}

	public void ShowInviteFriends () {
	}

	public void ShowBuyGifts () {
	}

	public void ShowBuyThemes () {
	}

	public void ShowLowOnChips () {
	}

	public void ShowSale () {
	}

	public void HideAll () {
		// The winner group is not in groupObjects, so it has to be hidden on its own.
		group_winner.SetActive(false);
		foreach (GameObject go in groupObjects) {
			go.SetActive(false);
		}
	}
}
