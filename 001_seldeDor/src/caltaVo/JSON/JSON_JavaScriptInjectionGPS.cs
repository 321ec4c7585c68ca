/*
 * Data contract for a GPS position with optional longitude, latitude and time. The time is
 * exchanged through DateAsString, which uses JSONDateTime to convert the nullable Date to and from
 * its JSON string form.
 */
using System;
using System.Runtime.Serialization;
using seldeDor.JSON;

namespace caltaVo.JSON
{
    [DataContract]
    public class JSON_JavaScriptInjectionGPS
    {      

        [DataMember(Name = "longitude")]
        public double? Longitude { get; set; }

        [DataMember(Name = "latitude")]
        public double? Latitude { get; set; }

        [DataMember(Name = "date")]
        public string DateAsString
        {
            get => JSONDateTime.NullableToJsonDate(Date);
            set => Date = JSONDateTime.FromJsonDateToNullable(value);
        }

        [IgnoreDataMember]
        public DateTime? Date { get; set; }
    }
}
