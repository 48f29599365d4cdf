/*
 * Bridges Unity to static Java methods for GCM registration, push and deep-link payloads, install
 * referrer, country code and store redirection. Each call builds a fresh AndroidJavaClass. Awake
 * renames the GameObject so native code can message it by that name. The public one-string methods
 * below receive those messages, and GcmRegistrationIdUpdated relays the id to OnGcmIdReceived
 * subscribers.
 */
using System;
using UnityEngine;

namespace TeenPatti.PushNotification {
    public class AndroidGcmRegistrationService : MonoBehaviour {

        /// <summary>
        /// This event is raised only from GcmRegistrationIdUpdated, so subscribe before calling
        /// RegisterForGcm or an early id is missed.
        /// </summary>
        public event Action<string> OnGcmIdReceived;

        private const string GMC_SERVICE_CALLBACK_OBJECT_NAME = "_AndroidCommonsPluginService";

        private void Awake() {
            // Native callbacks find this object by this exact name, so it must not be renamed
            // later.
            this.name = GMC_SERVICE_CALLBACK_OBJECT_NAME;
        }

        public void RegisterForGcm() {

            AndroidJavaClass unityPlugin = new AndroidJavaClass("com.callezagames.teenpatti.UnityGCMRegistrar");
            Debug.LogWarning("Registering for GCM");
            // No id is returned here; it arrives later through GcmRegistrationIdUpdated.
            unityPlugin.CallStatic("register", "YOUR_GCM_SENDER_ID");
        }

        public string GetPushNotificationKey() {
            AndroidJavaClass unityPlugin = new AndroidJavaClass("com.callezagames.teenpatti.UnityGCMRegistrar");
            // Reading and consuming the push payload are separate Java calls, while deep-link data
            // uses one combined call.
            return unityPlugin.CallStatic<string>("getNotificationPayload");
        }

        public void ForceGameUpdate() {
            Debug.Log("Calling ForceGameUpdate for Android!");
            AndroidJavaClass plugin = new AndroidJavaClass("com.callezagames.teenpatti.GooglePlayService");
            plugin.CallStatic("goToGooglePlay");
            // Quit runs right after the store call, so the app closes as the store opens.
            // Application.Quit has no effect in the editor.
            Application.Quit();
        }

        internal void ConsumePushNotificationKey() {
            AndroidJavaClass unityPlugin = new AndroidJavaClass("com.callezagames.teenpatti.UnityGCMRegistrar");
            unityPlugin.CallStatic("consumePushNotificationKey");
        }

        public string GetAndConsumeDeepLinkData() {
            AndroidJavaClass unityPlugin = new AndroidJavaClass("com.callezagames.teenpatti.UnityGCMRegistrar");
            return unityPlugin.CallStatic<string>("getAndConsumeDeepLinkData");
        }

        public void InitializeQuettra() {
            AndroidJavaClass unityPlugin = new AndroidJavaClass("com.callezagames.teenpatti.UnityGCMRegistrar");
            unityPlugin.CallStatic("initializeQuettra");
        }

        public string GetCountryCode() {
            AndroidJavaClass unityPlugin = new AndroidJavaClass("com.callezagames.teenpatti.UnityGCMRegistrar");
            return unityPlugin.CallStatic<string>("getCountryIso");
        }

        public void CloseQuettra() {
            AndroidJavaClass unityPlugin = new AndroidJavaClass("com.callezagames.teenpatti.UnityGCMRegistrar");
            unityPlugin.CallStatic("closeQuettra");
        }

        public string GetInstallReferrer()
        {
            AndroidJavaClass unityPlugin = new AndroidJavaClass("com.callezagames.teenpatti.UnityGCMRegistrar");
            return unityPlugin.CallStatic<string>("getInstallReferrer");
        }

        public void ClearInstallReferrer()
        {
            AndroidJavaClass unityPlugin = new AndroidJavaClass("com.callezagames.teenpatti.UnityGCMRegistrar");
            unityPlugin.CallStatic("clearInstallReferrer");
        }

        public void GcmRegistrationIdUpdated(string regId) {
            Debug.Log("Got callback for reg id of gcm: " + regId);
            // The null check skips invocation when there are no subscribers, which avoids a
            // NullReferenceException.
            if (OnGcmIdReceived != null) {
                OnGcmIdReceived(regId);
            }
        }

        /// <summary>
        /// LogInfo, LogWarning and LogError add a prefix so messages from the Java plugin stand out
        /// in the Unity log.
        /// </summary>
        public void LogInfo(string msg) {
            Debug.Log("JavaPlugin: " + msg);
        }

        public void LogWarning(string msg) {
            Debug.LogWarning("JavaPlugin: " + msg);
        }

        public void LogError(string msg) {
            Debug.LogError("JavaPlugin: " + msg);
        }

    }
}
