/*
 * Connects the Firebase push plugin to the app. It handles registration, topic subscriptions and
 * the push groups in CaltaVoSettings, and delivers opened notifications to PushNotificationOpened.
 * Notifications opened before the UI is ready can be queued with RegisterPushMessageOpened.
 * ThrowLastRegistered, called after the main page is shown, replays only the newest of them
 * through OnNotificationOpened, which clears the queue once the data parses.
 */
using caltaVo.Resources.layout.util;
using seldeDor.Connection.utils;
using seldeDor.ErrorManagment;
using seldeDor.utils;
using Plugin.FirebasePushNotification;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace caltaVo.API
{
    public static class ApiAppPush
    {
        /// <summary>
        /// Firebase OnNotification Eventhandler
        /// </summary>
        internal static event EventHandler<FireBaseDataObject> PushNotificationOpened;
        /// <summary>
        /// Queue of opened notifications that are waiting to be replayed by ThrowLastRegistered.
        /// </summary>
        internal static List<FirebasePushNotificationResponseEventArgs> RegisterdPushMessageList = new List<FirebasePushNotificationResponseEventArgs>();

        internal static void Start()
        {
            CrossFirebasePushNotification.Current.RegisterForPushNotifications();

            // Because of this flag, repeated Start calls register for notifications again but
            // attach the opened handler only once.
            if (!isOpenedHandlerAdded)
            {
                isOpenedHandlerAdded = true;
                CrossFirebasePushNotification.Current.OnNotificationOpened += (s, ae) =>
                {
                    ApiAppPush.OnNotificationOpened(ae);
                };
            }
        }

        static bool isOpenedHandlerAdded;

        internal static void Subscribe(string topic, out ZalnolixTemplate_Error error)
        {
            error = null;

            try
            {
                CrossFirebasePushNotification.Current.Subscribe(topic);
            }
            catch (Exception ex)
            {
                // Plugin exceptions are returned as an error with ErrorCode.Undefined and the
                // exception message instead of being thrown.
                error = new ZalnolixTemplate_Error()
                {
                    ErrorCode = ErrorCode.Undefined,
                    Message = ex.Message
                };
            }
        }

        internal static void UnSubscribe(string topic)
        {
            CrossFirebasePushNotification.Current.Unsubscribe(topic);
        }

        internal static void UnSubscribeAll()
        {
            CrossFirebasePushNotification.Current.UnsubscribeAll();
        }


        internal static void SubscribeUnSubscribePush(bool isPushServiceOn, ZalnolixPushItem item)
        {
            // A topic is subscribed only while the push service is on and the item is marked as
            // subscribed; every other case unsubscribes it.
            if (isPushServiceOn && item.Subscribed)
            {
                ApiAppPush.Subscribe(item.PushTopicName, out ZalnolixTemplate_Error error);
            }
            else
            {
                ApiAppPush.UnSubscribe(item.PushTopicName);
            }
        }

        /// <summary>
        /// Fügt der Push Collection ein weiteres Item hinzu
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="item"></param>
        internal static void AddPushGroup(ZalnolixPushItem item, CaltaVoSettings settings, ref StringBuilder error)
        {
            error = null;
            if (item != null)
            {
                // Adding the same instance again is silently ignored. A different item with a
                // topic name already in use is reported in error and not added.
                if (!settings.PushItems.Contains(item))
                {
                    if (settings.PushItems.Where(x => x.PushTopicName == item.PushTopicName).Any())
                    {
                        if (error == null) error = new StringBuilder();

                        error.AppendFormat("{0} {1}, Das Push Topic {2} ist bereits vorhanden", "CaltaVo", "AddPushGroup", item.PushTopicName);
                        error.AppendLine();

                        return;
                    }
                    settings.PushItems.Add(item);
                }
            }


        }
        internal static void RemovePushGroup(ZalnolixPushItem item, CaltaVoSettings settings)
        {
            if (settings.PushItems.Contains(item))
            {
                settings.PushItems.Remove(item);
            }
        }

        internal static void OnNotificationOpened(FirebasePushNotificationResponseEventArgs args)
        {
            // Without a subscriber, nothing is parsed and queued messages stay for a later replay.
            if (PushNotificationOpened != null)
            {
                FireBaseDataObject pushData = new FireBaseDataObject(args, out ZalnolixTemplate_Error error);

                if (error == null)
                {
                    // Subscribers are notified only when the data contains groups, but the queue
                    // is cleared either way once parsing succeeds.
                    if (pushData.Groups != null)
                    {
                        PushNotificationOpened?.Invoke(null, pushData);
                    }

                    RegisterdPushMessageList.Clear();
                }
            }
        }

        public static void RegisterPushMessageOpened(FirebasePushNotificationResponseEventArgs args)
        {
            RegisterdPushMessageList.Add(args);
        }

        internal static void ThrowLastRegistered()
        {
            if (RegisterdPushMessageList.Count > 0)
            {
                // Only the newest queued message is replayed; the older ones are dropped when the
                // queue is cleared.
                OnNotificationOpened(RegisterdPushMessageList.LastOrDefault());
            }
        }
    }
}
