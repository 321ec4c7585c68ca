/*
 * Settings contract listing the allowed network types as utils.NetworkType values.
 */
using System.Collections.Generic;

namespace seldeDor.JSON
{
    [System.Runtime.Serialization.DataContract]
    public class JSON_NetworkTypeSettings : AbstractJSONSerializable<JSON_NetworkTypeSettings>
    {
        [System.Runtime.Serialization.DataMember]
        public List<utils.NetworkType> AllowedNetworkTypes { get; set; }
    }
}
