using System.Globalization;
using System.Linq;
using System.Reflection;
using caltaVo.Resources;
using Xunit;

namespace caltaVo.Tests
{
    /// <summary>The library's texts in both languages it offers, and the images its code and XAML name.</summary>
    [Collection("Phone")]
    public class ResourcesTests
    {
        public ResourcesTests(PhoneFixture phone)
        {
        }

        [Fact]
        public void TextsFollowTheAppCultureInGermanAndEnglish()
        {
            PropertyInfo[] texts = typeof(AppResources).GetProperties(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(p => p.PropertyType == typeof(string)).ToArray();
            Assert.Equal(47, texts.Length);
            try
            {
                CaltaVo.Settings.CultureInfo = new CultureInfo("de-DE");
                Assert.All(texts, p => Assert.False(string.IsNullOrEmpty((string)p.GetValue(null)), p.Name));
                Assert.Equal("Einstellungen", AppResources.Settings);
                Assert.Equal("Einstellungen", Translator.Instance["Settings"]);
                Assert.Equal("Anmelden", Translator.Instance["Login"]);

                CaltaVo.Settings.CultureInfo = new CultureInfo("en-US");
                Assert.All(texts, p => Assert.False(string.IsNullOrEmpty((string)p.GetValue(null)), p.Name));
                Assert.Equal("Settings", AppResources.Settings);
                Assert.Equal("Settings", Translator.Instance["Settings"]);
                Assert.Equal("caltaVo.Resources.Images.Flag_GreatBritain.png", AppResources.Image_Flag);
                Assert.NotEqual(AppResources.ErrorReport_Description, new System.Resources.ResourceManager("caltaVo.Resources.AppResources", typeof(AppResources).Assembly).GetString("ErrorReport_Description", new CultureInfo("de-DE")));
            }
            finally
            {
                CaltaVo.Settings.CultureInfo = new CultureInfo("de-DE");
            }
        }

        [Fact]
        public void EveryImageTheCodeNamesIsEmbedded()
        {
            string[] names =
            {
                "tabbar_cog_black.png",
                "menu_usersolid.png",
                "tabbar_home_black",
                "tabbar_chevron_right_black.png",
                "tabbar_infocircle_black.png",
                "tabbar_usercog_black.png",
                "sign-out-alt_100x100.png",
                "Flag_Germany.png",
                "Flag_GreatBritain.png",
                "No_50x50.png",
                "OK_50x50.png",
                "trash_black_50x50.png",
                "eraser_white_80x80.png",
                "cut_white_80x80.png",
                "line_white_80x80.png",
                "palette_white_80x80.png",
                "definitiv_700x230.png",
                "tabbar_T_reverse_white.png",
                "tabbar_envolpe_reverse_white.png",
                "tabbar_exclamationsolid_red.png",
                "toolbar_save_white.png",
                "toolbar_trash_white.png",
            };
            Assert.All(names, name => Assert.True(EmbeddedResources.IsEmbeddedImage(name), name));
        }
    }
}
