/*
 * Data contract carrying a scanned QR code string under the JSON key code.
 */
using System.Runtime.Serialization;

namespace caltaVo.JSON
{
    [DataContract]
    public class JSON_JavaScriptInjectionQRCode
    {        
        [DataMember(Name = "code")]
        public string QRCode { get; set; }
    }
}
