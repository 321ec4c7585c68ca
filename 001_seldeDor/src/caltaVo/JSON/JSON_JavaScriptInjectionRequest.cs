/*
 * Describes a request as data-contract JSON. Each property is written under the key given in its
 * DataMember name, and the nested parameter object sits under "parameter". The JSON key names are
 * fixed by those attributes, so renaming a property does not change them.
 */
using System.Runtime.Serialization;
using seldeDor.JSON;

namespace caltaVo.JSON
{
    [DataContract]
    public class JSON_JavaScriptInjectionRequest : AbstractJSONSerializable<JSON_JavaScriptInjectionRequest>
    {
        #region Properties


        [DataMember(Name = "requestAppId")]
        public string RequestAppId
        {
            get;
            set;
        }

        [DataMember(Name = "callback")]
        public string Callback
        {
            get;
            set;
        }

        [DataMember(Name = "callbackResolveKey")]
        public string CallbackResolveKey
        {
            get;
            set;
        }

        /// <summary>
        /// The C# name differs from the JSON key here, so lookups by key must use "parameter".
        /// </summary>
        [DataMember(Name = "parameter")]
        public JSON_JavaScriptINjectionRequestAdditionalParameter AdditionalParameter
        {
            get;
            set;
        }

        #endregion
        #region Constructors

        public JSON_JavaScriptInjectionRequest()
        {

        }

        #endregion
    }
}
