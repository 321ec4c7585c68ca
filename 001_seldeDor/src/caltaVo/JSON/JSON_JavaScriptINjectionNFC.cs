/*
 * Data contract carrying an NFC tag identifier under the JSON key tagID.
 */
using System.Runtime.Serialization;

namespace caltaVo.JSON
{
    [DataContract]
    public class JSON_JavaScriptINjectionNFC
    {        
        [DataMember(Name = "tagID")]
        public string TagID { get; set; }
    }
}
