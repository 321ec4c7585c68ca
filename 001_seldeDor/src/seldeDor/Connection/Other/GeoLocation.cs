/*
 * Wraps a one-shot device location lookup in a result object that holds either coordinates with a
 * timestamp or an error, so callers check the error instead of catching exceptions. The
 * parameterless lookup asks for medium accuracy with a ten-second platform timeout and maps each
 * kind of failure to an error code. The overload races that lookup against its own delay and
 * reports a Timeout error if the delay finishes first.
 */
using Xamarin.Essentials;
using seldeDor.ErrorManagment;
using System.Threading.Tasks;

namespace seldeDor.Connection.Other
{
    /// <summary>
    /// On success error is null and Latitude, Longitude and TimeStamp are set; on failure only
    /// error is set, the coordinates stay null and TimeStamp keeps its default.
    /// </summary>
    public class GeoLocation
    {
        public ZalnolixTemplate_Error error { get; set; }
        public System.DateTimeOffset TimeStamp { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
    }

    public static class GeoLocator
    {
        public static async Task<GeoLocation> GetCurrentPositionAsync()
        {
            // Starts as an empty result so every failure branch below only has to attach an error
            // to it.
            GeoLocation ret = new GeoLocation();


            try
            {

                var request = new GeolocationRequest(GeolocationAccuracy.Medium, System.TimeSpan.FromSeconds(10));
                var location = await Geolocation.GetLocationAsync(request).ConfigureAwait(true);

                // A null location means no fix was returned; it is reported as an Undefined error
                // rather than thrown.
                if (location != null)
                {
                    // A fresh object replaces ret, so a successful result always has error null.
                    ret = new GeoLocation()
                    {
                        Longitude = location.Longitude,
                        Latitude = location.Latitude,
                        TimeStamp = location.Timestamp
                    };
                }
                else
                {
                    ret.error = new ZalnolixTemplate_Error()
                    {
                        ErrorCode = ErrorCode.Undefined,
                        Message = "Ein Unbekannter Fehler ist aufgetreten"
                    };
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // The three platform exceptions all map to InternalError and differ only in the
                // message prefix.
                ret.error = new ZalnolixTemplate_Error()
                {
                    ErrorCode = ErrorCode.InternalError,
                    Message = "Not supported on device. Exception: " + fnsEx.Message
                };
            }
            catch (FeatureNotEnabledException fneEx)
            {
                ret.error = new ZalnolixTemplate_Error()
                {
                    ErrorCode = ErrorCode.InternalError,
                    Message = "Not enabled on device.  Exception: " + fneEx.Message
                };
            }
            catch (PermissionException pEx)
            {
                ret.error = new ZalnolixTemplate_Error()
                {
                    ErrorCode = ErrorCode.InternalError,
                    Message = "Permission exception. Exception: " + pEx.Message
                };
            }
            catch (System.Exception ex)
            {
                // Any other exception becomes Undefined with its raw message; this catch has to
                // stay last so the specific types above are matched first.
                ret.error = new ZalnolixTemplate_Error()
                {
                    ErrorCode = ErrorCode.Undefined,
                    Message = ex.Message
                };
            }

            return ret;
        }

        /// <summary>
        /// Task.WhenAny completes with whichever task ends first. Example: with timmeoutms 3000 and
        /// no fix after 3 s, the delay wins and a Timeout error is returned, while the inner lookup
        /// (up to 10 s) goes on and its result is discarded. A value of -1 makes Task.Delay wait
        /// indefinitely.
        /// </summary>
        public static async Task<GeoLocation> GetCurrentPositionAsync(int timmeoutms)
        {

            GeoLocation ret = null;
            var lookup = GetCurrentPositionAsync();
            if (lookup == await Task.WhenAny(lookup, Task.Delay(timmeoutms)))
            {
                // Result does not block here because lookup has already completed, and exceptions are
                // caught inside the inner method.
                ret = lookup.Result;
            }
            else
            {
                // A timed-out result carries only the error and no coordinates.
                ret = new GeoLocation()
                {
                    error = new ZalnolixTemplate_Error()
                    {
                        ErrorCode = ErrorCode.Timeout,
                        Message = "Es ist ein Timeout aufgetreten"
                    }
                };
            }

            return ret;
        }
    }
}
