/*
 * Data contract for a signature pad result: a cancel flag and the image bytes. The bytes are
 * exchanged as a Base64 string through ImageAsString, and the Image property itself is left out of
 * the contract.
 */
using System;
using System.Runtime.Serialization;

namespace caltaVo.JSON
{
    [DataContract]
    public class JSON_JavaScriptInjectionSignaturPad
    {
        [DataMember(Name = "IsUserCanceld")]
        public bool IsUserCanceld { get; set; }

        [DataMember(Name = "Image")]
        public string ImageAsString
        {
            // A cancelled pad (no Image) is sent as null.
            get { return Image == null ? null : Convert.ToBase64String(Image); }
            set { Image = Convert.FromBase64String(value); }
        }

        [IgnoreDataMember]
        public byte[] Image { get; set; }
    }
}
