/*
 * Exercises two pages on the phone: a machine status bar chart view, whose web view loads a local
 * HTML page and receives its data through a script call, and the info page's licence list, reached
 * through the menu. Each test shows its page through Screen and closes it or returns home in a
 * finally block, so a failed assertion leaves no page open for the later tests in the Phone
 * collection.
 */
using System.Linq;
using caltaVo.Resources;
using MachineTemplates;
using Newtonsoft.Json.Linq;
using seldeDor.Resources.layout.pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using AWebView = Android.Webkit.WebView;

namespace caltaVo.Tests
{
    /// <summary>Pages the app builds itself: the machine status chart from its local web page (J36) and the licences of the info page (J26).</summary>
    [Collection("Phone")]
    public class WebPagesTests
    {
        /// <summary>
        /// xUnit supplies the Phone collection's shared fixture here; it is taken but not stored.
        /// </summary>
        public WebPagesTests(PhoneFixture phone)
        {
        }

        /// <summary>The chart the view handed to the page's inputData last.</summary>
        static JObject Chart(AWebView web) => Screen.Answer(Screen.Script(web, "javascript: inputData('"));

        /// <summary>
        /// Sets the four borders in ascending order, from critical bottom 10 to critical top 90;
        /// the expected ticks and the colour rows below depend on exactly these values.
        /// </summary>
        static void Limits(MachineStatusTemplateBarChartView machine)
        {
            machine.CriticalBottomBorder = 10;
            machine.WarningBottomBorder = 20;
            machine.WarningTopBorder = 80;
            machine.CriticalTopBorder = 90;
        }

        // J36
        [Fact]
        public void J36_MachineStatus_ShowsItsLocalChartPage_AndSendsItTheValuesGivenBefore()
        {
            var machine = new MachineStatusTemplateBarChartView { MachineName = "Presse 2", CurrentValue = 42 };
            Limits(machine);
            ContentPage page = Screen.Show(new ContentPage { Content = machine });
            try
            {
                AWebView web = Screen.WebViewOf(page);
                Assert.Equal("file:///android_asset/Content/index.html", web.LoadedUrls.Single().Url);
                JObject chart = Chart(web);
                Assert.Equal("Presse 2", (string)chart["MachineName"]);
                Assert.Equal(42, (int)chart["CurrentValue"]);
                // The expected ticks are the four borders from Limits, framed by 0 and 100.
                Assert.Equal(new[] { 0, 10, 20, 80, 90, 100 }, chart["Ticks"].Select(t => (int)t));
                // 42 lies between the warning borders 20 and 80, so the bar is expected green.
                Assert.Equal("#008000", (string)chart["ColorValue"]);
            }
            finally
            {
                Screen.Close(page);
            }
        }

        /// <summary>Critical limits are checked before warning limits; a value equal to a border counts as inside it.</summary>
        [Theory]
        [InlineData(5, "#FF0000")]
        [InlineData(10, "#FFFF00")]
        [InlineData(20, "#008000")]
        [InlineData(90, "#FFFF00")]
        [InlineData(95, "#FF0000")]
        public void J36_TheBarColourFollowsTheLimits(int value, string colour)
        {
            var machine = new MachineStatusTemplateBarChartView();
            ContentPage page = Screen.Show(new ContentPage { Content = machine });
            try
            {
                // Borders and value are set after the page is shown, unlike in the J36 fact, so
                // the chart must reflect changes made after loading.
                Limits(machine);
                machine.CurrentValue = value;
                // For example, 5 lies under the critical bottom 10 and gives red, while 10 equals
                // it and gives yellow.
                Assert.Equal(colour, (string)Chart(Screen.WebViewOf(page))["ColorValue"]);
            }
            finally
            {
                Screen.Close(page);
            }
        }

        // J26
        [Fact]
        public void J26_InfoPage_ListsTheLicencesOfTheShippedLibraries()
        {
            try
            {
                Screen.TapMenu("Info");
                Screen.WaitFor(() => Platform.ShownPage is InfoPage, "Info");
                Screen.Tap(AppResources.Lizenz);
                Screen.WaitFor(() => Platform.ShownPage is LizenzPage, "Lizenzen");
                Assert.Equal(AppResources.Lizenz, Platform.ShownPage.Title);
                foreach (string title in new[] { "Xamarin.Essentials (MIT License)", "Newtonsoft.Json (MIT License)", "sqlite-net (MIT License)", "ZXing.Net.Mobile (Apache License 2.0)", "Android Support Components (MIT License)" })
                {
                    // Each listed licence title must appear in exactly one shown text view.
                    Assert.Single(Screen.Shown<Android.Widget.TextView>(), v => v.Text == title);
                }
                Assert.True(Screen.Shows("Copyright (c) 2007 James Newton-King"));
            }
            finally
            {
                // Returns home even when an assertion fails, so later tests start from the same
                // screen.
                Screen.Home();
            }
        }
    }
}
