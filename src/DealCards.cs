/*
 * Animates dealing card backs from each seat's center card out to that seat's card slots.
 * DealCardsContainer records each slot's world position and rotation when the slot is registered.
 * Deal can then snap a card to the center and tween it back to that recorded pose. Deal first sets
 * the card-back sprite for the game type, then tweens one card per selected seat per round,
 * staggering the cards by 0.1 seconds. A final do-nothing tween on this object times the
 * onComplete callback to fire after the last card lands.
 */
using UnityEngine;
using TeenPatti.Network.Packets;

public class DealCards : MonoBehaviour 
{
	
	public class DealCardsContainer
	{
		public GameObject centerCard;
		public GameObject[] playerCards;

		/// <summary>
		/// Resting poses captured by SetPlayerCard. Deal uses them as tween targets after moving
		/// each card to the center.
		/// </summary>
		private Vector3[] playerCardsPositions;
		private Quaternion[] playerCardsRotations;

		public DealCardsContainer(GameObject centerCard)
		{
			this.centerCard = centerCard;
			playerCards = new GameObject[4];
			playerCardsPositions = new Vector3[4];
			playerCardsRotations = new Quaternion[4];
		}

		/// <summary>
		/// Call this for a slot before Deal uses it. It records the card's current world pose as
		/// that slot's destination, so it must run while the card is still in its laid-out place.
		/// </summary>
		public void SetPlayerCard(int position, GameObject playerCard)
		{
			playerCards[position] = playerCard;
			playerCardsPositions[position] = playerCard.transform.position;
			playerCardsRotations[position] = playerCard.transform.rotation;
		}

		public Vector3 GetPlayerCardStartPosition(int position)
		{
			return playerCardsPositions[position];
		}

		public Quaternion GetPlayerCardStartRotation(int position)
		{
			return playerCardsRotations[position];
		}
		
		public void Show(bool state)
		{
			// Hides all four slots first, then shows only as many as the game type uses, for
			// example 3 for TEENPATTI. With state false every slot ends up hidden.
			foreach(GameObject card in playerCards)
			{
				card.SetActive(false);
			}
			
			int numCardsToDeal = GetNumCardsToDisplay();
			
			for(int i = 0; i < numCardsToDeal; i++)
			{
				playerCards[i].SetActive(state);
			}
		}
		
		public void ShowCenter(bool state)
		{
			centerCard.SetActive(state);
		}

		private int GetNumCardsToDisplay()
		{
			switch(GameModel.instance.GameType)
			{
				case TeenPatti.Game.TeenPattiGameType.TEENPATTI:
				case TeenPatti.Game.TeenPattiGameType.MUFLIS:
				case TeenPatti.Game.TeenPattiGameType.ROYAL_TEENPATTI:
					return 3;
				
				case TeenPatti.Game.TeenPattiGameType.IMAGINE_ONE:
					return 2;
				
				case TeenPatti.Game.TeenPattiGameType.BEST_OF_FOUR:
					return 4;
				default:
					// An unlisted game type returns -1, which makes the loop in Show run zero
					// times, so no cards are shown.
					return -1;
			}
		}
	}
	
	private GameModel gameModel;
	private AudioPlayer audioPlayer;

	void Awake()
	{
		gameModel = FindObjectOfType<GameModel>();
		audioPlayer = GameObject.Find("GameView").GetComponent<AudioPlayer>();
	}


	public void SetCardBacks(PlayerViewBase[] playerViewBases)
	{
		foreach(PlayerViewBase playerView in playerViewBases)
		{
			if(playerView != null)
			{
				// Royal TeenPatti uses the ROYALCARDBACK sprite on the center card and on every
				// slot. All other types use CARDBACK.
				playerView.GetDealCards().centerCard.GetComponent<UISprite>().spriteName = gameModel.GameType == TeenPatti.Game.TeenPattiGameType.ROYAL_TEENPATTI? "ROYALCARDBACK" : "CARDBACK";
				
				foreach(GameObject representation in playerView.GetDealCards().playerCards)
				{
					representation.GetComponent<UISprite>().spriteName = gameModel.GameType == TeenPatti.Game.TeenPattiGameType.ROYAL_TEENPATTI? "ROYALCARDBACK" : "CARDBACK";
				}
			}
		}
	}
	
