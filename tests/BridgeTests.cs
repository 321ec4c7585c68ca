/*
 * Drives the app's JavaScript bridge from the Android side. Each test opens a web page, either a
 * new HypridWebViewPage on one of the fixture's pages or the "Veranstaltungen" tile. It then
 * invokes a bridge function through Screen.SendJs or the web view's jsBridge interface and reads
 * the JSON the app hands to the named JavaScript callback. Call builds the request with a unique
 * callback name and resolve key, Answers counts answer scripts so tests can show that callbacks
 * stop after removal, and Sign runs one signature pad round trip. Each test undoes its changes to
 * location, connectivity, permissions and login in a finally block and leaves its page.
 */
using System;
using System.IO;
using System.Linq;
using caltaVo.Resources.layout.pages;
using caltaVo.Resources.layout.pages.infoPages;
using caltaVo.Resources.layout.pages.skiaSharp;
using FFImageLoading.Forms;
using Newtonsoft.Json.Linq;
using seldeDor.Connection.Other;
using seldeDor.ErrorManagment;
using seldeDor.Resources.layout.pages;
using seldeDor.Resources.layout.views;
using seldeDor.utils;
using SkiaSharp;
using StandIn;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using AWebView = Android.Webkit.WebView;

namespace caltaVo.Tests
{
    /// <summary>
    /// The JavaScript bridge (J29) as a web page in the app calls it: the page calls
    /// jsBridge.invokeAction(name, json) and reads the answer the app evaluates as callback('json');
    /// the signature pad it opens (J30) and the position it asks for (J43).
    /// </summary>
    [Collection("Phone")]
    public class BridgeTests
    {
        /// <summary>
        /// Used to build page addresses through Screen.WebPage and to compare them with the URLs
        /// the app opens.
        /// </summary>
        readonly PhoneFixture phone;

        public BridgeTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        static WelcomePage Welcome => (WelcomePage)CaltaVo.RootPage.NavigationPage.RootPage;

        /// <summary>
        /// Pushes a new hybrid page on the fixture page name, "start" by default; each caller
        /// closes it again in its finally block.
        /// </summary>
        HypridWebViewPage ShowPage(string name = "start") => Screen.Show(new HypridWebViewPage { Uri = Screen.WebPage(phone, name) });

        /// <summary>
        /// Shared by all tests and raised with Interlocked.Increment, so default callback names run
        /// "antwort1", "antwort2" and so on and never repeat; otherwise an answer left from an
        /// earlier call could be taken for the current one.
        /// </summary>
        static int calls;

        /// <summary>The page calls function(request) with a callback and a resolve key ("schluessel-" + callback); the answer handed to the callback.</summary>
        static JObject Call(AWebView web, string function, object parameter = null, string callback = null)
        {
            // Without an explicit name the third call in a run is named "antwort3", and its
            // resolve key becomes "schluessel-antwort3".
            callback = callback ?? "antwort" + System.Threading.Interlocked.Increment(ref calls);
            var request = new JObject { ["callback"] = callback, ["callbackResolveKey"] = "schluessel-" + callback };
            if (parameter != null)
            {
                // JObject.FromObject turns the anonymous object's property names into JSON keys,
                // so new { enabled = false } is sent as {"enabled":false}; with no parameter the
                // key is left out entirely.
                request["parameter"] = JObject.FromObject(parameter);
            }
            // The request text is handed over with the callback name, and the answer is read from
            // the script the app evaluates for that callback.
            return Screen.SendJs(web, function, request.ToString(), callback);
        }

        /// <summary>
        /// Counts scripts starting with "javascript: " plus the callback name plus "('", the form
        /// the app evaluates; an ordinal comparison keeps the match exact.
        /// </summary>
        static int Answers(AWebView web, string callback) => Screen.Scripts(web).Count(s => s.StartsWith("javascript: " + callback + "('", StringComparison.Ordinal));

