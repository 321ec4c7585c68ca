/*
 * Data contract holding a connectivity state as a string under the JSON key connectivity.
 */
using caltaVo.API;
using System.Runtime.Serialization;

namespace caltaVo.JSON
{
    [DataContract]
    public class JSON_JavaScriptInjectionConnectivity
    {
       
        [DataMember(Name = "connectivity")]
        public string Connectivity { get; set; }
    }
}