	public void Deal(bool[] toDeal, PlayerViewBase[] playerViewBases, System.Action onComplete, bool rejoiningGame)
	{
		SetCardBacks(playerViewBases);
		
		int numCards = 0;
		// This counts cards per seat, not players: i indexes a seat's card slots and j indexes the
		// five seats.
		int playersToDealTo = 3; // for teenpatti
		if(GameModel.instance.GameType == TeenPatti.Game.TeenPattiGameType.BEST_OF_FOUR)
		{
			playersToDealTo = 4;
		}
		else if(GameModel.instance.GameType == TeenPatti.Game.TeenPattiGameType.IMAGINE_ONE)
		{
			playersToDealTo = 2;
		}
		
		// Slots are the outer loop and seats the inner one, so cards go out one per selected seat
		// per round. With 3 cards and seats 0 and 2 selected, the order is seat 0 card 0, seat 2
		// card 0, seat 0 card 1, and so on.
		for(int i = 0; i < playersToDealTo; i ++)
		{
			for(int j = 0; j < 5; j ++)
			{
				// toDeal and playerViewBases need at least five entries. Seats marked false are
				// skipped and do not add to the stagger.
				if(toDeal[j])
				{
					// These per-iteration copies make each tween callback capture this iteration's
					// seat and slot, not the shared loop variables.
					int localIndex = i;
					int localJ = j;
					
					Holoville.HOTween.TweenParms tweenParms = new Holoville.HOTween.TweenParms();
					
					playerViewBases[localJ].GetDealCards().playerCards[localIndex].SetActive(true);
					
					tweenParms.Prop("position", playerViewBases[localJ].GetDealCards().GetPlayerCardStartPosition(localIndex));
					tweenParms.Prop("rotation", playerViewBases[localJ].GetDealCards().GetPlayerCardStartRotation(localIndex));
					tweenParms.Ease(Holoville.HOTween.EaseType.EaseInOutSine);
					// Each card waits 0.1 seconds for every card dealt before it, or no time at
					// all when rejoining. For example, the sixth card dealt starts at 0.5 seconds.
					tweenParms.Delay((rejoiningGame ? 0.0f : 0.1f) * numCards);
					
					// Snaps the card to the center card's pose so that it flies from the center to
					// its recorded slot.
					playerViewBases[localJ].GetDealCards().playerCards[localIndex].transform.position = playerViewBases[localJ].GetDealCards().centerCard.transform.position;
					playerViewBases[localJ].GetDealCards().playerCards[localIndex].transform.rotation = playerViewBases[localJ].GetDealCards().centerCard.transform.rotation;
					
					tweenParms.OnStart(new Holoville.HOTween.Core.TweenDelegate.TweenCallback(()=>{
						playerViewBases[localJ].GetDealCards().playerCards[localIndex].transform.parent.gameObject.SetActive(true);
						playerViewBases[localJ].GetDealCards().playerCards[localIndex].SetActive(true);

						audioPlayer.PlayAudio("DealCardsOne", false, false, 0f);
					}));					
					tweenParms.OnComplete(new Holoville.HOTween.Core.TweenDelegate.TweenCallback(()=>{
						// The center card hides when the first of that seat's cards lands. Later
						// cards already had their start pose set above, so they still fly from the
						// same spot.
						playerViewBases[localJ].GetDealCards().centerCard.SetActive(false);
					}));
					
					Holoville.HOTween.HOTween.To (playerViewBases[localJ].GetDealCards().playerCards[localIndex].transform, (rejoiningGame ? 0 : 0.5f), tweenParms);
					
					numCards ++;
				}
			}
		}
		
		Holoville.HOTween.TweenParms tween = new Holoville.HOTween.TweenParms();
		
		// Tweens this object to its own current position, so nothing visibly moves. The tween
		// serves only as a timer for onComplete.
		tween.Prop("position", this.transform.position);
		tween.Ease(Holoville.HOTween.EaseType.EaseInOutSine);
		// This parses as rejoiningGame ? 0 : 0.1 * numCards. With 6 cards, the marker starts at
		// 0.6 seconds and ends at 1.1 seconds, which is 0.1 seconds after the last card's tween
		// ends at 1.0 seconds.
		tween.Delay(rejoiningGame ? 0.0f : 0.1f * numCards);
		tween.AutoKill(true);
		
		tween.OnComplete(new Holoville.HOTween.Core.TweenDelegate.TweenCallback(()=>{
			onComplete();
			audioPlayer.PlayAudio("Bet", false, false, 0f);
		}));
		Holoville.HOTween.HOTween.To (transform, (rejoiningGame ? 0.0f : 0.5f), tween);
	}
}
