/// <summary>
/// Contract for a player's on-screen view, bound to a PlayerModel. It exposes the dealt-card,
/// chip-stack and side-pot containers and starts the sequences for joining, betting, winning,
/// losing, side shows and packing.
/// </summary>
public interface PlayerViewBase
{
	PlayerModel playerModel { get; set; }

	DealCards.DealCardsContainer GetDealCards();
	void DoWinSequence(bool sideShow = false);
	void DoSideShowWinSequence();
	void DoSideShowLoseSequence();
	void DoLoseSequence();
	void DoSawCards();
	void UpdatePlayerView();
	void DoTurnPlayed(long bet);
	void DoJoinedTable();
	ChipStack GetPlayerChipStack();
	SidePotChipStack GetSidePotChipStack();
	void UpdateStatus();
	void ResetPlayer();
	void UpdatePlayerHand();
	void DoPacked();
	void ShowWinnersCrown(bool state);
	void UpdateGiftImage();
	void UpdateAvatarImage();
}
