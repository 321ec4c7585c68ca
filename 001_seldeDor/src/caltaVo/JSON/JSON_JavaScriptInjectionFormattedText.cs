/*
 * Data contract for one formatted text run, giving font size, text, colour and font attributes;
 * lists of these fill the Text member of the additional-parameter contract.
 */
using System.Runtime.Serialization;
using Xamarin.Forms;

namespace caltaVo.JSON
{
    [DataContract]
    public class JSON_JavaScriptInjectionFormattedText
    {
        [DataMember(Name = "FontSize")]
        public int FontSize { get; set; }

        [DataMember(Name = "Text")]
        public string Text { get; set; }

        /// <summary>
        /// Colour crosses JSON only through this property: reading converts Color with ToHex and
        /// writing parses it with Color.FromHex, while Color itself is left out of the contract.
        /// </summary>
        [DataMember(Name = "Color")]
        public string ColorAsHexString
        {
            get { return Color.ToHex(); }
            set { Color = Color.FromHex(value); }
        }
        [DataMember(Name = "FontAttributes")]
        public FontAttributes FontAttributes { get; set; }

        [IgnoreDataMember]
        public Color Color { get; set; }
        
        
    }
}
