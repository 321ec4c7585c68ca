/*
 * Generic response envelope with a message, a result code and a typed payload whose type must
 * implement IJSONSerializable.
 */
namespace seldeDor.JSON
{
    [System.Runtime.Serialization.DataContract]
    public class JSON_BaseResponse<T> : AbstractJSONSerializable<JSON_BaseResponse<T>> where T : IJSONSerializable
    {
        [System.Runtime.Serialization.DataMember]
        public string Message { get; set; }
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
        [System.Runtime.Serialization.DataMember(Name = "Data")]
        public T Data { get; set; }
        /// <summary>
        /// Second wire name for the same ResultCode. Both "ResultCode" and "SuccessCode" are
        /// written with the same number, and on reading whichever is assigned last wins.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "SuccessCode")]
        public int SuccessCodeAsInt 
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
        /// <summary>
        /// Alias of Message, so the text is sent under both names.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string Description { get { return Message; } set { Message = value; } }
    }
}
