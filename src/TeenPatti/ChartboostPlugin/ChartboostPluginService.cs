/*
 * Starts the Chartboost SDK when this component wakes, passing the Android and iOS app ids and
 * signatures in one call along with the interstitial flag.
 */
using UnityEngine;

namespace TeenPatti.ChartboostPlugin
{
	public class ChartboostPluginService : MonoBehaviour
	{
		const string CHARTBOOST_IOS_APP_ID = "YOUR_CHARTBOOST_IOS_APP_ID";
		const string CHARTBOOST_IOS_APP_SIGNATURE = "YOUR_CHARTBOOST_IOS_APP_SIGNATURE";
		const string CHARTBOOST_ANDROID_APP_ID = "YOUR_CHARTBOOST_ANDROID_APP_ID";
		const string CHARTBOOST_ANDROID_APP_SIGNATURE = "YOUR_CHARTBOOST_ANDROID_APP_SIGNATURE";

		bool SHOULD_INTERSTITIAL_ON_APP_INIT = false;

		void Awake()
    {
			InitializeChartboost();
		}

		void InitializeChartboost()
		{
			Chartboost.init(	CHARTBOOST_ANDROID_APP_ID,
							CHARTBOOST_ANDROID_APP_SIGNATURE,
							CHARTBOOST_IOS_APP_ID,
							CHARTBOOST_IOS_APP_SIGNATURE,
							SHOULD_INTERSTITIAL_ON_APP_INIT);
		}
	}
}
