// Stand-in for the OneSignal push SDK (a push service, not rebuilt here): the device is subscribed
// under a user id made from the device id, and a push reaches the game when the host delivers one
// (OneSignal.Deliver).
using System;
using System.Collections.Generic;

namespace OneSignalPush
{
    public class OSNotificationPayload
    {
        public string body;
        public Dictionary<string, object> additionalData;
    }

    public class OSNotification
    {
        public OSNotificationPayload payload;
    }

    public class OSNotificationAction
    {
        public string actionID;
    }

    public class OSNotificationOpenedResult
    {
        public OSNotification notification;
        public OSNotificationAction action;
    }

    public class OSSubscriptionState
    {
        public bool subscribed;
        public string userId;
    }

    public class OSPermissionSubscriptionState
    {
        public OSSubscriptionState subscriptionStatus;
    }

    public static class OneSignal
    {
        public delegate void NotificationReceived(OSNotification notification);

        public delegate void NotificationOpened(OSNotificationOpenedResult result);

        public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

        static NotificationReceived received;
        static NotificationOpened opened;

        public class UnityBuilder
        {
            public UnityBuilder HandleNotificationReceived(NotificationReceived handler) { received = handler; return this; }

            public UnityBuilder HandleNotificationOpened(NotificationOpened handler) { opened = handler; return this; }

            public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display) { return this; }

            public void EndInit() { }
        }

        public static UnityBuilder StartInit(string appID, string googleProjectNumber) { return new UnityBuilder(); }

        public static OSPermissionSubscriptionState GetPermissionSubscriptionState()
        {
            return new OSPermissionSubscriptionState
            {
                subscriptionStatus = new OSSubscriptionState { subscribed = true, userId = "push-" + UnityEngine.SystemInfo.deviceUniqueIdentifier }
            };
        }

        /// <summary>The host's push: received while the game runs, then opened when the player taps it. A handler's exception is logged, as Unity logs it.</summary>
        public static void Deliver(string body, Dictionary<string, object> additionalData, bool open)
        {
            OSNotification n = new OSNotification { payload = new OSNotificationPayload { body = body, additionalData = additionalData } };
            try
            {
                if (!open) { received?.Invoke(n); return; }
                opened?.Invoke(new OSNotificationOpenedResult { notification = n, action = new OSNotificationAction { actionID = "" } });
            }
            catch (Exception e) { UnityEngine.Debug.LogException(e); }
        }
    }
}
