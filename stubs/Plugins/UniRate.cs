// Stand-in for the UniRate Unity plugin (app rating prompt): a MonoBehaviour singleton that counts
// the app's uses in PlayerPrefs. It never prompts on its own (no store here); the rate popup's
// answers come by SendMessage("UniRateUserWantToRate" / "UniRateUserWantRemind").
using System;
using UnityEngine;

public class UniRate : MonoBehaviour
{
	const string UsesKey = "UniRateUsesCount";

	static UniRate instance;

	public event Action OnPromptedForRating;
	public event Action OnUserAttemptToRate;

	// The app's App Store id, set in the inspector.
	public int appStoreID;

	public bool hasUsedAppBefore { get; private set; }

	public string RatingIOSURL { get { return "itms-apps://itunes.apple.com/app/id" + appStoreID; } }

	public static UniRate Instance
	{
		get
		{
			if (instance == null) {
				instance = new GameObject("UniRate").AddComponent<UniRate>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
		int uses = PlayerPrefs.GetInt(UsesKey, 0);
		hasUsedAppBefore = uses > 0;
		PlayerPrefs.SetInt(UsesKey, uses + 1);
	}

	public void OpenRatePage() { Application.OpenURL(RatingIOSURL); }

	void UniRateUserWantToRate()
	{
		if (OnUserAttemptToRate != null) OnUserAttemptToRate();
		OpenRatePage();
	}

	// The user asked to be reminded later; with no prompt of its own there is nothing to reschedule.
	void UniRateUserWantRemind() { }
}
