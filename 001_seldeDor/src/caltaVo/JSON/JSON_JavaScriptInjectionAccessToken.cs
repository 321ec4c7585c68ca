/*
 * Data contract passing an access token and a display name; the display name uses the JSON key
 * Anzeigename.
 */
using caltaVo.API;
using System.Runtime.Serialization;

namespace caltaVo.JSON
{
    [DataContract]
    public class JSON_JavaScriptInjectionAccessToken
    {        
        [DataMember(Name ="Token")]
        public string Token { get; set; }

        [DataMember(Name = "Anzeigename")]
        public string DisplayName { get; set; }
    }
}
