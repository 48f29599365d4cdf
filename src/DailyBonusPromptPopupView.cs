/*
 * Shows the daily login reward popup. Show replaces any earlier close callback, shows the popup
 * and then fills it from an SM_DAILY_REWARD packet. The six calendar cells are keyed to login days
 * 1, 2, 5, 10, 20 and 30, and each one turns green once the consecutive-login count reaches its
 * day. Coroutines run on GameView.Instance count the day label up to the streak and then pop in
 * the chips label. Hiding by the close button, Escape or code fires the close callback before the
 * base hide.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using TeenPatti.Network.Packets;
using System.Collections.Generic;

public class DailyBonusPromptPopupView : PopupView
{
	private class CalendarObject
	{
		public UILabel Number;
		public UILabel Bonus;
		
		public UISprite GreenBg;
		public UISprite BlackBg;
		
		public CalendarObject(UILabel number, UILabel bonus, UISprite blackBg, UISprite greenBg)
		{
			Number = number;
			Bonus = bonus;

			GreenBg = greenBg;
			BlackBg = blackBg;
		}
		
		public void SetBonusValue(long amount)
		{
			Bonus.text = string.Format("+{0:n0}",amount);
		}
		
		public void ReceivedBonus()
		{
			// The colour components are given on a 0 to 255 scale, not Unity's usual 0 to 1 range.
			Number.color = NGUIHelper.RbgColorNormalised(new Color(57,126,0));
			Bonus.color = NGUIHelper.RbgColorNormalised(new Color(63,141,0));
			GreenBg.gameObject.SetActive(true);
			BlackBg.gameObject.SetActive(false);
		}
	}
	
	private ButtonEventHandler closeButton;

	private GameView gameView;

	private EventDispatcher eventDispatcher;
	
	private const float TIME_BETWEEN_DAYS_COUNT = 0.15f;

	/// <summary>
	/// There are exactly six cells, built in Awake from children named with the suffixes 1 to 6.
	/// </summary>
	CalendarObject[] calendarObjects = new CalendarObject[6];
	
	UILabel label_comeBackTomorrow;
	
	UILabel label_comebackChips;
	
	UILabel label_dayOfComeback;

	/// <summary>
	/// Maps a login-day threshold to its cell. UpdatePopup walks these entries in the order the
	/// Dictionary yields them and pairs each one with the next distinct bonus amount.
	/// </summary>
	Dictionary<int,CalendarObject> daysAndCalendars = new Dictionary<int, CalendarObject> ();
	event System.Action OnClosedEvent;

	NGUIParticleSystem particles_comeBackDay;
	
	protected override void Awake()
	{
		base.Awake ();

		eventDispatcher = GameObject.FindObjectOfType<EventDispatcher>();
		gameView = GameObject.FindObjectOfType<GameView>();
		
		for(int i = 0; i < 6; i++)
		{
			calendarObjects[i] = new CalendarObject(transform.FindChild("Label_CalendarNumber" + (i+1)).GetComponent<UILabel>(),transform.FindChild("Label_CalendarBonus" + (i+1)).GetComponent<UILabel>(), transform.FindChild("Sprite_CalendarBlackBg" + (i+1)).GetComponent<UISprite>(), transform.FindChild("Sprite_CalendarGreenBg" + (i+1)).GetComponent<UISprite>());
		}

		// A cell counts as received when consecutiveLoginDays is at least its key. For example, a
		// 5-day streak greens the cells for days 1, 2 and 5.
		daysAndCalendars.Add(1, calendarObjects[0]);
		daysAndCalendars.Add(2, calendarObjects[1]);
		daysAndCalendars.Add(5, calendarObjects[2]);
		daysAndCalendars.Add(10, calendarObjects[3]);
		daysAndCalendars.Add(20, calendarObjects[4]);
		daysAndCalendars.Add(30, calendarObjects[5]);

		
	
		closeButton = transform.FindChild("CloseButton").GetComponent<ButtonEventHandler>();
	

		label_comeBackTomorrow = transform.FindChild("Label_ComeBackTomorrow").GetComponent<UILabel>();

		label_comebackChips = transform.FindChild("Sprite_Plaque/Label_ComebackChips").GetComponent<UILabel>();

		label_dayOfComeback = transform.FindChild("Sprite_Plaque/Label_ComebackDay").GetComponent<UILabel>();

		particles_comeBackDay = transform.FindChild("Particles_CombackDay").GetComponent<NGUIParticleSystem>();

		gameView.RemoveCameraFromScreen(gameObject);

		closeButton.Clicked += Hide;
	}

	

	private void UpdatePopup(SM_DAILY_REWARD packet)
	{
		// The chips label starts invisible and at zero scale so that AnimateComeBackChipsCo can
		// grow it in afterwards.
		label_comebackChips.alpha =0;
		label_comebackChips.transform.localScale = new Vector3(0,0,0);
		label_comebackChips.text = string.Format("{0:n0} Chips", packet.rewardChipsAmount);

		// Tomorrow's bonus is read at index consecutiveLoginDays + 1. When that index is past the
		// end of daysBonus, the catch falls back to the last entry. For example, with 5 entries
		// and a 4-day streak, index 5 throws and entry 4 is used.
		try
		{
			label_comeBackTomorrow.text = string.Format("Come back [FFFF00]Tomorrow[-]\nto Receive [FFFF00]{0} CHIPS!", UIHudHandler.ReturnPrettyChipsString (packet.config.daysBonus[packet.consecutiveLoginDays + 1].bonus));
		}
		catch
		{
			label_comeBackTomorrow.text = string.Format("Come back [FFFF00]Tomorrow[-]\nto Receive [FFFF00]{0} CHIPS!", UIHudHandler.ReturnPrettyChipsString (packet.config.daysBonus[packet.config.daysBonus.Length - 1].bonus));
		}
		GameView.Instance.StartCoroutine (AnimateComeBackDayCo (packet));
		
		// Collects the bonus of each entry whose day is above 0. The HashSet drops repeated
		// amounts, so two days with the same bonus give only one value.
		HashSet<int> bahahah = new HashSet<int> ();
		foreach(DayConfigPacketData dayConfig in packet.config.daysBonus)
		{
			if(dayConfig.day > 0)
			{
				bahahah.Add(dayConfig.bonus);
			}
		}

		List<int> myBonuses = bahahah.ToList ();
		int indexer = 0;

		foreach(KeyValuePair<int,CalendarObject> myCalObject in daysAndCalendars )
		{
			// When there are fewer distinct bonuses than cells, the index runs past the list and
			// the empty catch leaves that cell's text as it was. The received check below still
			// runs.
			try
			{
				myCalObject.Value.SetBonusValue(myBonuses[indexer++]);
			}
			catch
			{
			}
			if(packet.consecutiveLoginDays >= myCalObject.Key)
			{
				myCalObject.Value.ReceivedBonus();
			}
		}
	}

	IEnumerator AnimateComeBackDayCo(SM_DAILY_REWARD packet)
	{
		// Counts from 0 up to the streak inclusive and plays a sound on each step, waiting only
		// between steps. A 3-day streak shows 0, 1, 2, 3 over 0.45 seconds before the chips
		// animation and particles start.
		for(int i = 0; i <= packet.consecutiveLoginDays; i++)
		{
			GameView.Instance.AudioPlayer.PlayAudio("LevelUp", false, false, 0f);
			label_dayOfComeback.text = string.Format("{0}",i);

			if(i < packet.consecutiveLoginDays)
			{
				yield return new WaitForSeconds(TIME_BETWEEN_DAYS_COUNT);
			}
		}

		GameView.Instance.StartCoroutine (AnimateComeBackChipsCo ());

		particles_comeBackDay.Play ();
	}

	IEnumerator AnimateComeBackChipsCo()
	{
		// Eight fixed-update steps add 0.2 to alpha and to x/y scale, taking scale from 0 to 1.6.
		// Three steps then bring it back to 1.0. The z scale stays at the 0 set in UpdatePopup.
		for(int i = 0; i < 8; i++)
		{
			label_comebackChips.alpha += 0.2f;
			label_comebackChips.transform.localScale += new Vector3(0.2f,0.2f,0);
			yield return new WaitForFixedUpdate();
		}

		for(int i = 0; i < 3; i++)
		{
			label_comebackChips.transform.localScale -= new Vector3(0.2f,0.2f,0);
			yield return new WaitForFixedUpdate();
		}
	}
	
	void Update()
	{
		if(Input.GetKeyDown (KeyCode.Escape))
		{
			Hide();
		}
	}
	
	public override void Hide ()
	{
		if(OnClosedEvent != null)
		{
			OnClosedEvent();
		}
		base.Hide ();
	}
	
	public void Show(SM_DAILY_REWARD packet, System.Action onClosed = null)
	{
		// Clearing first means only this call's onClosed fires on Hide, not callbacks from earlier
		// Shows.
		OnClosedEvent = null;
		OnClosedEvent += onClosed;
		closeButton.gameObject.SetActive(true);
		
		base.Show ();
		UpdatePopup (packet);
	}
}
