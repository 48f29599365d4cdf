/*
 * Adds the purchase components for the client's distribution source to this GameObject. Their base
 * Awake then subscribes them to purchase config events.
 */
using UnityEngine;
using TeenPatti.Network;

namespace TeenPatti.Purchase {
    public class PurchaseServiceSpawner : MonoBehaviour {
        public void InitializePurchaseService(ClientSource clientSource) {
            switch (clientSource) {
                // An Apple store client gets the DirectPay component here.
                case ClientSource.APPLE_STORE:
                    gameObject.AddComponent<DirectPayPurchaseService>();
                    break;
                case ClientSource.GOOGLE_PLAY:
                    gameObject.AddComponent<GooglePlayPurchaseService>();
                    break;
                // Only this source gets two services; both subscribe, so both initialize when
                // config arrives. Sources without a case add nothing.
                case ClientSource.MICROMAX:
                    gameObject.AddComponent<BokuPurchaseService>();
                    gameObject.AddComponent<DirectPayPurchaseService>();
                    break;
                case ClientSource.UC_WEB:
                    gameObject.AddComponent<UCWebPurchaseService>();
                    break;
            }
        }
    }
}
