/*
 * Data contract carrying one URL string under the JSON key url.
 */
using System.Runtime.Serialization;

namespace caltaVo.JSON
{
    [DataContract]
    public class JSON_JavaScriptInjectionRequestURL
    {        
        [DataMember(Name = "url")]
        public string URL { get; set; }
    }
}
