/*
 * Wraps TapjoyPlugin in an object that survives scene loads. Awake subscribes to the plugin's
 * connect and view events, then requests a connection. Open and close events for full-screen and
 * video ads are forwarded as OnAdsViewUpdated(true) or OnAdsViewUpdated(false). Offer-wall events
 * only clear offerWallIsVisible, which ShowOfferWall checks to avoid opening the wall twice and
 * sets after logging analytics events.
 */
using System.Collections;
using UnityEngine;
using TeenPatti.Util;

namespace TeenPatti.Tapjoy
{
    public class TapjoyService : MonoBehaviour {

        /// <summary>
        /// Receives true when a full-screen or video ad view opens and false when it closes.
        /// </summary>
        public event System.Action<bool> OnAdsViewUpdated;
    
        private void Awake() 
        {
            DontDestroyOnLoad(gameObject);
            // Handlers are attached before the connect request, so they are already in place when
            // a success or failure result arrives.
            RegisterTapjoyCallbacks();
            InitializeTapjoy();
        }
    
        private void RegisterTapjoyCallbacks()
        {
            TapjoyPlugin.connectCallSucceeded += () =>
            {
                MonoBehaviourHelper.Log(this, "Successfully connected to Tapjoy!");
            };
    
            TapjoyPlugin.connectCallFailed += () =>
            {
                MonoBehaviourHelper.LogError(this, "Failed to connect to tapjoy!");
            };
            TapjoyPlugin.viewOpened += (obj) =>
            {
                OnViewUpdated(obj, true);
            };
            TapjoyPlugin.viewClosed += (obj) =>
            {
                OnViewUpdated(obj, false);
            };
        }
    
        /// <summary>
        /// Set by ShowOfferWall. Cleared by any offer-wall open or close event, so it blocks repeat
        /// requests only until the plugin reports its first offer-wall view event.
        /// </summary>
        private bool offerWallIsVisible = false;
    
        private void OnViewUpdated(TapjoyViewType viewType, bool enabled)
        {
            switch (viewType)
            {
                case TapjoyViewType.OFFERWALL:
                    // Both the opened and closed events land here, so either one allows the wall
                    // to be requested again.
                    offerWallIsVisible = false;
                    break;
                case TapjoyViewType.FULL_SCREEN_AD:
                case TapjoyViewType.VIDEO_AD:
                    if (OnAdsViewUpdated != null)
                    {
                        OnAdsViewUpdated.Invoke(enabled);
                    }
                    break;
                default:
                    MonoBehaviourHelper.LogError(this, "Unhandled tapjoy view type event: " + viewType);
                    break;
            }
        }
    
        private const string TAPJOY_APP_ID = "YOUR_TAPJOY_APP_ID";
        private const string TAPJOY_SECRET_KEY = "YOUR_TAPJOY_SECRET_KEY";
    
        private void InitializeTapjoy()
        {
            TapjoyPlugin.RequestTapjoyConnect(TAPJOY_APP_ID, TAPJOY_SECRET_KEY);
        }
    
        /// <summary>
        /// ToString is called on userId, so a null argument throws NullReferenceException.
        /// </summary>
        public void SetTapjoyUserId(object userId)
        {
            TapjoyPlugin.SetUserID(userId.ToString());
        }
    
        public void ShowOfferWall()
        {
            // Example: two taps in quick succession give one ShowOffers call, and the second tap
            // only logs.
            if (!offerWallIsVisible)
            {
                GA.API.Design.NewEvent("Viewed_Tapjoy");
                LocalyticsManager.TagEvent("Viewed_Tapjoy");
                TapjoyPlugin.ShowOffers();
                offerWallIsVisible = true;
            }
            else
            {
                MonoBehaviourHelper.Log(this, "Can't show offer wall because it's currently loading or is visible!");
            }
        }
        
        IEnumerator  AllowOpenOfferWall()
        {
            yield return new WaitForSeconds(2);
            offerWallIsVisible = false;
        }
    
        public void ShowTapjoyAdvertisement()
        {
            TapjoyPlugin.ShowFullScreenAd();
        }
    }
}
