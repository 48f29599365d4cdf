/*
 * Result popup shown after rewards and Sit-n-Go finishes. Awake collects every direct child
 * carrying a FacebookSharePopupImage into a map keyed by its ImageType. ShowPopup and
 * ShowSngResult first switch all of those groups off, then turn on the one for the reward type
 * along with the shared main group, the chip label and the hand cards as that type calls for. A
 * big win waits four seconds in a coroutine before its image appears. Closing, by button or
 * Escape, also turns every image group off before hiding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TeenPatti;
using TeenPatti.Network.Packets;

using TeenPatti.Network;
using TeenPatti.StaticData;

namespace TeenPatti.Notification {
	public class FacebookSharePopupView : PopupView {

		public ButtonEventHandler ClosePopupButton;
		public ButtonEventHandler button_share;

		//------------------------------------------------------------------
		//------------------------------------------------------------------

		private Dictionary<GameRewardType, GameObject> _rewardGroups = new Dictionary<GameRewardType, GameObject>();

		//------------------------------------------------------------------
		//------------------------------------------------------------------

		private EventDispatcher eventDispatcher;
		private GameModel gameModel;
		private GameView gameView;

		private GameObject group_main;

		private CardView cardView;

		private UILabel label_chipsWon;
		private UISprite sprite_reward;

		private GameRewardType currentRewardType;

		//SNG

		private UILabel label_position;

		private ButtonEventHandler button_playAgain;

		//------------------------------------------------------------------
		//------------------------------------------------------------------

		protected override void Awake() {

			base.Awake();

			gameModel = FindObjectOfType<GameModel>();
			eventDispatcher = FindObjectOfType<EventDispatcher>();
			gameView = FindObjectOfType<GameView>();

			cardView = transform.FindChild("Cards").GetComponent<CardView>();

			group_main = transform.FindChild("Group_Main").gameObject;

			button_share = group_main.transform.Find("Button_Share").GetComponent<ButtonEventHandler>();

			label_chipsWon = transform.FindChild("Group_Main/Label_ChipsWon").GetComponent<UILabel>();

			sprite_reward = transform.FindChild("Group_Main/Sprite_Reward").GetComponent<UISprite>();

			label_position = transform.FindChild("Group_SngResult/Label_Position").GetComponent<UILabel>();

			button_playAgain = transform.FindChild("Group_SngResult/Button_PlayAgain").GetComponent<ButtonEventHandler>();

			// Only direct children are scanned; two children with the same ImageType make
			// Dictionary.Add throw an ArgumentException here in Awake.
			foreach (Transform t in this.transform) {

				FacebookSharePopupImage popupImage = t.GetComponent<FacebookSharePopupImage>();
				if (popupImage) {

					_rewardGroups.Add(popupImage.ImageType, popupImage.gameObject);
				}
			}

			gameView.RemoveCameraFromScreen(this.gameObject);

			ClosePopupButton.Clicked += OnClosePopup;

			button_share.Clicked += () => {
				
				eventDispatcher.PostScreenshot();
			};

			// The popup hides itself before the game view is asked for the Sit-n-Go setup screen.
			button_playAgain.Clicked += () => {

				Hide();

				gameView.ShowSitNGoSetup();
			};
		}

		//------------------------------------------------------------------
		//------------------------------------------------------------------

		private void Update() {
			
			if (Input.GetKeyDown(KeyCode.Escape)) {
				
				OnClosePopup();
			}
		}
		
		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		private void OnClosePopup() {
			
			// Deactivating each group runs its OnDisable, which stops that group's particles.
			foreach (GameObject popup in _rewardGroups.Values) {
				
				popup.SetActive(false);
			}
			
			Hide();
		}

		//------------------------------------------------------------------
		//------------------------------------------------------------------

		public override void Hide() {

			base.Hide();
		}

		//------------------------------------------------------------------
		//------------------------------------------------------------------

		public void ShowSngResult(byte position, CostType costType, long reward) {
			
			this.Show();
			
			this.cardView.Hide();

			foreach (GameObject popup in _rewardGroups.Values) {
				
				popup.SetActive(false);
			}

			button_share.gameObject.SetActive(false);
			group_main.SetActive(true);
			
			// The indexer needs a child tagged SNG_RESULT; without one this line throws
			// KeyNotFoundException.
			_rewardGroups[GameRewardType.SNG_RESULT].SetActive(true);
			
			// A zero or negative reward hides both the amount label and its sprite; otherwise the
			// label reads e.g. 1500 chips -> "1,500 CHIPS!", and any cost type other than CHIPS
			// prints GOLD.
			if (reward > 0) {
				label_chipsWon.text = string.Format("{0:n0} {1}!", reward, costType == CostType.CHIPS ? "CHIPS" : "GOLD");
				
				label_chipsWon.gameObject.SetActive(true);
				sprite_reward.gameObject.SetActive(true);
			}
			else {
				label_chipsWon.gameObject.SetActive(false);
				sprite_reward.gameObject.SetActive(false);
			}
			
			label_position.text = string.Format("{0}", position);
		}

		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		public void ShowPopup(GameRewardType imageType, long reward) {

			this.Show();

			// Share is offered only when a Facebook session is valid and the player has a positive
			// Facebook id; ShowSngResult always turns it off.
			button_share.gameObject.SetActive(FacebookCombo.isSessionValid() && gameModel.ThisPlayer.FacebookId > 0);

			if (reward > 0) {
				label_chipsWon.text = string.Format("{0:n0} CHIPS!", reward);

				label_chipsWon.gameObject.SetActive(true);
				sprite_reward.gameObject.SetActive(true);
			}
			else {
				label_chipsWon.gameObject.SetActive(false);
				sprite_reward.gameObject.SetActive(false);
			}

			currentRewardType = imageType;

			GameView.Instance.AudioPlayer.PlayAudio("LevelUp");

			foreach (GameObject popup in _rewardGroups.Values) {
				
				popup.SetActive(false);
			}
			
			// An imageType without a matching child leaves every group hidden and the card view
			// untouched.
			if (_rewardGroups.ContainsKey(imageType)) {
				
				//Check if bigwin
				if (imageType == GameRewardType.BIG_WIN) {
					
					//Hide cards for bigwin
					group_main.SetActive(false);

					// delay the call so we can see the effect of the winning hand
					GameModel.instance.StartCoroutine(ShowBigWinDelayedCo(_rewardGroups[imageType]));
				} 
				else {
					group_main.SetActive(true);
					_rewardGroups[imageType].SetActive(true);
				}
				
				// Cards from the player's last hand are shown for every type except BIG_WIN and
				// WIN_STREAK; a big win also fires the game view's particles.
				if (imageType != GameRewardType.BIG_WIN && imageType != GameRewardType.WIN_STREAK) {

					//Show cards for any other popup than bigwin or win streak
					cardView.UpdateView(gameModel.ThisPlayer.LastHand);
					cardView.Show(false);
				} else {

					if (imageType == GameRewardType.BIG_WIN) {

						gameView.PlayBigWinParticles();
					}

					//Hide cards for bigwin
					cardView.Hide();
				}

			}

		}

		/// <summary>
		/// Waits a fixed four seconds, then enables group_main and the given image group together.
		/// </summary>
		private IEnumerator ShowBigWinDelayedCo(GameObject go) {

			yield return new WaitForSeconds(4f);

			group_main.SetActive(true);

			go.SetActive(true);
		}
	}
}
