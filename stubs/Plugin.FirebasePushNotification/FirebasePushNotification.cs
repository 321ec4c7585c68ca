// Stand-in for Plugin.FirebasePushNotification: topic subscriptions of the phone's Firebase
// client, and the notification a user tapped, delivered from the launching intent's extras.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Plugin.FirebasePushNotification
{
    /// <summary>
    /// Keeps topic subscriptions in memory, in one ordinal sorted set behind a shared lock, and
    /// turns a launching intent's extras into the opened-notification event; if no listener is
    /// attached yet, it holds the last response back and hands it to the next listener added.
    /// </summary>
    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    public delegate void FirebasePushNotificationResponseEventHandler(object source, FirebasePushNotificationResponseEventArgs e);

    /// <summary>What a custom handler's OnOpened is given; the app's handler reads nothing of it.</summary>
    public class NotificationResponse
    {
    }

    public interface IPushNotificationHandler
    {
        void OnError(string error);
        void OnOpened(NotificationResponse response);
        void OnReceived(IDictionary<string, object> parameters);
    }

    public interface IFirebasePushNotification
    {
        string[] SubscribedTopics { get; }
        void RegisterForPushNotifications();
        void Subscribe(string topic);
        void Unsubscribe(string topic);
        void UnsubscribeAll();
        event FirebasePushNotificationResponseEventHandler OnNotificationOpened;
    }

    public static class CrossFirebasePushNotification
    {
        public static IFirebasePushNotification Current => FirebasePushNotificationManager.Instance;
    }

    /// <summary>The Android implementation: FCM topics and the opened-notification event.</summary>
    public class FirebasePushNotificationManager : Java.Lang.Object, IFirebasePushNotification
    {
        internal static readonly FirebasePushNotificationManager Instance = new FirebasePushNotificationManager();

        static readonly object gate = new object();
        static readonly SortedSet<string> topics = new SortedSet<string>(StringComparer.Ordinal);
        static FirebasePushNotificationResponseEventArgs delayedResponse;
        static FirebasePushNotificationResponseEventHandler opened;

        public static string DefaultNotificationChannelId { get; set; } = "FirebasePushNotificationChannel";
        public static string DefaultNotificationChannelName { get; set; } = "General";
        public static int IconResource { get; set; }
        public static Android.Graphics.Color? Color { get; set; }

        /// <summary>Whether Initialize has run (FCM client started).</summary>
        public static bool IsInitialized { get; private set; }

        public static bool IsRegistered { get; private set; }

        /// <summary>
        /// Only sets the two flags. The context and resetToken are ignored, and no notification
        /// channel is created, while the plugin creates its default channel on Android 8 and later
        /// when createDefaultNotificationChannel is set.
        /// </summary>
        public static void Initialize(Context context, bool resetToken, bool createDefaultNotificationChannel = true, bool autoRegistration = true)
        {
            IsInitialized = true;
            if (autoRegistration)
            {
                IsRegistered = true;
            }
        }

        /// <summary>
        /// A notification tap starts the activity with the message's data as intent extras; this
        /// raises OnNotificationOpened with them. With no listener yet and a delayed response
        /// allowed, the message is kept for the first listener.
        /// </summary>
        public static void ProcessIntent(Activity activity, Intent intent, bool enableDelayedResponse = true)
        {
            Android.OS.Bundle extras = intent?.Extras;
            if (extras == null || extras.IsEmpty)
            {
                return;
            }
            var data = new Dictionary<string, object>();
            foreach (string key in extras.KeySet())
            {
                data[key] = extras.GetString(key);
            }
            var response = new FirebasePushNotificationResponseEventArgs(data);
            FirebasePushNotificationResponseEventHandler handler;
            lock (gate)
            {
                handler = opened;
                if (handler == null && enableDelayedResponse)
                {
                    delayedResponse = response;
                }
            }
            handler?.Invoke(Instance, response);
        }

        public string[] SubscribedTopics
        {
            get
            {
                lock (gate)
                {
                    return topics.ToArray();
                }
            }
        }

        public void RegisterForPushNotifications()
        {
            IsRegistered = true;
        }

        public void Subscribe(string topic)
        {
            lock (gate)
            {
                topics.Add(topic);
            }
        }

        public void Unsubscribe(string topic)
        {
            lock (gate)
            {
                topics.Remove(topic);
            }
        }

        public void UnsubscribeAll()
        {
            lock (gate)
            {
                topics.Clear();
            }
        }

        public event FirebasePushNotificationResponseEventHandler OnNotificationOpened
        {
            add
            {
                FirebasePushNotificationResponseEventArgs pending;
                lock (gate)
                {
                    opened += value;
                    pending = delayedResponse;
                    delayedResponse = null;
                }
                if (pending != null)
                {
                    value(Instance, pending);
                }
            }
            remove
            {
                lock (gate)
                {
                    opened -= value;
                }
            }
        }
    }
}
