/*
 * Runs end-to-end checks on the app of a shared phone fixture. It drives the app through the
 * static Screen, Phone and CaltaVo helpers, then asserts on page titles, web view URLs, stored
 * preferences and push topic subscriptions. The "Phone" collection makes every test class share
 * one fixture, and xUnit runs those classes one after another. So each test that changes shared
 * state (login, stored preferences, connectivity, replayed push messages, open pages) restores it
 * in a finally block. That leaves the start view titled "valreTo" with no user logged in for the
 * next test.
 */
using System;
using System.Linq;
using Android.Content;
using caltaVo.API;
using caltaVo.Resources.layout.pages;
using caltaVo.utils;
using Plugin.FirebasePushNotification;
using seldeDor.ErrorManagment;
using seldeDor.JSON;
using seldeDor.Resources.layout.pages;
using StandIn;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Color = Xamarin.Forms.Color;
using Preferences = Xamarin.Essentials.Preferences;

namespace caltaVo.Tests
{
    /// <summary>
    /// Sign-in menus, push taps, the device token, the app structure with what is built from it,
    /// the info page and the log upload switch, on the shared phone's app.
    /// </summary>
    [Collection("Phone")]
    public class AuthAndStructureTests
    {
        /// <summary>
        /// Injected by xUnit through the collection; here it only supplies AuthServerBase for
        /// building the expected page URLs.
        /// </summary>
        readonly PhoneFixture phone;

        public AuthAndStructureTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        /// <summary>
        /// The navigation root cast to WelcomePage; its Title shows which start tile is open,
        /// "valreTo" for the start view and "Termine" once the "veranstaltungen" tile is shown.
        /// </summary>
        static WelcomePage Welcome => (WelcomePage)CaltaVo.RootPage.NavigationPage.RootPage;

        [Fact]
        public void J12_TappedNotification_OpensThePageOfTheFirstKnownGroup_AndIsReplayedByTheMainPage()
        {
            try
            {
                // The groups list starts with "unbekannt", which names no known group, so the
                // expected "Termine" page shows the first known group is opened rather than simply
                // the first entry of the list.
                Phone.SendIntent(new Intent().PutExtra("click_action", "1").PutExtra("groups", "[\"unbekannt\",\"veranstaltungen\",\"neuigkeiten\"]"));
                Assert.Equal("Termine", Welcome.Title);
                Assert.Equal(phone.AuthServerBase + "/pages/veranstaltungen?os=Android", Screen.WebView.Url);
                Assert.True(Phone.Back());
                Assert.Equal("valreTo", Welcome.Title);

                // The stored message is opened again once a main page is put in place.
                CaltaVo.ActivateMainPage(Welcome);
                Screen.WaitFor(() => Welcome.Title == "Termine", "wieder geöffnete Gruppe");
            }
            finally
            {
                // Clearing the registered push messages keeps this message from being replayed
                // when a later test activates a main page again.
                ApiAppPush.RegisterdPushMessageList.Clear();
                Phone.Back();
            }
            // Checked after the finally so the cleanup's Back press is itself verified to have
            // returned to the start view.
            Assert.Equal("valreTo", Welcome.Title);
        }

        [Fact]
        public void J15_SuperAdminLogin_AddsItsGroupsTheSendingPageTheLiveSwitchAndLogout()
        {
            ZalnolixTemplate_Error error = null;
            // The superadmin login is expected to subscribe the "entwicklung" topic, to add the
            // "Verwaltung" and "Abmelden" entries under the user's menu item and to show the
            // IsLive switch in settings.
            CaltaVo.Login("superadmin", "super123", ref error);
            try
            {
                Assert.Contains("entwicklung", CrossFirebasePushNotification.Current.SubscribedTopics);
                Screen.TapMenu("superadmin");
                Assert.True(Screen.Shows("Verwaltung"));
                Assert.True(Screen.Shows("Abmelden"));
                Screen.OpenSettings();
                Assert.True(Screen.Shows("IsLive"));
            }
            finally
            {
                // Goes home first, then logs out, so later tests start without a user even when an
                // assertion above failed.
                Screen.Home();
                Screen.LogOutThroughMenu("superadmin");
            }
        }