        [Fact]
        public void J29_GetAppObj_AnswersWithTheAppsFacts_AndTheInfoPageListsThePageVersion()
        {
            // Opens the tile through the side menu; the finally block returns to the start tile
            // with OpenView(0).
            Screen.TapMenu("Veranstaltungen");
            try
            {
                AWebView web = Screen.WebView;
                // An explicit callback "app" makes the expected resolve key "schluessel-app".
                JObject answer = Call(web, "getAppObj", new { pageNameText = "termine", pageVersionText = "2.1" }, "app");
                Assert.Equal("1.00", (string)answer["apiVersion"]);
                Assert.Equal("valreTo", (string)answer["appName"]);
                Assert.Equal((int)ZalnolixOS.Android, (int)answer["deviceSystem"]);
                Assert.Equal(0, (int)answer["resultCode"]);
                Assert.Equal("schluessel-app", (string)answer["callbackResolveKey"]);
                // The user name is JSON null because nobody is logged in here.
                Assert.Equal(JTokenType.Null, answer["username"].Type);
                // A second call for the same page with version 2.2 must replace 2.1, so the
                // versions page lists only "termine(2.2)".
                Call(web, "getAppObj", new { pageNameText = "termine", pageVersionText = "2.2" });
                Phone.Back();

                // J25: the page's latest version is listed on the info page's versions page.
                Screen.TapMenu("Info");
                Screen.WaitFor(() => Platform.ShownPage is InfoPage, "Info");
                Screen.Tap("Versionen");
                Screen.WaitFor(() => Platform.ShownPage is VersionPage, "Versionen");
                Assert.True(Screen.Shows("termine(2.2)"));
                Assert.False(Screen.Shows("termine(2.1)"));
            }
            finally
            {
                Screen.Home();
                Welcome.OpenView(0);
            }
        }

        /// <summary>
        /// Rows run from malformed JSON, where no callback can be read so it is answered with code
        /// 1 and no resolve key, to an unknown function and two failing handlers, which are
        /// answered with -1 and the key "k1" copied back.
        /// </summary>
        [Theory]
        [InlineData("getAppObj", "{kein json", "", 1, "Invalid JSON: ", false)]
        [InlineData("gibtEsNicht", "{\"callback\":\"fehler\",\"callbackResolveKey\":\"k1\"}", "fehler", -1, "FunctionName not found", true)]
        // A handler that throws (no parameter to read) and one that answers nothing (addPushGroup names no group).
        [InlineData("setPullToRefresh", "{\"callback\":\"fehler\",\"callbackResolveKey\":\"k1\"}", "fehler", -1, "Error in Called Function ", true)]
        [InlineData("addPushGroup", "{\"callback\":\"fehler\",\"callbackResolveKey\":\"k1\"}", "fehler", -1, "Error in Called Function ", true)]
        public void J29_BridgeErrors_AreAnsweredWithTheirCode(string function, string request, string callback, int code, string message, bool keyCopied)
        {
            HypridWebViewPage page = ShowPage();
            try
            {
                // The raw request text goes to SendJs directly instead of through Call, so
                // malformed JSON can be sent.
                JObject answer = Screen.SendJs(Screen.WebViewOf(page), function, request, callback);
                Assert.Equal(code, (int)answer["resultCode"]);
                Assert.StartsWith(message, (string)answer["message"]);
                // For the malformed request the missing key reads back as a null string, which the
                // null expectation matches.
                Assert.Equal(keyCopied ? "k1" : null, (string)answer["callbackResolveKey"]);
            }
            finally
            {
                Screen.Close(page);
            }
        }

        [Fact]
        public void J29_GetColorTemplate_GivesTheAppsColoursAsHexWithoutAlpha()
        {
            HypridWebViewPage page = ShowPage();
            try
            {
                JObject colours = (JObject)Call(Screen.WebViewOf(page), "getColorTemplate")["ColorTemplate"];
                var app = CaltaVo.Settings.Colors;
                Assert.Equal("#1E5AA8", (string)colours["mainColor"]);
                foreach (var (key, colour) in new[] { ("secondaryColor", app.SecondaryColor), ("thirdColor", app.ThirdColor), ("fourthColor", app.FourthColor), ("fifthColor", app.FifthColor) })
                {
                    string hex = (string)colours[key];
                    // Six uppercase hex digits with no alpha byte.
                    Assert.Matches("^#[0-9A-F]{6}$", hex);
                    Color read = Color.FromHex(hex);
                    // Colour components are doubles from 0 to 1, so half a byte step is allowed
                    // for rounding: a component of 0.41 is 104.55 of 255, and if it is written as
                    // 0x69 (105) it reads back as 0.4118, 0.0018 off, under the 0.00196 bound.
                    Assert.True(new[] { read.R - colour.R, read.G - colour.G, read.B - colour.B }.All(d => Math.Abs(d) <= 0.5 / 255), key + " " + hex);
                }
            }
            finally
            {
                Screen.Close(page);
            }
        }

