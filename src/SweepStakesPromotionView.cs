/*
 * Fills one promotion panel: either the current promotion with full details, or a past-promotion
 * row with only a ribbon and an image. Both SetData overloads store the stake id that the info and
 * rankings buttons pass to the SweepStakesPopupView found in Awake. Both also load the image
 * through SweepStakesManager, showing a spinner until it arrives. The ribbon color and labels
 * depend on whether the end time, offset by the server time difference, is still ahead of now.
 */
using System;
using TeenPatti.Network.Packets;
using Toolbox.Util;
using UnityEngine;

public class SweepStakesPromotionView : MonoBehaviour
{
	public UISprite Sprite_imageSpinner;
	public UITexture Sprite_image;
	public UISprite Sprite_ribbon;
	public UILabel Label_title;
	public UILabel Label_startTime;
	public UILabel Label_endTime;
	public UILabel Label_timeLeft;
	public UILabel Label_winnings;
	public ButtonEventHandler Button_Info;
	public ButtonEventHandler Button_Rankings;
	public GameObject Group_error;
	public GameObject Group_success;

	DataManager dataManager;
	SweepStakesPopupView parentView;

	long stakeId;

	void Awake()
	{
		dataManager = FindObjectOfType<DataManager>();
		parentView = FindObjectOfType<SweepStakesPopupView>();
		Button_Info.Clicked += () =>
		{
			parentView.ShowStakeInfo(stakeId);
		};
		Button_Rankings.Clicked += () =>
		{
			parentView.ShowRankings(stakeId);
		};
	}

	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="stakeInfo">Stake info.</param>
	public void SetData(SweepStakeInfo stakeInfo)
	{
		Group_error.SetActive(false);
		Group_success.SetActive(true);

		stakeId = stakeInfo.id;
		Sprite_imageSpinner.gameObject.SetActive(true);
		dataManager.SweepStakesManager.GetStakeImage(stakeInfo.id, stakeInfo.image, (Texture tex) =>
		{
			// A destroyed Unity object compares equal to null, so a texture arriving after this
			// view is gone is dropped and the spinner is left as it was.
			if (Sprite_image != null)
			{
				Sprite_imageSpinner.gameObject.SetActive(false);
				Sprite_image.mainTexture = tex;
			}
		});

		Label_title.text = string.Format("{0}", stakeInfo.title);

		System.DateTime startTime = DateUtil.GetDateTime(stakeInfo.startTime - EventDispatcherV2.DifferenceInServerTime);
		System.DateTime endTime = DateUtil.GetDateTime(stakeInfo.endTime - EventDispatcherV2.DifferenceInServerTime);
		System.TimeSpan span = endTime - DateUtil.GetDateTime(DateUtil.CurrentEpocTimeMillis());

		Sprite_ribbon.spriteName = span.TotalMilliseconds > 0 ? "SweepStakesGreenRibbon" : "SweepStakesRedRibbon";

		// For example, an end time already passed gives a negative span, a red ribbon, CONTEST
		// ENDED in both time labels and a hidden countdown.
		if (span.TotalMilliseconds > 0)
		{
			// ConvertMonthToName turns the month number into a name for display, while day, hour
			// and minute pad to two digits.
			Label_startTime.text = string.Format("[CCFF00]Start Time:[-] {0:00} {1} {2:00}:{3:00} hrs", startTime.Day, DateUtil.ConvertMonthToName(startTime.Month, true), startTime.Hour, startTime.Minute);
			Label_endTime.text = string.Format("[CCFF00]End Time:[-] {0:00} {1} {2:00}:{3:00} hrs", endTime.Day, DateUtil.ConvertMonthToName(endTime.Month, true), endTime.Hour, endTime.Minute);
		}
		else
		{
			Label_startTime.text = string.Format("[CCFF00]Start Time:[FF0000] {0}",  "CONTEST ENDED");
			Label_endTime.text = string.Format("[CCFF00]End Time:[FF0000] {0}",  "CONTEST ENDED");
		}
		
		Label_winnings.text = string.Format("{0}", stakeInfo.prizeDescription);

		Label_timeLeft.text = string.Format("{0} Days {1} Hours {2} Minutes Left!", span.Days, span.Hours, span.Minutes);
		Label_timeLeft.gameObject.SetActive(span.TotalMilliseconds > 0);
	}

	/// <summary>
	/// Sets the error.
	/// </summary>
	public void SetError()
	{
		// This is the state shown when no current stake is cached; it hides the whole success
		// group.
		Group_error.SetActive(true);
		Group_success.SetActive(false);
	}

	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="shortStake">Short stake.</param>
	public void SetData(SweepStakeShortInfo shortStake)
	{
		// Unlike the full overload, this one leaves Group_error and Group_success as the prefab
		// has them and sets no labels.
		stakeId = shortStake.id;
		Sprite_imageSpinner.gameObject.SetActive(true);

		System.DateTime endTime = DateUtil.GetDateTime(shortStake.endTime - EventDispatcherV2.DifferenceInServerTime);
		System.TimeSpan span = endTime - DateUtil.GetDateTime(DateUtil.CurrentEpocTimeMillis());

		Sprite_ribbon.spriteName = span.TotalMilliseconds > 0 ? "SweepStakesGreenRibbon" : "SweepStakesRedRibbon";

		dataManager.SweepStakesManager.GetStakeImage(shortStake.id, shortStake.image, (Texture tex) =>
		{
			if (Sprite_image != null)
			{
				Sprite_imageSpinner.gameObject.SetActive(false);
				Sprite_image.mainTexture = tex;
			}
		});
	}
}
