/*
 * Request contract for sending error file text together with the app name, version and operating
 * system.
 */
using seldeDor.utils;

namespace seldeDor.JSON
{
    [System.Runtime.Serialization.DataContract]
    public class JSON_ErrorFileRequest : AbstractJSONSerializable<JSON_ErrorFileRequest>
    {

        /// <summary>
        /// ErrorFileType goes over the wire as its integer value. An incoming number is cast
        /// without a range check, so unknown numbers survive as unnamed enum values.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "ErrorFileType")]
        public int ErrorFileTypeInt
        {
            get
            {
                return (int)ErrorFileType;
            }
            set
            {
                ErrorFileType = (ErrorFileType)value;
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public ErrorFileType ErrorFileType { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string AppName { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string AppVersion { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string OS { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Text { get; set; }

    }
}
