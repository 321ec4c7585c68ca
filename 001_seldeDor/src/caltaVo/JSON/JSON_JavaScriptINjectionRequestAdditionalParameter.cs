/*
 * Data contract for extra page parameters exchanged with injected JavaScript, using lower-camel
 * JSON names. Because it derives from AbstractJSONSerializable, it gets that base's JSON serialize
 * and deserialize helpers. Text holds a list of formatted text runs, each with its own font size,
 * colour and attributes, and Enabled is a plain flag.
 */
using seldeDor.JSON;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace caltaVo.JSON
{
    [DataContract]
    public class JSON_JavaScriptINjectionRequestAdditionalParameter : AbstractJSONSerializable<JSON_JavaScriptINjectionRequestAdditionalParameter>
    {
        [DataMember(Name ="pageVersionText")]
        public string PageVersionText { get; set; }

        [DataMember(Name = "pageNameText")]
        public string PageNameText { get; set; }
        
        [DataMember(Name = "title")]
        public string Title { get; set; }
        
        [DataMember(Name = "url")]
        public string URL { get; set; }

        [DataMember(Name = "phoneNr")]
        public string PhoneNr { get; set; }

        [DataMember(Name ="email")]
        public string Email { get; set; }
        
        [DataMember(Name ="errorText")]
        public string ErrorText { get; set; }

        [DataMember(Name ="text")]
        public List<JSON_JavaScriptInjectionFormattedText> Text { get; set; }

        [DataMember(Name ="enabled")]
        public bool Enabled { get; set; }
    }
}
