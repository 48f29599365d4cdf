/*
 * Abstract base for the store-specific purchase components. On Awake each component looks up
 * shared scene objects and subscribes to the dispatcher's received-purchases event. When purchase
 * config arrives, the component refills the static PRODUCT_IDS list and runs its subclass's
 * InitializePurchaseService once per instance. PurchaseProduct logs the purchase and, outside
 * debug builds, tags analytics. It then routes the product to whichever scene component handles
 * the product's market type, found by type at call time.
 */
using System.Collections.Generic;
using TeenPatti.Network.Packets;
using UnityEngine;
using Assets.Scripts.Network;

namespace TeenPatti.Purchase {
    public abstract class PurchaseService : MonoBehaviour {
        /// <summary>
        /// This list is shared by every subclass instance. When several services are attached, each
        /// one's handler clears and refills this same list, so it ends up holding the ids from the
        /// latest config once.
        /// </summary>
        public static readonly List<string> PRODUCT_IDS = new List<string>();

        /// <summary>
        /// These are found in Awake with FindObjectOfType, so any that is absent from the scene
        /// stays null.
        /// </summary>
        protected GameView gameView;
        protected GameModel gameModel;
        protected EventDispatcher eventDispatcher;
        protected AdjustStartup adjustStartup;
        protected ThisPlayerView thisPlayerView;
        /// <summary>
        /// Per-instance guard, so InitializePurchaseService runs only on the first config, while
        /// later configs still refresh PRODUCT_IDS.
        /// </summary>
        private bool purchaseServiceInitialized = false;

        protected  abstract void InitializePurchaseService();

        /// <summary>
        /// StartPurchase invokes this on the component matching the product's market type, which
        /// need not be the instance PurchaseProduct was called on.
        /// </summary>
        protected abstract void OnStartPurchase(string purchaseId);

        public virtual void DoneVerifyingPurchase() { }
        public virtual void ProcessPendingPurchases() { }
        public virtual void NotifyPurchaseVerificationResult(string productId, string transactionId, bool success) { }
        private void Awake() {
            eventDispatcher = FindObjectOfType<EventDispatcher>();
            gameView = FindObjectOfType<GameView>();
            gameModel = FindObjectOfType<GameModel>();
            adjustStartup = FindObjectOfType<AdjustStartup>();
            thisPlayerView = FindObjectOfType<ThisPlayerView>();

            // Each purchase component in the scene, whatever its subclass, reacts to every config
            // broadcast.
            eventDispatcher.ReceivedPurchasesEvent += OnReceivedPurchases;
        }

        private void OnReceivedPurchases(PurchaseConfigPacketData[] data) {
            //Clear any old ones just incase
            PRODUCT_IDS.Clear();

            //Add the new ids
            foreach (PurchaseConfigPacketData packet in data) {
                // Ids keep the packet order, and duplicates are kept as they are.
                PRODUCT_IDS.Add(packet.productId);
            }

            //Initialize
            if (purchaseServiceInitialized) return;
            // This runs before the flag is set, so an exception here leaves the flag false and the
            // next config retries.
            InitializePurchaseService();
            purchaseServiceInitialized = true;
        }        

        public void PurchaseProduct(string purchaseId) {

            Debug.Log("Beginning purchase: " + purchaseId);

            // Analytics events are sent only from non-debug builds.
            if(!Debug.isDebugBuild)
            {
                // Notifying Game analytics
                GA.API.Design.NewEvent("Open_Purchase_Window: " + purchaseId);
                LocalyticsManager.TagEvent("Open_Purchase_Window", "Product_Id", purchaseId); 
            }

            StartPurchase(purchaseId);
        }

        private void StartPurchase(string purchaseId) {

            // purchaseId must be a key of gameModel.AllProducts.
            MarketType marketType = gameModel.AllProducts[purchaseId].marketType;

            // A market type with no case here falls through the switch without starting a
            // purchase.
            switch (marketType) {
                // Google has no body and falls through to the Apple case, so both go to
                // MobilePurchaseService.
                case MarketType.GOOGLE_APP_STORE:

                case MarketType.APPLE_APP_STORE:
                    // Each case finds its component at call time, so PurchaseServiceSpawner must
                    // already have added it.
                    MobilePurchaseService mobile = FindObjectOfType<MobilePurchaseService>();
                    mobile.OnStartPurchase(purchaseId);
                    break;

                case MarketType.BOKUPAY:
                    BokuPurchaseService boku = FindObjectOfType<BokuPurchaseService>();
                    boku.OnStartPurchase(purchaseId);
                    break;

                case MarketType.DIRECPAY:
                    DirectPayPurchaseService directPay = FindObjectOfType<DirectPayPurchaseService>();
                    directPay.OnStartPurchase(purchaseId);
                    break;
                case MarketType.UC_WEB:
                    UCWebPurchaseService ucWeb = FindObjectOfType<UCWebPurchaseService>();
                    ucWeb.OnStartPurchase(purchaseId);
                    break;
            }
        }


        /// <summary>
        /// Linear search over PurchaseConfiguration using ordinal string equality; it returns the
        /// first match, or null when there is none.
        /// </summary>
        protected PurchaseConfigPacketData GetPurchaseConfigFromProductId(string productId) {
            PurchaseConfigPacketData[] data = gameModel.PurchaseConfiguration;
            foreach (var packet in data) {
                if (packet.productId == productId)
                    return packet;
            }
            return null;
        }
    }
}