        [Fact]
        public void J17_Logout_ResetsTheMenuDropsTheGroupsAndTellsTheApp()
        {
            ZalnolixTemplate_Error error = null;
            CaltaVo.Login("superadmin", "super123", ref error);
            // Counts the raises of UserLoggedOutEvent; exactly one is expected, so a missing or a
            // repeated raise both fail.
            int loggedOut = 0;
            EventHandler handler = (sender, args) => loggedOut++;
            CaltaVo.UserLoggedOutEvent += handler;
            try
            {
                Screen.LogOutThroughMenu("superadmin");
            }
            finally
            {
                // Removed in the finally so the static event keeps no handler from this test after
                // it ends.
                CaltaVo.UserLoggedOutEvent -= handler;
            }
            Assert.Equal(1, loggedOut);
            Assert.Equal("Anmelden", CaltaVo.RootPage.SideMenu.LoginItem.Title);
            // Assert.Empty treats the login item as a collection; after logout it must hold no
            // child entries like those J15 saw.
            Assert.Empty(CaltaVo.RootPage.SideMenu.LoginItem);
            Assert.DoesNotContain(CaltaVo.Settings.PushItems, x => x.PushTopicName == "verwaltung" || x.PushTopicName == "entwicklung");
            Assert.DoesNotContain("entwicklung", CrossFirebasePushNotification.Current.SubscribedTopics);
            // The empty string is also the default for a missing key, so the check passes whether
            // the token was removed or set to "".
            Assert.Equal("", Preferences.Get("ApiAppAuthZalnolixUserToken", ""));
            try
            {
                Screen.OpenSettings();
                Assert.False(Screen.Shows("IsLive"));
            }
            finally
            {
                Screen.Home();
            }
        }

        [Fact]
        public void J19_DeviceToken_IsReusedWhileValid_AndRenewedWhenItsTimeRanOut()
        {
            // The stored device token JSON is kept so the finally block can put it back unchanged.
            string stored = Preferences.Get("ZalnolixDevice", "");
            JSON_ResponseOAuth2Token token = JSON_ResponseOAuth2Token.DeSerializeJson(stored, out _);
            ZalnolixTemplate_Error error = null;
            try
            {
                // Each start makes a new device that reads the stored token.
                Assert.Equal("Bearer " + token.Access_token, new ZalnolixDevice().GetAuthToken(ref error));

                // An expiry one minute in the past forces the next new device to renew; the
                // renewed token must differ from the old one and be the one written back to
                // preferences.
                token.ExpireDate = DateTime.Now.AddMinutes(-1);
                Preferences.Set("ZalnolixDevice", token.JSONContent);
                ZalnolixDevice device = new ZalnolixDevice();
                string renewed = device.GetAuthToken(ref error);

                Assert.Null(error);
                Assert.NotEqual("Bearer " + token.Access_token, renewed);
                Assert.Equal(renewed, "Bearer " + JSON_ResponseOAuth2Token.DeSerializeJson(Preferences.Get("ZalnolixDevice", ""), out _).Access_token);
                // The renewed device must still be accepted for the structure request, with no
                // error set.
                Assert.NotNull(CaltaVo.Cloud.GetAppConstruction(device, out error));
                Assert.Null(error);
            }
            finally
            {
                Preferences.Set("ZalnolixDevice", stored);
            }
        }

        [Fact]
        public void J20_StructureReload_SavesTheServersStructure_AndKeepsTheSavedOneWhenOffline()
        {
            string saved = Preferences.Get("SavedStruct", "");
            try
            {
                // A placeholder structure holding only HexColorValue; after an online reload the
                // preference must equal the structure saved before the test, so the server's copy
                // replaced it.
                Preferences.Set("SavedStruct", "{\"HexColorValue\":\"#000000\"}");
                ApiAppManagementWeb.RealoadAppConfig(CaltaVo.Cloud, CaltaVo.CurrentDevice);
                Assert.Equal(saved, Preferences.Get("SavedStruct", ""));

                // Offline, the reload throws ZalnolixAPIException and the placeholder stays
                // untouched.
                Phone.Online = false;
                Preferences.Set("SavedStruct", "{\"HexColorValue\":\"#000000\"}");
                Assert.Throws<caltaVo.ErrorManagement.Exceptions.ZalnolixAPIException>(() => ApiAppManagementWeb.RealoadAppConfig(CaltaVo.Cloud, CaltaVo.CurrentDevice));
                Assert.Equal("{\"HexColorValue\":\"#000000\"}", Preferences.Get("SavedStruct", ""));
            }
            finally
            {
                // Connectivity is restored before the saved structure so later tests run online.
                Phone.Online = true;
                Preferences.Set("SavedStruct", saved);
            }
        }

