/*
 * Data contracts for the app layout settings. One root object carries push notification options,
 * info links, a hex colour, a modification time, and nested image and menu groups. The nested
 * types are plain containers that the root reaches through Images and AppMenu.
 */
using System;
using System.Collections.Generic;

namespace seldeDor.JSON
{
    [System.Runtime.Serialization.DataContract]
    public class JSON_AppStructure : AbstractJSONSerializable<JSON_AppStructure>
    {
        /// <summary>
        /// Not serialized itself; it travels as ModifyOnAsString.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime ModifyOn { get; set; }
        [System.Runtime.Serialization.DataMember]
        public bool PushNotificationTermination { get; set; }
        [System.Runtime.Serialization.DataMember]
        public int PushNotificationDelay_Minutes { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string InfoPrivacyURI { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string InfoImpressumURI { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string InfoContactLink { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string HexColorValue { get; set; }
        /// <summary>
        /// Holds ModifyOn as epoch milliseconds. Reading it back accepts every form JSONDateTime
        /// understands, and null or blank text sets ModifyOn to DateTime.MinValue.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string ModifyOnAsString
        {
            get
            {
                return ModifyOn.ToJsonDate();
            }
            set
            {
                ModifyOn = value.FromJsonDate();
            }
        }
        [System.Runtime.Serialization.DataMember]
        public Json_Images Images { get; set; }
        [System.Runtime.Serialization.DataMember]
        public Json_AppMenu AppMenu { get; set; }
    }

    /// <summary>
    /// One image entry with an optional overlay, reused for the header, footer and side menu.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class JSON_Image : AbstractJSONSerializable<JSON_Image>
    {
        [System.Runtime.Serialization.DataMember]
        public string Image { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string OverlayImage { get; set; }
    }

    [System.Runtime.Serialization.DataContract]
    public class Json_Images : AbstractJSONSerializable<Json_Images>
    {
        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.List<JSON_Image> HeaderImages { get; set; }
        [System.Runtime.Serialization.DataMember]
        public JSON_Image FooterImage { get; set; }
        [System.Runtime.Serialization.DataMember]
        public JSON_Image SideMenuImage { get; set; }
    }

    /// <summary>
    /// Menu definition made of side menu entries, start page entries and push groups, each held as
    /// a list.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class Json_AppMenu : AbstractJSONSerializable<Json_AppMenu>
    {
        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.List<JSON_AppSideMenuItem> SideMenuItems { get; set; }
        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.List<JSON_StartPageItem> StartPageItem { get; set; }
        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.List<JSON_PushGroups> PushGroups { get; set; }
    }

}
