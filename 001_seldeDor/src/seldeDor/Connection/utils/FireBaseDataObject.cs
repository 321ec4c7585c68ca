/*
 * Copies the data dictionary of a Firebase push notification into string properties, a group list
 * and a click action. Each key is looked up with TryGetValue, so a missing key leaves its property
 * null. Groups are parsed from a JSON array and the click action from an integer. An
 * ArgumentNullException is logged and handed back through the error out parameter; any other
 * exception reaches the caller.
 */
using seldeDor.ErrorManagment;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using seldeDor.utils;
using Plugin.FirebasePushNotification;

namespace seldeDor.Connection.utils
{
    /// <summary>
    /// Framework standard fire base data object
    /// </summary>
    public class FireBaseDataObject
    {
        public string GoogleDeliveredProproty { get; set; }
        public string GooglesentTime { get; set; }
        public string GoogleTTL { get; set; }
        public string From { get; set; }
        public string GoogleOrginalPrority { get; set; }
        public string CollapseKey { get; set; }
        public string GoogleMessageID { get; set; }
        public PushClickAction ClickAction { get; set; }
        public List<string> Groups { get; set; }
        public FireBaseDataObject(FirebasePushNotificationResponseEventArgs args , out ZalnolixTemplate_Error error)
        {
            // Stays null on success, and also when args is null, which leaves every property at
            // its default.
            error = null;
            try
            {
                if (args != null)
                {
                    object value;
                    args.Data.TryGetValue("from", out value);

                    object value_ttl;
                    args.Data.TryGetValue("google.ttl", out value_ttl);

                    object value_collapse;
                    args.Data.TryGetValue("collapse_key", out value_collapse);

                    object value_clickaction;
                    args.Data.TryGetValue("click_action", out value_clickaction);

                    object value_sentTime;
                    args.Data.TryGetValue("google.sent_time", out value_sentTime);

                    object value_messageID;
                    args.Data.TryGetValue("google.message_id", out value_messageID);

                    object value_oriPriority;
                    args.Data.TryGetValue("google.original_priority", out value_oriPriority);

                    object value_deliveredPriority;
                    args.Data.TryGetValue("google.delivered_priority", out value_deliveredPriority);

                    object value_groups;
                    args.Data.TryGetValue("groups", out value_groups);

                    // A missing key casts to null; a value of another type throws
                    // InvalidCastException, which passes through the catch below.
                    From = (string)value;
                    GoogleTTL = (string)value_ttl;
                    CollapseKey = (string)value_collapse;
                    GooglesentTime = (string)value_sentTime;
                    GoogleMessageID = (string)value_messageID;
                    GoogleOrginalPrority = (string)value_oriPriority;
                    GoogleDeliveredProproty = (string)value_deliveredPriority;
                    if (value_groups != null)
                    {
                        // A value such as ["a","b"] gives a two-item list; without the key Groups
                        // stays null rather than empty.
                        Groups = JsonConvert.DeserializeObject<List<string>>((string)value_groups);
                    }
                    // A missing or non-numeric value fails TryParse and maps to noAction; "2" is
                    // cast to the enum value 2 even if no member defines it.
                    if (Int32.TryParse((string)value_clickaction, out int i))
                    {
                        ClickAction = (PushClickAction)i;
                    }
                    else
                    {
                        ClickAction = PushClickAction.noAction;
                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                // The error carries InternalError and the exception message.
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex);
                error = new ZalnolixTemplate_Error() { ErrorCode = ErrorCode.InternalError, Message = ex.Message };
            }
        }
    }
}
