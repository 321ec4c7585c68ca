/*
 * Request body posted by ZalnolixTemplate_Cloud.SendNotification: title, message, target group
 * names and an optional end date. SendNotification refuses to send it when Title or Message is
 * empty or Groups is null or empty.
 */
using seldeDor.JSON;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace caltaVo.JSON
{
    [DataContract]
    public class JSON_NotificationRequest : AbstractJSONSerializable<JSON_NotificationRequest>
    {

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// The nullable TerminationDate is exchanged as a string through JSONDateTime under the key
        /// TerminationDate.
        /// </summary>
        [DataMember(Name = "TerminationDate")]
        public string TerminationDateAsString
        {
            get => JSONDateTime.NullableToJsonDate(TerminationDate);
            set => TerminationDate = JSONDateTime.FromJsonDateToNullable(value);
        }

        [DataMember]
        public List<string> Groups { get; set; }

        [IgnoreDataMember]
        public DateTime? TerminationDate { get; set; }

    }
}