        [Fact]
        public void J29_GetAccessToken_IsRefusedWithoutUser_AndGivesTheUsersTokenAndName()
        {
            HypridWebViewPage page = ShowPage();
            try
            {
                AWebView web = Screen.WebViewOf(page);
                // Before any login the request is refused with the Unauthorized code and a null
                // AccessToken.
                JObject refused = Call(web, "getAccessToken");
                Assert.Equal((int)ErrorCode.Unauthorized, (int)refused["resultCode"]);
                Assert.Equal("User is not logged In", (string)refused["message"]);
                Assert.Equal(JTokenType.Null, refused["AccessToken"].Type);

                ZalnolixTemplate_Error error = null;
                CaltaVo.Login("admin", "admin123", ref error);
                JObject answer = Call(web, "getAccessToken");
                Assert.Equal(0, (int)answer["resultCode"]);
                Assert.Equal("admin", (string)answer["username"]);
                Assert.Equal("admin", (string)answer["AccessToken"]["Anzeigename"]);
                string token = (string)answer["AccessToken"]["Token"];
                Assert.StartsWith("Bearer ", token);
                // The token handed to the page must equal the current user's own token, "Bearer "
                // prefix included.
                Assert.Equal(CaltaVo.CurrentUser.GetAuthToken(ref error), token);
            }
            finally
            {
                Screen.Close(page);
                // Logs out only when a user is logged in, so the cleanup does not fail when the
                // test stopped before the login.
                if (CaltaVo.CurrentUser != null)
                {
                    Screen.LogOutThroughMenu("admin");
                }
            }
        }

        [Fact]
        public void J29_GetGeoLocation_GivesTheGpsFix_OrThePermissionErrorWhenTheUserDenies()
        {
            const string location = "android.permission.ACCESS_FINE_LOCATION";
            // Remembers whether the permission was held so the finally block restores that exact
            // state.
            bool granted = Phone.GrantedPermissions.Contains(location);
            HypridWebViewPage page = ShowPage();
            try
            {
                AWebView web = Screen.WebViewOf(page);
                // With the permission taken away and requests refused, the app cannot obtain it
                // and must answer -1 with its German permission message.
                Phone.GrantedPermissions.Remove(location);
                Phone.AllowsPermissionRequests = false;
                JObject denied = Call(web, "getGeoLocation");
                Assert.Equal(-1, (int)denied["resultCode"]);
                Assert.Equal("Berechtigungen für den Zugriff auf GPS sind nicht erteilt worden", (string)denied["message"]);

                // Now that requests are allowed, the app is expected to ask for the permission,
                // get it and return the fix.
                Phone.AllowsPermissionRequests = true;
                Phone.Location = new GpsFix(52.52, 13.405);
                JObject gps = (JObject)Call(web, "getGeoLocation")["GPS"];
                Assert.Equal(52.52, (double)gps["latitude"]);
                Assert.Equal(13.405, (double)gps["longitude"]);
                long taken = Phone.Location.Time.ToUnixTimeMilliseconds();
                // The date is the fix time in Unix milliseconds, and up to one millisecond later
                // is accepted.
                Assert.InRange((long)gps["date"], taken, taken + 1);
                Assert.Contains(location, Phone.GrantedPermissions);
            }
            finally
            {
                Phone.Location = null;
                Phone.AllowsPermissionRequests = true;
                // If the permission was held at the start, the granted request left it in place,
                // so only the not-granted case needs removing it.
                if (!granted)
                {
                    Phone.GrantedPermissions.Remove(location);
                }
                Screen.Close(page);
            }
        }

        // J43
        [Fact]
        public void J43_GeoLocator_GivesThePhonesFix_OrATimeoutWithoutOne()
        {
            try
            {
                Phone.Location = new GpsFix(48.137, 11.575);
                // Blocks on Result to wait for the position synchronously.
                GeoLocation fix = GeoLocator.GetCurrentPositionAsync(5000).Result;
                Assert.Null(fix.error);
                Assert.Equal((48.137, 11.575), (fix.Latitude.Value, fix.Longitude.Value));

                Phone.Location = null;
                // With no fix set, the short wait must end in the Timeout error with no latitude.
                GeoLocation none = GeoLocator.GetCurrentPositionAsync(200).Result;
                Assert.Equal(ErrorCode.Timeout, none.error.ErrorCode);
                Assert.Equal("Es ist ein Timeout aufgetreten", none.error.Message);
                Assert.Null(none.Latitude);
            }
            finally
            {
                Phone.Location = null;
            }
        }

