/*
 * Adds two checks to strings: whether a value is an absolute http or https URL, and whether it
 * names an embedded image.
 */
using caltaVo.Resources;
using Newtonsoft.Json;
using System;
using System.Net.Mail;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace caltaVo.utils
{
    public static class StringExtension
    {
        public static bool IsURL(this string value)
        {
            // Relative paths and other schemes, such as ftp, return false.
            return Uri.TryCreate(value, UriKind.Absolute, out Uri uriResult) && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
        }

        public static bool IsEmbeddedResource(this string value)
        {
            return EmbeddedResources.IsEmbeddedImage(value);
        }
    }
}
