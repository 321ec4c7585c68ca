using System;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace seldeDor.JSON
{
    /// <summary>
    /// Base of the JSON classes. Only [DataMember] properties travel, under their Name if given;
    /// names are matched case-insensitively when reading. Errors are reported through the out
    /// parameter, never thrown.
    /// </summary>
    [DataContract]
    public abstract class AbstractJSONSerializable<T> : IJSONSerializable where T : AbstractJSONSerializable<T>
    {
        // Dates travel as strings ("/Date(...)/", millisecond counts), so they are kept as read.
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
        };

        /// <summary>
        /// The JSON of the object as it is now; setting it fills the object from the given JSON.
        /// </summary>
        [IgnoreDataMember]
        public string JSONContent
        {
            get
            {
                return ToJSON(out _);
            }
            set
            {
                JsonConvert.PopulateObject(value, this, settings);
            }
        }

        public string ToJSON(out string error)
        {
            error = null;
            try
            {
                return JsonConvert.SerializeObject(this, settings);
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return null;
            }
        }

        public string ToJSON(Encoding encoding, out string error)
        {
            string json = ToJSON(out error);
            if (json == null || encoding == null)
                return json;
            return encoding.GetString(encoding.GetBytes(json));
        }

        /// <summary>
        /// Gives null and sets error when json is empty or not valid for T.
        /// </summary>
        public static T DeSerializeJson(string json, out string error)
        {
            error = null;
            if (string.IsNullOrWhiteSpace(json))
            {
                error = "Empty JSON";
                return null;
            }
            try
            {
                T result = JsonConvert.DeserializeObject<T>(json, settings);
                if (result == null)
                    error = "JSON holds no object";
                return result;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return null;
            }
        }
    }
}
