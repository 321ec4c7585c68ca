/*
 * Bar chart request for one machine: its name, current value, tick values and a colour sent as a
 * "#RRGGBB" string.
 */
using System.Xml.Serialization;
using Xamarin.Forms;

namespace seldeDor.JSON
{
    [System.Runtime.Serialization.DataContract]
    public class JSON_JavaScriptMachineBarChartRequest : AbstractJSONSerializable<JSON_JavaScriptMachineBarChartRequest>
    {
        [System.Runtime.Serialization.IgnoreDataMember]
        public Color ColorValue { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string MachineName { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "ColorValue")]
        public string ColorAsGoogleRGB
        {
            get
            {
                // Each channel runs from 0 to 1 and is scaled by 255 then truncated, and alpha is
                // dropped. For example, Color(1, 0.5, 0) gives 255, 127 and 0, written as
                // "#FF7F00".
                Color c = ColorValue;
                int r = (int)(c.R * 255);
                int g = (int)(c.G * 255);
                int b = (int)(c.B * 255);
                return string.Format("#{0:X2}{1:X2}{2:X2}", r, g, b);
            }
            set
            {
                ColorValue = Color.FromHex(value);
            }
        }
        [System.Runtime.Serialization.DataMember]
        public int CurrentValue { get; set; }
        [System.Runtime.Serialization.DataMember]
        public int[] Ticks { get; set; }


    }
}