        [Fact]
        public void J29_SetPullToRefresh_SwitchesThePagesRefreshOffAndOn()
        {
            HypridWebViewPage page = ShowPage();
            try
            {
                AWebView web = Screen.WebViewOf(page);
                // The native view of the page's RefreshView, whose Enabled flag shows what
                // setPullToRefresh set.
                Android.Views.View refresh = Platform.GetNativeView(Screen.Find<RefreshView>(page));
                Assert.True(refresh.Enabled);
                Assert.Equal(0, (int)Call(web, "setPullToRefresh", new { enabled = false })["resultCode"]);
                Assert.False(refresh.Enabled);
                Call(web, "setPullToRefresh", new { enabled = true });
                Assert.True(refresh.Enabled);
            }
            finally
            {
                Screen.Close(page);
            }
        }

        [Fact]
        public void J29_OpenUrlEmailAndPhone_OpenANewPageOrHandTheAddressToTheSystem_NavigateToRootPageLeavesTheNewPage()
        {
            HypridWebViewPage page = ShowPage();
            try
            {
                AWebView web = Screen.WebViewOf(page);
                // Mail and phone addresses go to the system as mailto: and tel: URIs, recorded in
                // Phone.Opened.
                Assert.Equal(0, (int)Call(web, "openEmail", new { email = "info@valreto.example" })["resultCode"]);
                Assert.Equal("mailto:info@valreto.example", Phone.Opened.Last());
                Assert.Equal(0, (int)Call(web, "openPhone", new { phoneNr = "+4930123456" })["resultCode"]);
                Assert.Equal("tel:+4930123456", Phone.Opened.Last());

                Assert.Equal(0, (int)Call(web, "openUrl", new { url = Screen.WebPage(phone, "kontakt"), title = "Ansprechpartner" })["resultCode"]);
                // Waits for a hybrid page other than the one the test opened, which is the page
                // openUrl pushed with the given title.
                Screen.WaitFor(() => Platform.ShownPage is HypridWebViewPage shown && shown != page, "neue Seite");
                Page opened = Platform.ShownPage;
                Assert.Equal("Ansprechpartner", opened.Title);
                Assert.Equal(Screen.WebPage(phone, "kontakt"), Screen.WebViewOf(opened).Url);
                // navigateToRootPage, called from the new page, must bring back the WelcomePage.
                Assert.Equal(0, (int)Call(Screen.WebViewOf(opened), "navigateToRootPage")["resultCode"]);
                Screen.WaitFor(() => Platform.ShownPage is WelcomePage, "Startseite");
            }
            finally
            {
                Screen.Home();
            }
        }

        [Fact]
        public void J29_WriteError_IsWrittenToTheWebLog()
        {
            HypridWebViewPage page = ShowPage();
            try
            {
                JObject answer = Call(Screen.WebViewOf(page), "writeError", new { errorText = "Seite konnte Liste nicht laden" });
                Assert.Equal(0, (int)answer["resultCode"]);
                // The error text must appear in the file behind the web logger.
                Assert.Contains("Seite konnte Liste nicht laden", File.ReadAllText(ZalnolixTemplate_Logger.webLogger.AbsoluteFilePath));
            }
            finally
            {
                Screen.Close(page);
            }
        }

        /// <summary>
        /// Both functions, called from the tile's web view, must bring the start view back.
        /// </summary>
        [Theory]
        [InlineData("navigateToRootPage")]
        [InlineData("throwBackButtonPressedEvent")]
        public void J29_TheTilesPage_ReturnsToTheStartView(string function)
        {
            Screen.TapMenu("Veranstaltungen");
            try
            {
                Assert.Equal("Termine", Welcome.Title);
                Assert.Equal(0, (int)Call(Screen.WebView, function)["resultCode"]);
                Screen.WaitFor(() => Welcome.Title == "valreTo", "Startansicht");
            }
            finally
            {
                Welcome.OpenView(0);
            }
        }