        [Fact]
        public void J21_BaseConfig_ColoursTheAppAndSetsTheSideMenuImage()
        {
            // The same main colour is read back as "mainColor" by the bridge's getColorTemplate
            // test.
            Assert.Equal(Color.FromHex("#1E5AA8"), CaltaVo.Settings.Colors.MainColor);
            Assert.Equal(CaltaVo.Settings.Colors.MainColor, CaltaVo.RootPage.NavigationPage.BarBackgroundColor);
            Assert.True(CaltaVo.Settings.IsNotification_PushTerminationAllowed);
            Assert.Equal("logo.png", CaltaVo.RootPage.SideMenu.Image_Background);
            Assert.Equal("logo.png", CaltaVo.InfoPage.Image);
        }

        [Fact]
        public void J22_MenuAndStartTiles_AreBuiltFromTheStructure()
        {
            // Tab titles of the six start tiles, compared in order.
            Assert.Equal(new[] { "Start", "Neuigkeiten", "Termine", "Kontakt", "Downloads", "Hilfe" },
                new[] { Welcome.MenuItem1, Welcome.MenuItem2, Welcome.MenuItem3, Welcome.MenuItem4, Welcome.MenuItem5, Welcome.MenuItem6 }.Select(x => x.TabItem.Title));
            // The push item of "neuigkeiten" must point to the very side item of the second tile,
            // not to an equal copy.
            Assert.Same(Welcome.MenuItem2.SideItem, CaltaVo.Settings.PushItems.Single(x => x.PushTopicName == "neuigkeiten").Page);
            try
            {
                Screen.TapMenu("Service");
                Assert.True(Screen.Shows("Kontakt"));
                // Only the Android help entry is listed; the iOS one must be absent.
                Assert.True(Screen.Shows("Android Hilfe"));
                Assert.False(Screen.Shows("iOS Hilfe"));
                Screen.Tap("Service");

                // The side menu entry opens its start tile (matched by the entry's ID).
                Screen.Tap("Veranstaltungen");
                Assert.Equal("Termine", Welcome.Title);
                Assert.Equal(phone.AuthServerBase + "/pages/veranstaltungen?os=Android", Screen.WebView.Url);
                // The page text is read only after it has loaded, since it is null before.
                Screen.WaitFor(() => Screen.WebView.PageText != null, "Seite geladen");
                Assert.Contains("Hier stehen die nächsten Termine.", Screen.WebView.PageText);
            }
            finally
            {
                Screen.Home();
                // Home and Back leave the tile; the start view title is checked after the finally.
                Phone.Back();
            }
            Assert.Equal("valreTo", Welcome.Title);
        }

        [Fact]
        public void J24_InfoPage_OpensThePrivacyPageOfTheStructure()
        {
            try
            {
                Screen.TapMenu("Info");
                Screen.WaitFor(() => Platform.ShownPage is InfoPage, "Info");
                Assert.True(Screen.Shows("Kontakt"));
                Screen.Tap("Datenschutz");
                Screen.WaitFor(() => Platform.ShownPage is HypridWebViewPage, "Datenschutz");
                Screen.WaitFor(() => Screen.WebView.PageText != null, "Seite geladen");
                // Unlike the tile pages, the privacy page URL carries no "?os=Android" query.
                Assert.Equal(phone.AuthServerBase + "/pages/datenschutz", Screen.WebView.Url);
                Assert.Contains("Hinweise zum Datenschutz.", Screen.WebView.PageText);
            }
            finally
            {
                Screen.Home();
            }
        }
    }
}
