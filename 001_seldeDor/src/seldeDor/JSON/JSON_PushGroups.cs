namespace seldeDor.JSON
{
    /// <summary>
    /// One push group (topic) with its title and description; a notification of the group opens
    /// the side menu entry whose ID is SideMenuItemID.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class JSON_PushGroups : AbstractJSONSerializable<JSON_PushGroups>
    {
        [System.Runtime.Serialization.DataMember]
        public int SideMenuItemID { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string PushGroup { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Title { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Description { get; set; }
    }
}
