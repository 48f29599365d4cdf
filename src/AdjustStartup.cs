/*
 * Starts the Adjust SDK in production mode when the scene starts. It uses the Android token on
 * Android and the iOS token on any other platform, and picks the revenue token by the same rule.
 */
using com.adjust.sdk;
using UnityEngine;

public class AdjustStartup : MonoBehaviour
{
		public string AdjustAndroidKey;
		public string AdjustIosKey;
		public string AdjustAndroidRevenueKey;
		public string AdjustIosRevenueKey;
        
        // Use this for initialization
		void Start ()
		{
				string appToken = (Application.platform == RuntimePlatform.Android) ? AdjustAndroidKey : AdjustIosKey;
				Adjust.appDidLaunch (appToken, AdjustUtil.AdjustEnvironment.Production, AdjustUtil.LogLevel.Info, false);
		}

		public string GetRevenueToken ()
		{
				return (Application.platform == RuntimePlatform.Android) ? AdjustAndroidRevenueKey : AdjustIosRevenueKey;
		}
}
