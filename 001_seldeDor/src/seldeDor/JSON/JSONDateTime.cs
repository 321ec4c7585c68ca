/*
 * Converts between DateTime and the JSON date forms used here. Output is always whole milliseconds
 * since the Unix epoch, as a string. Input may be a German-style date, an ISO-like date and time,
 * or epoch milliseconds. Epoch input may be wrapped in /Date(...)/ and followed by a four-digit
 * +hhmm or -hhmm offset. The two exact-format attempts run before the epoch path, so a matching
 * date string never reaches the number parsing.
 */
using System;
using System.Globalization;

namespace seldeDor.JSON
{
    public static class JSONDateTime
    {
        private static CultureInfo cultureDeutsch {get; set;} = new CultureInfo("de-DE");
        public static readonly DateTime JSON_START_DATE_19700101 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly string[] _formats = new string[]
        {
            @"dd.MM.yyyy",
            @"dd.MM.yyyy HH:mm:ss"
        };

        private static readonly string[] _isoFormats = new string[]
        {
            @"yyyy-MM-dd HH:mm:ss"
        };

        public static string ToJsonDate(this DateTime date)
        {
            // Converts to UTC first, so a local time and its UTC equivalent give the same number.
            // For example, 1970-01-01 00:00:01 UTC gives "1000".
            return Math.Round(new TimeSpan(date.ToUniversalTime().Ticks - JSONDateTime.JSON_START_DATE_19700101.Ticks).TotalMilliseconds, 0).ToString();
        }

        public static string NullableToJsonDate(this DateTime? date)
        {
            if (!date.HasValue) return null;
            return date.Value.ToJsonDate();
        }

        public static DateTime? FromJsonDateToNullable(this string dateAsJsonString)
        {
            if (string.IsNullOrWhiteSpace(dateAsJsonString))
            {
                return default(DateTime?);
            }

            DateTime result;
            if (DateTime.TryParseExact(dateAsJsonString, _formats, cultureDeutsch, DateTimeStyles.None, out result))
            {
                return result;
            }

            if (DateTime.TryParseExact(dateAsJsonString, _isoFormats, cultureDeutsch, DateTimeStyles.None, out result))
            {
                return result;
            }

            // From here the text is read as epoch milliseconds.
            if (dateAsJsonString.StartsWith(@"/Date(") && dateAsJsonString.EndsWith(@")/"))
            {
                dateAsJsonString = dateAsJsonString.Substring(6, dateAsJsonString.Length - 8);
            }

            bool plus = true;
            string timezoneTime = null;
            int index = dateAsJsonString.IndexOf(@"+");

            if (index >= 0)
            {
                plus = true;
                // The offset is kept only when exactly four characters follow the sign. Otherwise
                // the part after the sign is dropped and no offset is applied.
                if (index == dateAsJsonString.Length - 5)
                {
                    timezoneTime = dateAsJsonString.Substring(index + 1, 4);
                }
                dateAsJsonString = dateAsJsonString.Substring(0, index);
            }
            else
            {
                // Searching from index 1 skips a leading minus, so "-5000" stays a negative
                // millisecond count instead of being split as an offset.
                index = dateAsJsonString.IndexOf(@"-", 1);
                if (index >= 0)
                {
                    plus = false;
                    if (index == dateAsJsonString.Length - 5)
                    {
                        timezoneTime = dateAsJsonString.Substring(index + 1, 4);
                    }
                    dateAsJsonString = dateAsJsonString.Substring(0, index);
                }
            }

            DateTime resultUTC = JSONDateTime.JSON_START_DATE_19700101;
            resultUTC = resultUTC.AddMilliseconds(Convert.ToDouble(dateAsJsonString));
            result = resultUTC.ToLocalTime();
            if (timezoneTime != null)
            {
                double minutes = (Convert.ToDouble(timezoneTime.Substring(0, 2)) * 60) + Convert.ToDouble(timezoneTime.Substring(2, 2));
                result = result.AddMinutes(plus ? minutes : minutes * -1);
            }

            return result;
        }

        public static DateTime FromJsonDate(this string dateAsJsonString)
        {
            DateTime? returnValue = dateAsJsonString.FromJsonDateToNullable();
            // Null or blank input gives DateTime.MinValue instead of null.
            return returnValue ?? DateTime.MinValue;
        }
    }
}
