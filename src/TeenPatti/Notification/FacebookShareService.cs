/*
 * Counts this player's consecutive wins from dispatcher events and, after each of their own wins,
 * calls at most one share method chosen by priority. Awake looks up its collaborators and
 * subscribes the two handlers; WinnerDeclaredEvent updates winStreakCount and then runs
 * CheckForSharePopup, while LeaveSeatEvent only resets the count. The streak is the only state
 * kept between events.
 */
using System;
using UnityEngine;

using TeenPatti.Network.Packets;
using TeenPatti.Game;

using TeenPatti.Notification;

namespace TeenPatti.Notification {
	/// <summary>
	/// Tracks this player's win streak and, after each declared winner, picks at most one share
	/// prompt.
	/// </summary>
	public class FacebookShareService : MonoBehaviour {
		
		/// <summary>
		/// Compared with the table pot using &gt;=, so a pot of 300 qualifies and 299 does not.
		/// </summary>
		private const int BIG_WIN_COUNT = 300;
		
		/// <summary>
		/// Unused here; kept as a static default hand.
		/// </summary>
		private static readonly TeenpattiHand MINIMUM_BIG_HAND = new TeenpattiHand();
		
		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		private EventDispatcher eventDispatcher;
		private GameModel gameModel;
		
		private FacebookSharePopupView facebookSharePopupView;
		
		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		#region MonoBehaviour methods

		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		private void Awake() {
			
			// Each lookup takes the first loaded object of that type. The subscriptions below need
			// eventDispatcher, and both handlers read gameModel.
			eventDispatcher = FindObjectOfType<EventDispatcher>();
			gameModel = FindObjectOfType<GameModel>();
			facebookSharePopupView = FindObjectOfType<FacebookSharePopupView>();
			
			RegisterEventListeners();
		}

		#endregion
		
		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		private void RegisterEventListeners() {
			
			// Winners are reported by seat id, so a win counts toward the streak only while this
			// player's seat id matches.
			eventDispatcher.WinnerDeclaredEvent += WinnerDeclaredEvent;
			eventDispatcher.LeaveSeatEvent += LeaveSeatEvent;
		}
		
		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		private int winStreakCount;

		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		private void WinnerDeclaredEvent(int seatId, bool showHand, long chipsWon) {
			
			//update current win streak count
			if (gameModel.ThisPlayer.SeatId == seatId) {
				// The count rises before the check, so on the third win in a row
				// CheckForSharePopup already sees 3.
				UpdateWinStreakCount();
				
				//validate if we want to show the facebook share option
				CheckForSharePopup();
			} else {
				// Any other seat winning breaks the streak.
				winStreakCount = 0;
			}
		}

		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		private void CheckForSharePopup() {
			
			//order matter here
			if (winStreakCount == 3) {
				
				// The streak goes first, so a third straight win with a trio reaches only this
				// branch. The test is for exactly 3: a fourth straight win falls through to the
				// hand checks.
				ShowThreeWinsSharePopup();
				
			} else if (gameModel.ThisPlayer.Hand.handType == TeenpattiHandType.STRAIGHT) {
				
				// The hand branches read ThisPlayer.Hand whether or not showHand was set for this
				// win.
				ShowSequenceHandSharePopup();
				
			} else if (gameModel.ThisPlayer.Hand.handType == TeenpattiHandType.FLUSH) {
				
				ShowColorfulHandSharePopup();
				
			} else if (gameModel.ThisPlayer.Hand.handType == TeenpattiHandType.TRIO) {
				
				ShowTrailHandSharePopup();
				
			} else if (gameModel.Table.PotAmount >= BIG_WIN_COUNT) {
				
				// The pot is tried only when no streak or hand rule matched. For example, a fourth
				// straight win with an ordinary hand and a 500 pot ends here.
				ShowBigWinSharePopup();
				
			}
		}

		//------------------------------------------------------------------
		//------------------------------------------------------------------

		private void UpdateWinStreakCount() {

			// The count has no cap and is reset only by another seat winning or by leaving the
			// seat.
			winStreakCount++;
		}

		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		private void LeaveSeatEvent(int seatId) {
			
			// Leaving the seat resets the streak, so it never carries across tables.
			if (gameModel.ThisPlayer.SeatId == seatId) {
				// Another player leaving does not touch the count.
				winStreakCount = 0;
			}
		}

		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		private void ShowSharePopup(String imageId, String message, Action onShareCallback) {
			
		}

		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		private void ShowSequenceHandSharePopup() {
			
		}
		
		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		private void ShowColorfulHandSharePopup() {
			
		}
		
		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		private void ShowTrailHandSharePopup() {
			
		}
		
		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		private void ShowBigHandSharePopup() {
			
		}
		
		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		private void ShowThreeWinsSharePopup() {
			
		}
		
		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		private void ShowBigWinSharePopup() {
			
		}
	}
}
