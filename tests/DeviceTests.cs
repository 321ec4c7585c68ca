/*
 * Checks on the running phone that the app starts in MainActivity with a RootPage whose side menu
 * opens from the toolbar, and that finger strokes on the signature pad reach the page's JavaScript
 * callback as an image. Both tests share the fixture of the "Phone" collection. The second test
 * uses the fixture's Root folder and ServerUrl to run a separate device session, driven by a list
 * of scripted commands.
 */
using System;
using System.IO;
using System.Linq;
using caltaVo.Resources;
using Newtonsoft.Json.Linq;
using seldeDor.Resources.layout.menu;
using seldeDor.Resources.layout.pages;
using SkiaSharp;
using StandIn;
using valreTo.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace caltaVo.Tests
{
    /// <summary>The app's start on the phone: the launcher's MainActivity, and strokes the phone delivers.</summary>
    [Collection("Phone")]
    public class DeviceTests
    {
        /// <summary>
        /// Shared fixture of the collection; the drawing test takes its data root folder and server
        /// address from it.
        /// </summary>
        readonly PhoneFixture phone;

        public DeviceTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        [Fact]
        public void Start_ShowsRootPageWithItsSideMenu()
        {
            Assert.IsType<MainActivity>(Phone.ForegroundActivity);
            RootPage root = Assert.IsType<RootPage>(Application.Current.MainPage);
            Assert.Same(root, CaltaVo.RootPage);
            Assert.IsType<NavigationPage>(root.Detail);

            // The drawer button of the toolbar opens the side menu.
            Assert.True(Phone.Tap(Platform.ShownToolbar.NavigationButton));
            // The finally closes the drawer whatever the asserts do, so the shared app does not
            // keep the menu open.
            try
            {
                SideMenuRootPage menu = Assert.IsType<SideMenuRootPage>(Platform.ShownMenu);
                string[] rows = Screen.Texts(Platform.GetRenderer(menu).View);
                Assert.Contains("Home", rows);
                Assert.Contains(Translator.Instance["Login"], rows);
                // Settings must be the menu's last row, not merely present in it.
                Assert.Equal(Translator.Instance["Settings"], rows.Last());
            }
            finally
            {
                root.IsPresented = false;
            }
        }

        [Fact]
        public void Draw_StrokesGoUpToTheSignaturePadThatTakesThem()
        {
            // A fresh folder name on each run, so the device session starts without data from
            // earlier runs.
            string data = Path.Combine(phone.Root, "device-" + Guid.NewGuid().ToString("N"));
            // The script taps home, asks the page for a signature through getUserSignature with
            // callback u and key k1, draws two strokes and taps the pad's third image; the
            // session's output text is returned.
            string output = Screen.RunDevice(data, phone.ServerUrl, "tap tabbar_home_black.png",
                "js getUserSignature {\"callback\":\"u\",\"callbackResolveKey\":\"k1\",\"parameter\":{\"title\":\"Abnahme\",\"text\":[{\"Text\":\"Auftrag 4711\"}]}}",
                "draw 20 20 120 80", "draw 30 90 150 40", "tap image 3");

            // The pad's OK (its third image) answers the page with the strokes.
            JObject answer = Screen.Answer(output.Split('\n').Single(l => l.StartsWith("script: javascript: u('", StringComparison.Ordinal)));
            // False means the pad was confirmed, not cancelled.
            Assert.False((bool)answer["SigningPad"]["IsUserCanceld"]);
            // Stroke coordinates are device-independent units, and the density turns them into
            // image pixels; at density 2 the point (70, 50) is pixel (140, 100).
            float d = (float)Phone.Density;
            using (SKBitmap picture = SKBitmap.Decode(Convert.FromBase64String((string)answer["SigningPad"]["Image"])))
            {
                // A corner far from both strokes stays white, so the image is not simply filled.
                Assert.Equal(SKColors.White, picture.GetPixel(5, 5));
                // Midpoint of the first stroke: (20+120)/2 by (20+80)/2.
                Assert.NotEqual(SKColors.White, picture.GetPixel((int)(70 * d), (int)(50 * d)));
                // Midpoint of the second stroke: (30+150)/2 by (90+40)/2.
                Assert.NotEqual(SKColors.White, picture.GetPixel((int)(90 * d), (int)(65 * d)));
            }
        }
    }
}
