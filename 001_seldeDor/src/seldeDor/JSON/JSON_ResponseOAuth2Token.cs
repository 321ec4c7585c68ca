/*
 * OAuth2 token response with the token type, lifetime in seconds, access and refresh tokens, and
 * an expiry date.
 */
using System;

namespace seldeDor.JSON
{
    [System.Runtime.Serialization.DataContract]
    public class JSON_ResponseOAuth2Token : AbstractJSONSerializable<JSON_ResponseOAuth2Token>
    {
        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime ExpireDate { get; set; }

        /// <summary>
        /// ExpireDate travels as epoch milliseconds under "ExpireDate", and missing or blank text
        /// becomes DateTime.MinValue. Nothing here derives it from Expires_in.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name ="ExpireDate")]
        public string DateTimeAsString
        {
            get
            {
                return ExpireDate.ToJsonDate();
            }
            set
            {
                ExpireDate = JSONDateTime.FromJsonDate(value);
            }
        }

        [System.Runtime.Serialization.DataMember]
        public string Token_type { get; set; }
        [System.Runtime.Serialization.DataMember]
        public int Expires_in { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Access_token { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Refresh_token { get; set; }

    }
}
