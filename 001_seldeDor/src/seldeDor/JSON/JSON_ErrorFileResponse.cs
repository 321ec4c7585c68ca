/*
 * Response contract holding a result code and a message.
 */
namespace seldeDor.JSON
{
    [System.Runtime.Serialization.DataContract]
    public class JSON_ErrorFileResponse : AbstractJSONSerializable<JSON_ErrorFileResponse>
    {
        /// <summary>
        /// The enum is exchanged as its integer under the name "ResultCode", and the cast accepts
        /// any integer.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "ResultCode")]
        public int ResultCodeAsInt
        {
            get
            {
                return (int)ResultCode;
            }
            set
            {
                ResultCode = (utils.RestServiceResultCode)value;
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public utils.RestServiceResultCode ResultCode { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Message { get; set; }
    }
}
