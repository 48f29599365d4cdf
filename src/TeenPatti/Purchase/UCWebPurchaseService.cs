/*
 * Drives the UC payment SDK through SDKUnityCore, passing JSON-serialized string dictionaries:
 * init on the first purchase config, pay for each purchase, and exitSDK on destroy. Init and exit
 * are skipped unless the dispatcher reports the UC_WEB client source, but OnStartPurchase has no
 * such check.
 */
using System.Collections.Generic;
using Assets.Scripts.Network;
using TeenPatti.Network;
using UCWeb9GamesPayment;
using UnityEngine;
using UCWeb9GamesPayment.MiniJSON;

namespace TeenPatti.Purchase {
    public class UCWebPurchaseService : PurchaseService {

        private void OnDestroy()
        {
            // Mirrors the init guard, so exit is only called for the source where init could have
            // run.
            if (eventDispatcher.ClientSource == ClientSource.UC_WEB)
            {
                SDKUnityCore.exitSDK();
            }
        }

        protected override void InitializePurchaseService() {
            if (eventDispatcher.ClientSource == ClientSource.UC_WEB) {

                string appId = "YOUR_UC_APP_ID";
                string priKey = "YOUR_UC_PRIVATE_KEY";
                string pubKey = "YOUR_UC_PUBLIC_KEY";

                Dictionary<string, string> dictionaryInfo = new Dictionary<string, string>();
                dictionaryInfo.Add(SDKUnityProtocolKeys.APP_ID, appId);
                dictionaryInfo.Add(SDKUnityProtocolKeys.PRI_KEY, priKey);
                dictionaryInfo.Add(SDKUnityProtocolKeys.PUB_KEY, pubKey);
                // MiniJSON turns the three key-value pairs into one JSON object string for init.
                string infoJsonStr = Json.Serialize(dictionaryInfo);
                SDKUnityCore.init(infoJsonStr);
            }
        }
        protected override void OnStartPurchase(string purchaseId) {
            Dictionary<string, string> infoV2 = new Dictionary<string, string>();
            infoV2.Add(SDKUnityProtocolKeys.APP_NAME, "Calleza Teen Patti 3D");
            infoV2.Add(SDKUnityProtocolKeys.PRODUCT_ID, purchaseId);
            // The notify URL is built from ConnectionManager's current connection IP, so it
            // follows whichever server the client is connected to.
            infoV2.Add(SDKUnityProtocolKeys.NOTIFY_URL, string.Format("http://{0}:9999/9gamespurchase", ConnectionManager.instance.ConnectionIp));
            // The player's uniqueId goes along as text attach info, so the payment notification
            // carries the buyer's id.
            infoV2.Add(SDKUnityProtocolKeys.ATTACH_INFO, gameModel.ThisPlayer.PlayerInfo.uniqueId.ToString());
            string infoJsonStrV2 = Json.Serialize(infoV2);
            SDKUnityCore.pay(infoJsonStrV2);
        }
    }
}
