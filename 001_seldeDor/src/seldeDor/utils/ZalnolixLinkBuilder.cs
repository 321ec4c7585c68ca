using Xamarin.Essentials;

namespace seldeDor.utils
{
    public static class ZalnolixLinkBuilder
    {
        /// <summary>
        /// Appends the platform the app runs on as query parameter "os" ("Android" or "iOS", the
        /// ZalnolixOS names), so the server can serve the page for it.
        /// </summary>
        public static string AddOSParameter(string url)
        {
            if (string.IsNullOrEmpty(url))
                return url;
            ZalnolixOS os = DeviceInfo.Platform == DevicePlatform.Android ? ZalnolixOS.Android : ZalnolixOS.iOS;
            return url + (url.Contains("?") ? "&" : "?") + "os=" + os;
        }
    }
}
