/*
 * Switches the app's culture between German and English and checks that every string resource of
 * AppResources, and the Translator lookup, follow it. The test joins the phone collection so that
 * the running app's CaltaVo.Settings exist. It sets German again at the end, because other tests
 * in the collection match German screen texts.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using caltaVo.Resources;
using Xunit;

namespace caltaVo.Tests
{
    /// <summary>The library's texts in both languages it offers.</summary>
    [Collection("Phone")]
    public class ResourcesTests
    {
        /// <summary>
        /// Taking the fixture makes xUnit create the phone and its started app before this class
        /// runs.
        /// </summary>
        public ResourcesTests(PhoneFixture phone)
        {
        }

        [Fact]
        public void TextsFollowTheAppCultureInGermanAndEnglish()
        {
            // Public and non-public static string properties are collected; the count of 47 below
            // must change whenever a text is added or removed.
            PropertyInfo[] texts = typeof(AppResources).GetProperties(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(p => p.PropertyType == typeof(string)).ToArray();
            Assert.Equal(47, texts.Length);
            try
            {
                CaltaVo.Settings.CultureInfo = new CultureInfo("de-DE");
                // Every text must resolve to something in each culture; the property name is the
                // failure message.
                Assert.All(texts, p => Assert.False(string.IsNullOrEmpty((string)p.GetValue(null)), p.Name));
                Assert.Equal("Einstellungen", AppResources.Settings);
                Assert.Equal("Einstellungen", Translator.Instance["Settings"]);
                Assert.Equal("Anmelden", Translator.Instance["Login"]);

                CaltaVo.Settings.CultureInfo = new CultureInfo("en-US");
                Assert.All(texts, p => Assert.False(string.IsNullOrEmpty((string)p.GetValue(null)), p.Name));
                Assert.Equal("Settings", AppResources.Settings);
                Assert.Equal("Settings", Translator.Instance["Settings"]);
                Assert.Equal("caltaVo.Resources.Images.Flag_GreatBritain.png", AppResources.Image_Flag);
                // Checks that the English description is its own text, not the German one reached
                // through fallback.
                Assert.NotEqual(AppResources.ErrorReport_Description, new System.Resources.ResourceManager("caltaVo.Resources.AppResources", typeof(AppResources).Assembly).GetString("ErrorReport_Description", new CultureInfo("de-DE")));
            }
            finally
            {
                // In finally, so a failed assertion still leaves German for the rest of the
                // collection.
                CaltaVo.Settings.CultureInfo = new CultureInfo("de-DE");
            }
        }
    }
}
