using System.Collections.Generic;
using seldeDor.utils;

namespace seldeDor.JSON
{
    /// <summary>
    /// One side menu entry of the app structure sent by the server; Items holds its children.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class JSON_AppSideMenuItem : AbstractJSONSerializable<JSON_AppSideMenuItem>
    {
        [System.Runtime.Serialization.DataMember]
        public int ID { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Name { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Icon { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string URL { get; set; }
        /// <summary>
        /// Sent as the ZalnolixOS number; 0 (Any) shows the entry on every platform.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public ZalnolixOS OSAvailability { get; set; }
        [System.Runtime.Serialization.DataMember]
        public List<JSON_AppSideMenuItem> Items { get; set; }
    }
}