        [Fact]
        public void J29_BackButtonCallback_TakesTheBackKeyFromTheApp_UntilItIsRemoved()
        {
            // Saved so the finally block can restore the app's own handling of the back key.
            bool listening = CaltaVo.Settings.IsListeningToBackButton;
            Screen.TapMenu("Veranstaltungen");
            try
            {
                AWebView web = Screen.WebView;
                const string callback = "zurueck";
                // While a page callback is set, the app stops listening to the back key itself.
                Assert.Equal(0, (int)Call(web, "setBackBtnCallback", callback: callback)["resultCode"]);
                Assert.False(CaltaVo.Settings.IsListeningToBackButton);

                // NextAnswer only looks at scripts after this count, so earlier answers are not
                // taken for the back key answer.
                int before = Screen.Scripts(web).Length;
                Assert.True(Phone.Back());
                // The back press reaches the page as an answer with the resolve key, and the tile
                // stays open.
                Assert.Equal("schluessel-zurueck", (string)Screen.NextAnswer(web, callback, before)["callbackResolveKey"]);
                Assert.Equal("Termine", Welcome.Title);

                Assert.Equal(0, (int)Call(web, "removeBackBtnCallback")["resultCode"]);
                Assert.True(CaltaVo.Settings.IsListeningToBackButton);
                // After removal the back key is handled by the app again, so the answer count must
                // not grow.
                int answered = Answers(web, callback);
                Assert.True(Phone.Back());
                Assert.Equal("valreTo", Welcome.Title);
                Assert.Equal(answered, Answers(web, callback));
            }
            finally
            {
                CaltaVo.Settings.IsListeningToBackButton = listening;
                Welcome.OpenView(0);
            }
        }

        [Fact]
        public void J29_ConnectivityCallback_TellsThePageOfEachChange_UntilItIsRemoved()
        {
            HypridWebViewPage page = ShowPage();
            try
            {
                AWebView web = Screen.WebViewOf(page);
                const string callback = "netz";
                Assert.Equal(0, (int)Call(web, "setConnectivityCallback", callback: callback)["resultCode"]);

                // Counting before each switch ties every answer to the change that caused it.
                int before = Screen.Scripts(web).Length;
                Phone.Online = false;
                JObject offline = Screen.NextAnswer(web, callback, before);
                // Offline the connectivity text is empty; online it is " WiFi", with the leading
                // space, exactly as the app sends it.
                Assert.Equal("", (string)offline["Connectivity"]["connectivity"]);
                Assert.Equal("schluessel-netz", (string)offline["callbackResolveKey"]);
                before = Screen.Scripts(web).Length;
                Phone.Online = true;
                Assert.Equal(" WiFi", (string)Screen.NextAnswer(web, callback, before)["Connectivity"]["connectivity"]);

                Assert.Equal(0, (int)Call(web, "removeConnectivityCallback")["resultCode"]);
                int answered = Answers(web, callback);
                // Toggling the connection after removal must add no answer.
                Phone.Online = false;
                Phone.Online = true;
                Assert.Equal(answered, Answers(web, callback));
            }
            finally
            {
                Phone.Online = true;
                Screen.Close(page);
            }
        }

        [Fact]
        public void J29_AppUserChangedCallback_TellsThePageOfLoginAndLogout()
        {
            HypridWebViewPage page = ShowPage();
            try
            {
                AWebView web = Screen.WebViewOf(page);
                const string callback = "benutzerGewechselt";
                Assert.Equal(0, (int)Call(web, "setAppUserChangedCallback", callback: callback)["resultCode"]);
                // The page registers again when it is loaded again; it is still told once.
                Assert.Equal(0, (int)Call(web, "setAppUserChangedCallback", callback: callback)["resultCode"]);

                int before = Screen.Scripts(web).Length;
                ZalnolixTemplate_Error error = null;
                CaltaVo.Login("benutzer", "benutzer123", ref error);
                Assert.Equal("benutzer", (string)Screen.NextAnswer(web, callback, before)["username"]);
                // Only one answer arrives after the login despite the double registration.
                Assert.Equal(1, Screen.Scripts(web).Skip(before).Count(s => s.StartsWith("javascript: " + callback + "('", StringComparison.Ordinal)));
                before = Screen.Scripts(web).Length;
                // The page is closed before the logout, and its web view is still expected to
                // receive the logout answer with a null user name.
                Screen.Close(page);
                Screen.LogOutThroughMenu("benutzer");
                Assert.Equal(JTokenType.Null, Screen.NextAnswer(web, callback, before)["username"].Type);
            }
            finally
            {
                // Closes the page only if it is still on the navigation stack, because it may
                // already have been closed above.
                if (CaltaVo.RootPage.NavigationPage.Navigation.NavigationStack.Contains(page))
                {
                    Screen.Close(page);
                }
                if (CaltaVo.CurrentUser != null)
                {
                    Screen.LogOutThroughMenu("benutzer");
                }
            }
        }

