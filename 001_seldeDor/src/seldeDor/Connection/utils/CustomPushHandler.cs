using Plugin.FirebasePushNotification;
using System.Collections.Generic;

namespace seldeDor.Connection.utils
{
    /// <summary>
    /// Class that implements all the interface methods to manage the push notification.
    /// </summary>
    public class CustomPushHandler : IPushNotificationHandler
    {
        /// <summary>
        /// Captures all the error raised during the receiving
        /// </summary>
        /// <param name="error">The exception thrown</param>
        public void OnError(string error)
        {
        }

        /// <summary>
        /// Method that raise when a notification is opened
        /// </summary>
        /// <param name="response">Class that containt the response values of the notification message</param>
        public void OnOpened(NotificationResponse response)
        {
        }

        /// <summary>
        /// Method that raise when a push notification is received.
        /// </summary>
        /// <param name="parameters">Dictionary that contains all the data values received with the notification</param>
        public void OnReceived(IDictionary<string, object> parameters)
        {
            // Actually nothing to do
        }
    }
}
