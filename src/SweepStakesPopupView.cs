/*
 * Drives the sweepstakes popup, switching between a current-promotion group and a scrollable list
 * of past promotions. Showing the popup always starts on the current group, which is filled from
 * SweepStakesManager's cached current stake or set to the error state when none is cached. The
 * past list is rebuilt on each visit by coroutines that destroy the old rows, add one row per
 * short stake and reposition the grid. Info and ranking requests from the promotion views are
 * passed on to SweepStakesManager, whose events carry the results.
 */
using System;
using System.Collections;
using TeenPatti.Network.Packets;
using Toolbox.Util;
using UnityEngine;

public class SweepStakesPopupView : PopupView
{
	DataManager dataManager;
	GameView gameView;
	GameObject prefab_pastPromotion;

	SweepStakesPromotionView currentPromotionView;

	ButtonEventHandler button_close;
	UIScrollView scrollview_pastPromotions;
	UIGrid grid_pastPromotions;
	ButtonEventHandler button_pastPromotions;
	ButtonEventHandler button_pastPromotionsBack;
	GameObject group_currentPromotion;
	GameObject group_pastPromotions;

	SweepStakeInfo currentStake;
	DateTime currentStakeStartTime;
	DateTime currentStakeEndTime;

	/// <summary>
	/// Child paths are fixed strings, so renaming objects in the prefab breaks these lookups.
	/// </summary>
	void Awake()
	{
	    base.Awake();
	    dataManager = FindObjectOfType<DataManager>();
		gameView = FindObjectOfType<GameView>();
		prefab_pastPromotion = (GameObject)Resources.Load("Game/SweepStakes/Group_PastPromotion");
		currentPromotionView = transform.FindChild("Group_CurrentPromotion").GetComponent<SweepStakesPromotionView>();
		button_close = transform.FindChild("Button_Close").GetComponent<ButtonEventHandler>();
		scrollview_pastPromotions = transform.FindChild("Group_PastPromotions/Scrollview").GetComponent<UIScrollView>();
		grid_pastPromotions = scrollview_pastPromotions.transform.FindChild("Grid").GetComponent<UIGrid>();
		button_pastPromotions = transform.FindChild("Group_CurrentPromotion/Group_Success/Button_PastPromotions").GetComponent<ButtonEventHandler>();
		button_pastPromotionsBack = transform.FindChild("Group_PastPromotions/Button_Back").GetComponent<ButtonEventHandler>();
		group_currentPromotion = transform.FindChild("Group_CurrentPromotion").gameObject;
		group_pastPromotions = transform.FindChild("Group_PastPromotions").gameObject;

		button_close.Clicked += () =>
		{
			Hide();
		};
		button_pastPromotions.Clicked += () =>
		{
			ShowPastPromotions();
		};
		button_pastPromotionsBack.Clicked += () =>
		{
			Debug.Log("Clickign back");
			ShowCurrentPromotion();
		};

		gameView.RemoveCameraFromScreen(gameObject); 
	}

	public void ShowStakeInfo(long stakeId)
	{
		dataManager.SweepStakesManager.GetSweepStakeInfo(stakeId);
	}

	public void ShowRankings(long stakeId)
	{
		dataManager.SweepStakesManager.GetSweepStakeRanking(stakeId);
	}

	public override void Show()
	{
		base.Show();
		ShowPromotions();
	}

	public void ShowPromotions()
	{
		ShowCurrentPromotion();
	}

	void ShowCurrentPromotion()
	{
		group_pastPromotions.SetActive(false);
		group_currentPromotion.SetActive(true);

		SweepStakeInfo stakeInfo = dataManager.SweepStakesManager.GetCurrentStake();

		if (stakeInfo != null) 
		{
			currentPromotionView.SetData(stakeInfo);
			currentStakeStartTime = DateUtil.GetDateTime(stakeInfo.startTime - EventDispatcherV2.DifferenceInServerTime);
			currentStakeEndTime = DateUtil.GetDateTime(stakeInfo.endTime - EventDispatcherV2.DifferenceInServerTime);
		}
		else
		{
			currentPromotionView.SetError();
		}
		currentStake = stakeInfo;
	}

	void ShowPastPromotions()
	{
		group_pastPromotions.SetActive(true);
		group_currentPromotion.SetActive(false);

		// The coroutine is started on GameModel.instance, so the rebuild does not run on this
		// popup's own MonoBehaviour.
		GameModel.instance.StartCoroutine (ShowPastPromotionsCo ());
	}

	IEnumerator RemovePastPromotionsCo()
	{
		// Destroy removes objects only later in the frame, so the wait below lets the old rows go
		// before new ones are added.
		foreach (Transform trans in grid_pastPromotions.transform)
		{
			Destroy(trans.gameObject);
		}

		yield return new WaitForFixedUpdate();
	}

	IEnumerator ShowPastPromotionsCo()
	{
		yield return GameModel.instance.StartCoroutine (RemovePastPromotionsCo ());

		var stakeShortInfo = dataManager.SweepStakesManager.GetPastStakes();

		if (stakeShortInfo != null)
		{
			foreach (SweepStakeShortInfo shortStake in stakeShortInfo)
			{
				// Skips the stake that the current-promotion group already shows.
				if (shortStake.id != dataManager.SweepStakesManager.GetCurrentStake().id) 
				{
					CreateShortStake (shortStake);
				}
			}
		}

		// Waits one fixed-update step before laying out the grid and moving the scroll view back
		// to its start.
		yield return new WaitForFixedUpdate();

		grid_pastPromotions.Reposition();
		scrollview_pastPromotions.ResetPosition();
	}

	void CreateShortStake(SweepStakeShortInfo shortStake)
	{
		// Each row is a child instance of the Group_PastPromotion prefab loaded in Awake, filled
		// through the short-info SetData overload.
		SweepStakesPromotionView newPromotion = NGUITools.AddChild(grid_pastPromotions.gameObject, prefab_pastPromotion).GetComponent<SweepStakesPromotionView>();
		newPromotion.SetData(shortStake);
	}

	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Hide();
		}
	}
}