        /// <summary>The page asks for a signature: the pad opens with the page's title and text; the answer once the user left it.</summary>
        static JObject Sign(AWebView web, Action<SignaturPage> user)
        {
            // Answers before this count are ignored when the pad's answer is read.
            int before = Screen.Scripts(web).Length;
            // The request asks for a pad titled "Abnahme" showing one text block with its own
            // size, colour and FontAttributes 1.
            web.CallJavascriptInterface("jsBridge", "invokeAction", "getUserSignature",
                "{\"callback\":\"unterschrift\",\"callbackResolveKey\":\"s1\",\"parameter\":{\"title\":\"Abnahme\",\"text\":[{\"Text\":\"Bitte unterschreiben\",\"FontSize\":14,\"Color\":\"#FF0000\",\"FontAttributes\":1}]}}");
            Screen.WaitFor(() => Platform.ShownPage is SignaturPage, "Unterschriftsseite");
            var pad = (SignaturPage)Platform.ShownPage;
            Assert.Equal("Abnahme", pad.Title);
            // The text block is expected to show followed by a line break.
            Assert.True(Screen.Shows("Bitte unterschreiben" + Environment.NewLine));
            // The caller's action drives the pad; the answer is read only afterwards, then the pad
            // must be gone.
            user(pad);
            JObject answer = Screen.NextAnswer(web, "unterschrift", before);
            Screen.WaitFor(() => !(Platform.ShownPage is SignaturPage), "Seite geschlossen");
            return answer;
        }

        /// <summary>
        /// Looks up the named CachedImage button of the pad and returns its native view, so its
        /// Enabled flag can be read and it can be tapped.
        /// </summary>
        static Android.Views.View Button(SignaturPage pad, string name) => Platform.GetNativeView(pad.FindByName<CachedImage>(name));

        // J30
        [Fact]
        public void J30_SignaturePad_OkWaitsForTheFirstStroke_ThenAnswersWithThePng()
        {
            HypridWebViewPage page = ShowPage();
            try
            {
                JObject answer = Sign(Screen.WebViewOf(page), pad =>
                {
                    // OK stays disabled until the first stroke has been drawn.
                    Android.Views.View ok = Button(pad, "XAML_OKButton");
                    Assert.False(ok.Enabled);
                    var paint = pad.FindByName<FingerPaintView>("XAML_FingerPaintView");
                    Screen.Stroke(Platform.GetNativeView((VisualElement)paint.Content), (100, 100), (300, 120), (500, 140));
                    Assert.True(ok.Enabled);
                    Assert.True(Phone.Tap(ok));
                });
                Assert.False((bool)answer["SigningPad"]["IsUserCanceld"]);
                // The image comes back as a Base64 PNG; a corner pixel must be white and the
                // stroke point at (300, 120) must not be.
                using (SKBitmap picture = SKBitmap.Decode(Convert.FromBase64String((string)answer["SigningPad"]["Image"])))
                {
                    Assert.Equal(SKColors.White, picture.GetPixel(5, 5));
                    Assert.NotEqual(SKColors.White, picture.GetPixel(300, 120));
                }
            }
            finally
            {
                Screen.Close(page);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void J30_CancelAndTheBackKey_AreAnsweredAsCancelled(bool cancelButton)
        {
            HypridWebViewPage page = ShowPage();
            try
            {
                // Either the cancel button or the back key must give the same cancelled answer.
                JObject answer = Sign(Screen.WebViewOf(page), pad => Assert.True(cancelButton ? Phone.Tap(Button(pad, "XAML_CancelButton")) : Phone.Back()));
                Assert.Equal(0, (int)answer["resultCode"]);
                Assert.True((bool)answer["SigningPad"]["IsUserCanceld"]);
                Assert.Equal(JTokenType.Null, answer["SigningPad"]["Image"].Type);
                // After cancelling, the page that asked for the signature is shown again.
                Assert.Same(page, Platform.ShownPage);
            }
            finally
            {
                Screen.Close(page);
            }
        }
    }
}
