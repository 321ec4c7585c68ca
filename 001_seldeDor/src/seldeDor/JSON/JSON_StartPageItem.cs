namespace seldeDor.JSON
{
    /// <summary>
    /// One start page tile; it opens the side menu entry whose ID is SideMenuItemID.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class JSON_StartPageItem : AbstractJSONSerializable<JSON_StartPageItem>
    {
        [System.Runtime.Serialization.DataMember]
        public int SideMenuItemID { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Name { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Icon { get; set; }
    }
}
