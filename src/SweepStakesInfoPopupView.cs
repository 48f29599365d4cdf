/*
 * Fills and shows a popup with one sweepstake's title, description, prize, start and end times and
 * time remaining, and opens its terms-and-conditions link on request. Show(stakeInfo) calls the
 * base Show first, then writes the labels and stores the link that the terms button later opens.
 * Awake finds the child widgets by fixed names, so the prefab must keep those names, and wires the
 * close button. Escape also hides the popup.
 */
using TeenPatti.Network.Packets;
using UnityEngine;

public class SweepStakesInfoPopupView : PopupView
{
	DataManager dataManager;
	GameView gameView;

	ButtonEventHandler button_close;
	ButtonEventHandler button_tc;
	UILabel label_title;
	UILabel label_description;
	UILabel label_prizeDescription;
	UILabel label_startTime;
	UILabel label_endTime;
	UILabel label_timeLeft;

	string currentTermsAndConditionsUrl;

	void Awake()
	{
	    base.Awake();
	    gameView = FindObjectOfType<GameView>();
		button_close = transform.FindChild("Button_Close").GetComponent<ButtonEventHandler>();
		button_tc = transform.FindChild("Label_TC").GetComponent<ButtonEventHandler>();
		label_title = transform.FindChild("Label_Title").GetComponent<UILabel>();
		label_description = transform.FindChild("Label_Description").GetComponent<UILabel>();
		label_prizeDescription = transform.FindChild("Label_PrizeDescription").GetComponent<UILabel>();
		label_startTime = transform.FindChild("Label_StartTime").GetComponent<UILabel>();
		label_endTime = transform.FindChild("Label_EndTime").GetComponent<UILabel>();
		label_timeLeft = transform.FindChild("Label_TimeLeft").GetComponent<UILabel>();

		button_close.Clicked += () =>
		{
			Hide();
		};
		button_tc.Clicked += () =>
		{
			Application.OpenURL(currentTermsAndConditionsUrl);
		};

		gameView.RemoveCameraFromScreen(gameObject); 
	}

	public void Show(SweepStakeInfo stakeInfo)
	{
		Show();
		label_title.text = string.Format("{0}", stakeInfo.title);
		label_description.text = string.Format("{0}", stakeInfo.description);
		label_prizeDescription.text = string.Format("{0}", stakeInfo.prizeDescription);

		// Server times are offset by EventDispatcherV2.DifferenceInServerTime before conversion,
		// and the countdown below measures the shifted end time against the current epoch time.
		System.DateTime startTime = Toolbox.Util.DateUtil.GetDateTime(stakeInfo.startTime - EventDispatcherV2.DifferenceInServerTime);
		System.DateTime endTime = Toolbox.Util.DateUtil.GetDateTime(stakeInfo.endTime - EventDispatcherV2.DifferenceInServerTime);

		// The bracketed hex is an NGUI color tag that [-] closes, and each field pads to two
		// digits, so day 5, month 3 at 9:07 prints as 05 03 09:07.
		label_startTime.text = string.Format("[FADC32]Start Time: [-]{0:00} {1:00} {2:00}:{3:00}",startTime.Day,startTime.Month,startTime.Hour,startTime.Minute);
		label_endTime.text = string.Format("[FADC32]End Time: [-]{0:00} {1:00} {2:00}:{3:00}", endTime.Day, endTime.Month, endTime.Hour, endTime.Minute);

		System.TimeSpan span = endTime - Toolbox.Util.DateUtil.GetDateTime(Toolbox.Util.DateUtil.CurrentEpocTimeMillis());

		label_timeLeft.text = string.Format("{0} Days {1} Hours {2} Minutes Left!", span.Days, span.Hours, span.Minutes);
		// The countdown is hidden once the end has passed. An end 2 days 3 hours 15 minutes ahead
		// reads 2 Days 3 Hours 15 Minutes Left!
		label_timeLeft.gameObject.SetActive(span.TotalMilliseconds > 0);

		currentTermsAndConditionsUrl = stakeInfo.termsAndConditionsURL;
	}

	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Hide();
		}
	}
}
