/*
 * Holds references to the event dispatcher and connection manager, plus fullApnsId and a push
 * notification key that starts empty.
 */
using Assets.Scripts.Network;
using TeenPatti;
using UnityEngine;

namespace TeenPatti.PushNotification {
    public class IosCommonsPluginService : MonoBehaviour {
        private EventDispatcher eventDispatcher;
        private ConnectionManager connectionManager;
        private string fullApnsId;
        private string pushNotificationKey = string.Empty;
    }
}
