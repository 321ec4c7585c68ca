/*
 * Data contract of five colour entries, mainColor through fifthColor, all kept as plain strings;
 * nothing here checks or converts their format.
 */
using System.Runtime.Serialization;
using Xamarin.Forms;

namespace caltaVo.JSON
{
    [DataContract]
    public class JSON_JavaScriptInjectionColorTemplate
    {

        [DataMember(Name="mainColor")]
        public string MainColor { get; set; }
        [DataMember(Name = "secondaryColor")]
        public string SecondaryColor { get; set; }
        [DataMember(Name = "thirdColor")]
        public string ThirdColor { get; set; }
        [DataMember(Name = "fourthColor")]
        public string FourthColor { get; set; }
        [DataMember(Name = "fifthColor")]
        public string FifthColor { get; set; }
    }
}
