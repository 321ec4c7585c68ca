using caltaVo.DependencyServices;
using caltaVo.utils;
using Java.Util;
using System;
using System.Globalization;
using System.Threading;

[assembly: Xamarin.Forms.Dependency(typeof(caltaVo.Droid.DependencyServices.Localize_Android))]

namespace caltaVo.Droid.DependencyServices
{
    public class Localize_Android : ILocalize
    {
        /// <summary>
        /// Sets both the formatting culture and the UI culture, but only on the calling thread.
        /// </summary>
        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }

        public CultureInfo GetCurrentCultureInfo()
        {
            string netLanguage = "en";

            Java.Util.Locale androidLocale = Java.Util.Locale.Default;

            // Android writes locales as "de_CH", and .NET expects "de-CH", so the underscore is
            // replaced with a hyphen.
            netLanguage = AndroidToDotnetLanguage(androidLocale.ToString().Replace("_", "-"));

            System.Globalization.CultureInfo ci = null;
            try
            {
                // Tries three steps in order: the full code, then the language-only fallback, then
                // "en" if both fail.
                ci = new System.Globalization.CultureInfo(netLanguage);
            }
            catch (CultureNotFoundException)
            {
                try
                {

                    var fallbackCode = ToDotnetFallbackLanguage(new PlatformCulture(netLanguage));
                    ci = new System.Globalization.CultureInfo(fallbackCode);
                }
                catch (CultureNotFoundException)
                {
                    ci = new System.Globalization.CultureInfo("en");
                }
            }
            return ci;
        }


        string AndroidToDotnetLanguage(string androidLanguage)
        {
            // Codes not listed below are passed through unchanged.
            var netLanguage = androidLanguage;
            //certain languages need to be converted to CultureInfo equivalent
            switch (androidLanguage)
            {
                case "ms-BN":   // "Malaysian (Brunei)" not supported .NET culture
                case "ms-MY":   // "Malaysian (Malaysia)" not supported .NET culture
                case "ms-SG":   // "Malaysian (Singapore)" not supported .NET culture
                    netLanguage = "ms"; // closest supported
                    break;
                case "in-ID":  // "Indonesian (Indonesia)" has different code in  .NET
                    netLanguage = "id-ID"; // correct code for .NET
                    break;
                case "gsw-CH":  // "Schwiizertüütsch (Swiss German)" not supported .NET culture
                    netLanguage = "de-CH"; // closest supported
                    break;
            }
            return netLanguage;
        }


        string ToDotnetFallbackLanguage(PlatformCulture platCulture)
        {
            // Falls back to the language part only, so "xx-YY" becomes "xx". The one exception is
            // "gsw", which is mapped to "de-CH".
            var netLanguage = platCulture.LanguageCode; // use the first part of the identifier (two chars, usually);

            switch (platCulture.LanguageCode)
            {
                case "gsw":
                    netLanguage = "de-CH"; // equivalent to German (Switzerland) for this app
                    break;
            }
            return netLanguage;
        }

    }
}
