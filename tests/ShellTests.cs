/*
 * Drives the app shell the way a user would, on one running app that xUnit shares as the "Phone"
 * collection fixture. Because of that sharing, the CaltaVo statics, settings and open pages carry
 * over from test to test. Each test therefore undoes its changes in a finally block and most go
 * back to the welcome page. The two J10 and first J11 tests instead run scripted steps through
 * Screen.RunDevice against a fresh data folder under phone.Root and check the text output, so
 * stored state is seen across separate runs. T and Uploaded are helpers for the language texts and
 * the server's upload folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using caltaVo.API;
using caltaVo.Resources;
using caltaVo.Resources.layout.menu;
using caltaVo.Resources.layout.pages;
using caltaVo.Resources.layout.util;
using caltaVo.Resources.layout.views.custom;
using caltaVo.utils;
using Plugin.FirebasePushNotification;
using seldeDor.Droid;
using seldeDor.ErrorManagment;
using seldeDor.Resources.layout.menu;
using seldeDor.Resources.layout.pages;
using seldeDor.Resources.layout.util;
using seldeDor.utils;
using StandIn;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using AView = Android.Views.View;

namespace caltaVo.Tests
{
    /// <summary>The app shell's jobs (JOBS.md section 1), used as a user does on the shared phone.</summary>
    [Collection("Phone")]
    public class ShellTests
    {
        /// <summary>
        /// The single fixture instance of the collection; it supplies the Activity, the Root folder
        /// and the server URLs used below.
        /// </summary>
        readonly PhoneFixture phone;

        /// <summary>
        /// xUnit passes the same PhoneFixture to every test class in the "Phone" collection, so
        /// nothing here builds or disposes it.
        /// </summary>
        public ShellTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        /// <summary>
        /// Reads the text for the current language, so assertions built with T follow whatever
        /// language is set; J27 relies on this after switching to English.
        /// </summary>
        static string T(string key) => Translator.Instance[key];

        [Fact]
        public void J1_Initialize_SetsUpTheShellOnce_AndRefusesAnEmptyIdOrSecret()
        {
            // The test never calls setup first; it expects the fixture to have initialized the
            // shell already.
            Assert.True(CaltaVo.IsInitialized);
            CaltaVoSettings settings = CaltaVo.Settings;
            Assert.Equal("valreTo", settings.AppID);
            Assert.Equal(phone.AuthServerBase, settings.OAuthLoginServerUserBase);
            Assert.NotNull(CaltaVo.CurrentDevice);
            Assert.NotNull(CaltaVo.Cloud);
            Assert.NotNull(ApiAppManagementWeb.SavedStruct);
            SideMenuRootPage menu = CaltaVo.RootPage.SideMenu;
            Assert.Same(CaltaVo.SettingsPage, menu.SettingsItem.Item.Page);
            Assert.NotNull(menu.LoginItem);
            Assert.Contains(menu.MenuItems, g => g.Title == "Home");

            // Once set up, a further call changes nothing.
            CaltaVo.Initialize("other", "other-secret");
            // Checks identity rather than equal values, so a rebuilt settings object with the same
            // contents would still fail.
            Assert.Same(settings, CaltaVo.Settings);

            // Before the setup, id and secret are checked before anything is built.
            CaltaVo.IsInitialized = false;
            try
            {
                // Both an empty id and a null secret are expected to throw ArgumentNullException,
                // not a general ArgumentException.
                Assert.Throws<ArgumentNullException>(() => CaltaVo.Initialize("", "secret"));
                Assert.Throws<ArgumentNullException>(() => CaltaVo.Initialize("valreTo", null));
                // Shows that the rejected calls did not replace Settings before throwing.
                Assert.Same(settings, CaltaVo.Settings);
            }
            finally
            {
                CaltaVo.IsInitialized = true;
            }
        }

        [Fact]
        public void J3_SideMenu_OrdersGroups_KeepsTitlesUnique_AndTapsOpenPages()
        {
            RootPage root = CaltaVo.RootPage;
            var extra = new ContentPage { Title = "Extra" };
            // Passed by ref and expected to be filled by the refused duplicate; if nothing is
            // recorded it stays null and the ToString call below throws instead of failing the
            // assert.
            StringBuilder errors = null;
            // The login group set again after the other groups, as a change of the auth setting does.
            root.SideMenu.LoginItem = root.SideMenu.LoginItem;
            CaltaVo.AddRootPageItem(new ZalnolixSideMenuItem { Title = "Extra", Page = extra }, ref errors);
            // Same title with a different page is expected to be refused and reported in errors,
            // and the Single on the next line confirms that only one "Extra" group exists.
            CaltaVo.AddRootPageItem(new ZalnolixSideMenuItem { Title = "Extra", Page = new ContentPage() }, ref errors);
            ZalnolixSideMenuGroup group = root.SideMenu.MenuItems.Single(g => g.Title == "Extra");
            try
            {
                Assert.Contains("Extra", errors.ToString());

                // Login on top, a new group before info and settings at the bottom.
                Screen.OpenMenu();
                string[] rows = Screen.Texts(Screen.MenuView);
                // Login stays on top even though it was set last by the self-assignment above.
                Assert.Equal(root.SideMenu.LoginItem.Title, rows[0]);
                // Skip(Length - 3) takes exactly the last three rows. With 8 rows it skips 5 and
                // compares rows 5 to 7 with Extra, info and settings.
                Assert.Equal(new[] { "Extra", root.SideMenu.InfoItem.Title, root.SideMenu.SettingsItem.Title }, rows.Skip(rows.Length - 3));

                // A single-item group's header opens its page.
                Screen.Tap("Extra");
                // Navigation is checked through WaitFor rather than at once.
                Assert.True(Screen.WaitFor(() => Platform.ShownPage == extra));
                // Opening a page from the menu is expected to close the drawer.
                Assert.False(root.IsPresented);
                Screen.Back(p => p is WelcomePage);

                // A group's header opens it; its row opens the row's page (here a start tile's).
                Screen.OpenMenu();
                // The Service header only expands its group; the Kontakt row then opens a page
                // whose web view URL contains /pages/kontakt.
                Screen.Tap("Service");
                Screen.Tap("Kontakt");
                Assert.True(Screen.WaitFor(() => Platform.ShownPage.Title == "Kontakt"));
                Assert.Contains(Screen.WebViews(Screen.PageView), w => w.Url.Contains("/pages/kontakt"));
            }
            finally
            {
                // Clears the drawer and goes back until no web view is left, then taps Service a
                // second time to restore the group as it was. The test's group is removed last so
                // that later tests see the original menu.
                root.IsPresented = false;
                Screen.Back(p => p is WelcomePage && Screen.WebViews(Screen.PageView).Length == 0);
                Screen.OpenMenu();
                Screen.Tap("Service");
                root.IsPresented = false;
                root.SideMenu.RemoveItem(group);
            }
        }

        [Fact]
        public void J4_ColourChange_RecoloursSettingsSideMenuStatusBarAndToolbar()
        {
            // ChangeColor copies the current colours into a separate template, and the finally
            // block restores them from it.
            var saved = new ColorTemplate();
            saved.ChangeColor(CaltaVo.Settings.Colors);
            try
            {
                ColorTemplate colors = CaltaVo.Settings.Colors;
                // One main colour is given, and the other colours are derived from it by
                // ChangeColorAutoCalculate.
                colors.ChangeColorAutoCalculate(Color.FromHex("#2E7D32"));

                // The status bar is compared in its Android form, converted by ToAndroidColor.
                Assert.True(Screen.WaitFor(() => phone.Activity.Window.StatusBarColor.Equals(CaltaVo_Android.ToAndroidColor(colors.AndroidStatusBarColor))));
                // The navigation bar background and text are compared as one tuple with MainColor
                // and FifthColor.
                Assert.Equal((colors.MainColor, colors.FifthColor), (CaltaVo.RootPage.NavigationPage.BarBackgroundColor, CaltaVo.RootPage.NavigationPage.BarTextColor));
                Screen.OpenMenu();
                SideMenuHeader[] headers = Screen.Elements<SideMenuHeader>(Screen.MenuView);
                Assert.NotEmpty(headers);
                // Every side menu header is expected to use GetSideMenuColor, not just the first.
                Assert.All(headers, h => Assert.Equal(colors.GetSideMenuColor(), h.Color));

                Screen.OpenSettings();
                Label title = Screen.Elements<Label>(Screen.PageView).First(l => l.Text == T("ErrorReport"));
                Assert.Equal(colors.MainColor, title.TextColor);

                // The colour demo page opens with the chosen colours and keeps them.
                new SettingsColorExamplePage();
                // Compares with the literal set above, so any change made while building the demo
                // page shows up here.
                Assert.Equal(Color.FromHex("#2E7D32"), colors.MainColor);
            }
            finally
            {
                CaltaVo.Settings.Colors.ChangeColor(saved);
                CaltaVo.RootPage.IsPresented = false;
                Screen.Back(p => p is WelcomePage);
            }
        }

        [Fact]
        public void J5_ActivateMainPage_ShowsThePageInANavigationPageAsDetail()
        {
            RootPage root = CaltaVo.RootPage;
            // Kept so the finally block can put the previous detail back.
            Page before = root.Detail;
            var page = new ContentPage { Title = "Neu" };
            try
            {
                CaltaVo.ActivateMainPage(page);
                Assert.True(Screen.WaitFor(() => root.Detail != before));
                // The page is expected to be wrapped in a new NavigationPage as the root. It is
                // reachable as root.NavigationPage, coloured with MainColor, while the side menu
                // stays as Master.
                NavigationPage navigation = Assert.IsType<NavigationPage>(root.Detail);
                Assert.Same(page, navigation.RootPage);
                Assert.Same(navigation, root.NavigationPage);
                Assert.Equal(CaltaVo.Settings.Colors.MainColor, navigation.BarBackgroundColor);
                Assert.Same(root.SideMenu, root.Master);
                Assert.Same(page, Platform.ShownPage);
                // This description is compared as a fixed English string, not through T.
                Assert.Equal("Open navigation drawer", Platform.ShownToolbar.NavigationButton.ContentDescription);
            }
            finally
            {
                root.Detail = before;
            }
        }

        [Fact]
        public void RootShellPage_EachSectionHoldsItsOwnContent()
        {
            // Builds a separate shell from the fixture's root page.
            var shell = new RootShellPage();
            // Walks every section of every item and checks that each content's Parent is that same
            // section.
            Assert.All(shell.Items.SelectMany(i => i.Items), section => Assert.All(section.Items, content => Assert.Same(section, content.Parent)));
        }

        [Fact]
        public void J6_SettingsPage_ListsItems_SwitchesWriteBack()
        {
            // Kept so the finally block restores the cache setting whatever the taps left behind.
            bool clearCache = CaltaVo.Settings.ClearCache;
            var probe = new ZenmeDorSettingsItem_Switch { Title = "Probe", Description = "Ein Schalter des Gastgebers" };
            Screen.OpenSettings();
            try
            {
                AView page = Screen.PageView;
                // Exact order: title then description for each of the three entries. The probe is
                // not listed yet.
                Assert.Equal(new[] { T("Notification"), T("Notification_Description"), T("ErrorReport"), T("ErrorReport_Description"), T("WebCache"), T("WebCache_Description") },
                    Screen.Texts(page));

                // The switch and a tap on its row both write the setting.
                Android.Widget.Switch webCache = Screen.SwitchInRow(page, T("WebCache"));
                Assert.Equal(clearCache, webCache.Checked);
                Phone.Tap(webCache);
                // The switch flips the setting; the row tap on the next lines flips it back. With
                // clearCache false the value goes false to true to false.
                Assert.Equal(!clearCache, CaltaVo.Settings.ClearCache);
                Screen.Tap(T("WebCache"), page);
                Assert.Equal(clearCache, CaltaVo.Settings.ClearCache);

                // A host's switch gets a row, writes back into the host's item and can be removed.
                CaltaVo.SettingsPage.AddSettingsItem(probe);
                Phone.Tap(Screen.SwitchInRow(page, "Probe"));
                Assert.True(probe.IsToggled);
                CaltaVo.SettingsPage.RemoveSettingsItem(probe);
                Assert.DoesNotContain("Probe", Screen.Texts(page));
            }
            finally
            {
                // Repeated here so that the probe is removed even when an assert fails before the
                // removal in the try block.
                CaltaVo.SettingsPage.RemoveSettingsItem(probe);
                CaltaVo.Settings.ClearCache = clearCache;
                Screen.Back(p => p is WelcomePage);
            }
        }

        [Fact]
        public void J7_ErrorReportSwitch_TurnsTheLogUploadOff()
        {
            string folder = Path.GetDirectoryName(ZalnolixTemplate_Logger.errorLogger.AbsoluteFilePath);
            Directory.CreateDirectory(folder);
            // A unique marker lets Uploaded find this file's text among every upload.
            string marker = "Fehlerprobe " + Guid.NewGuid();
            // The log file is named by the logger's own CreateFileName for a time thirty minutes
            // back.
            string log = Path.Combine(folder, ZalnolixTemplate_Logger.CreateFileName(DateTime.Now.AddMinutes(-30)));
            File.WriteAllText(log, marker);
            Screen.OpenSettings();
            Android.Widget.Switch report = Screen.SwitchInRow(Screen.PageView, T("ErrorReport"));
            try
            {
                // Reporting starts on; the first tap turns it off, after which SendAllLogFiles
                // must keep the file and upload nothing.
                Assert.True(report.Checked);
                Phone.Tap(report);
                Assert.False(CaltaVo.Settings.IsErrorSendingON);
                ZalnolixTemplate_Logger.SendAllLogFiles();
                Assert.True(File.Exists(log));
                Assert.False(Uploaded(marker));

                Phone.Tap(report);
                Assert.True(CaltaVo.Settings.IsErrorSendingON);
                ZalnolixTemplate_Logger.SendAllLogFiles();
                // With reporting back on, the file is expected to be removed and its marker to be
                // found on the server.
                Assert.True(Screen.WaitFor(() => !File.Exists(log) && Uploaded(marker)));
            }
            finally
            {
                // Set back to on whatever the taps left.
                CaltaVo.Settings.IsErrorSendingON = true;
                File.Delete(log);
                Screen.Back(p => p is WelcomePage);
            }
        }

        /// <summary>
        /// Returns false when the upload folder is missing. Otherwise it reads every file, so one
        /// file holding "Fehlerprobe &lt;guid&gt;" is enough to return true.
        /// </summary>
        bool Uploaded(string marker)
        {
            string uploads = Path.Combine(phone.Root, "server", "uploads");
            return Directory.Exists(uploads) && Directory.GetFiles(uploads).Any(f => File.ReadAllText(f).Contains(marker));
        }

        [Fact]
        public void J9_NotificationsItem_OpensThePushSettings()
        {
            Screen.OpenSettings();
            try
            {
                Screen.Tap(T("Notification"), Screen.PageView);
                // The Notification row is expected to open the push page under the same title.
                Assert.True(Screen.WaitFor(() => Platform.ShownPage is SettingsPushPage));
                Assert.Equal(T("Notification"), Platform.ShownPage.Title);
            }
            finally
            {
                Screen.Back(p => p is WelcomePage);
            }
        }

        [Fact]
        public void J10_IsLiveSwitch_OfTheSuperAdmin_IsKeptOverARestart()
        {
            // A new folder per run. The "N" format gives 32 hex digits without hyphens, so runs
            // never share stored data.
            string data = Path.Combine(phone.Root, "device-" + Guid.NewGuid().ToString("N"));
            // Each string is one scripted step, and the returned output is checked for the rows
            // shown after the last step.
            string first = Screen.RunDevice(data, phone.ServerUrl, "menu", "tap Anmelden", "type 1 superadmin", "type 2 super123", "tap Anmelden", "wait 3000",
                "back", "menu", "tap Einstellungen", "tap switch IsLive");
            // Only the output after the last "> tap switch IsLive" is searched, so rows printed
            // earlier do not count.
            Assert.Contains("row: IsLive | ", first.Substring(first.LastIndexOf("> tap switch IsLive", StringComparison.Ordinal)));
            Assert.DoesNotContain("row: Test | ", first);

            // After the restart the app runs against the test setup: the Test push group shows.
            string second = Screen.RunDevice(data, phone.ServerUrl, "menu", "tap Einstellungen", "tap Benachrichtigungen");
            string[] lines = second.Split('\n');
            Assert.EndsWith("[off]", lines.Single(l => l.StartsWith("row: IsLive | ", StringComparison.Ordinal)));
            Assert.Contains(lines, l => l.StartsWith("row: Test | ", StringComparison.Ordinal));
        }

        [Fact]
        public void J11_PushGroups_AGroupAndTheGeneralSwitchStayOffOverARestart()
        {
            string data = Path.Combine(phone.Root, "device-" + Guid.NewGuid().ToString("N"));
            // Append below returns a new sequence, so these steps stay the same for every run.
            string[] open = { "menu", "tap Einstellungen", "tap Benachrichtigungen" };
            // The rows of the push page as it opened.
            Func<string, string[]> rows = output => output.Substring(output.LastIndexOf("> tap Benachrichtigungen", StringComparison.Ordinal)).Split("\n--")[0].Split('\n')
                .Where(l => l.StartsWith("row: ", StringComparison.Ordinal)).ToArray();
            // The first run turns Neuigkeiten off. The second run checks it is still off and
            // Veranstaltungen on, then turns the general switch off.
            Screen.RunDevice(data, phone.ServerUrl, open.Append("tap switch Neuigkeiten").ToArray());

            string second = Screen.RunDevice(data, phone.ServerUrl, open.Append("tap switch Benachrichtigungen").ToArray());
            Assert.EndsWith("[off]", rows(second).Single(l => l.StartsWith("row: Neuigkeiten", StringComparison.Ordinal)));
            Assert.EndsWith("[on]", rows(second).Single(l => l.StartsWith("row: Veranstaltungen", StringComparison.Ordinal)));

            // The third run expects every row off, including the group rows, once the general
            // switch is off.
            Assert.All(rows(Screen.RunDevice(data, phone.ServerUrl, open)), row => Assert.EndsWith("[off]", row));
        }

        [Fact]
        public void J11_PushGroups_SwitchesSubscribeAndUnsubscribeTopics()
        {
            string[] defaults = { "zalnolixApp", "Android", "alleBenutzer", "neuigkeiten", "veranstaltungen" };
            // Read fresh on each call, so every assert sees the topics at that moment.
            Func<string[]> topics = () => CrossFirebasePushNotification.Current.SubscribedTopics;
            Assert.All(defaults, t => Assert.Contains(t, topics()));
            Screen.OpenSettings();
            try
            {
                Screen.Tap(T("Notification"), Screen.PageView);
                Assert.True(Screen.WaitFor(() => Platform.ShownPage is SettingsPushPage));
                AView page = Screen.PageView;

                Android.Widget.Switch news = Screen.SwitchInRow(page, "Neuigkeiten");
                Phone.Tap(news);
                // Turning one group off removes only its topic; the other group stays subscribed.
                Assert.DoesNotContain("neuigkeiten", topics());
                Assert.Contains("veranstaltungen", topics());
                Phone.Tap(news);
                Assert.Contains("neuigkeiten", topics());

                // The general row turns push off (all topics go) and on again (all come back).
                Android.Widget.Switch all = Screen.SwitchInRow(page, T("Notification"));
                Phone.Tap(all);
                Assert.False(CaltaVo.Settings.IsPushServiceOn);
                // General off drops every topic, but the group item keeps Subscribed true. That is
                // why turning push back on brings back all the defaults.
                Assert.Empty(topics());
                Assert.True(CaltaVo.Settings.PushItems.Single(p => p.PushTopicName == "neuigkeiten").Subscribed);
                Phone.Tap(all);
                Assert.True(CaltaVo.Settings.IsPushServiceOn);
                Assert.All(defaults, t => Assert.Contains(t, topics()));

                // Push turned back on still delivers a tapped message once.
                int opened = 0;
                EventHandler<seldeDor.Connection.utils.FireBaseDataObject> count = (sender, args) => opened++;
                ApiAppPush.PushNotificationOpened += count;
                Phone.SendIntent(new Android.Content.Intent().PutExtra("click_action", "0").PutExtra("groups", "[\"x\"]"));
                ApiAppPush.PushNotificationOpened -= count;
                Assert.Equal(1, opened);
            }
            finally
            {
                // Clears the registered messages so the intent sent here does not carry into later
                // tests.
                ApiAppPush.RegisterdPushMessageList.Clear();
                CaltaVo.Settings.IsPushServiceOn = true;
                Screen.Back(p => p is WelcomePage);
            }
        }

        [Fact]
        public void J23_WelcomePage_TilesFromTheStructure_OpenTheirWebPage()
        {
            // Expects the earlier tests' cleanup to have left the welcome page showing.
            WelcomePage welcome = Assert.IsType<WelcomePage>(Platform.ShownPage);
            CustomCircleImageButton[] tiles = Screen.Elements<CustomCircleImageButton>(Screen.PageView);
            // The tiles must match the structure's start items by name and in order.
            Assert.Equal(ApiAppManagementWeb.SavedStruct.AppMenu.StartPageItem.Select(s => s.Name), tiles.Select(t => t.Text));
            try
            {
                CustomButtonFrame tile = Screen.Descendants<CustomButtonFrame>(tiles.Single(t => t.Text == "Termine")).Single();
                // The inner CustomButtonFrame's native view is tapped; Phone.Tap returns whether
                // the tap reached it.
                Assert.True(Phone.Tap(Platform.GetNativeView(tile)));
                Assert.True(Screen.WaitFor(() => Screen.WebViews(Screen.PageView).Length == 1));
                Assert.Contains("/pages/veranstaltungen?os=Android", Screen.WebViews(Screen.PageView)[0].Url);
                // While the web page shows, the welcome title takes the tile's text; after Back it
                // returns to AppID.
                Assert.Equal("Termine", welcome.Title);

                // The back key returns to the tiles.
                Assert.True(Phone.Back());
                Assert.Empty(Screen.WebViews(Screen.PageView));
                Assert.Equal(CaltaVo.Settings.AppID, welcome.Title);
            }
            finally
            {
                // Returns the welcome page to view 0 even if an assert failed while the web page
                // was open.
                welcome.OpenView(0);
            }
        }

        [Fact]
        public void J27_Language_ChoosingEnglishSwitchesTextsAndSettingTitles()
        {
            RootPage root = CaltaVo.RootPage;
            // The root page must hold exactly one toolbar item, the language flag, and it must be
            // on the shown toolbar.
            ToolbarItem flag = Assert.Single(root.ToolbarItems);
            Assert.Contains(flag, Platform.ShownToolbarItems);
            Assert.True(Phone.Tap(Platform.GetNativeView(flag)));
            Assert.True(Screen.WaitFor(() => Platform.ShownPage is LanguageSelectorPage));
            try
            {
                Screen.Tap(ZalnolixLanguage.English.Name, Screen.PageView);
                // Both the settings culture and the resource culture must change, so T and the
                // menu titles switch together.
                Assert.Equal("en-US", CaltaVo.Settings.CultureInfo.Name);
                Assert.Equal("en-US", AppResources.Culture.Name);
                Assert.Equal("Settings", T("Settings"));
                Assert.Equal("Settings", root.SideMenu.SettingsItem.Title);
                Assert.Equal("Settings", Platform.ShownPage.Title);
                // Reads the labels from the settings ListView's templated cells directly, not from
                // the screen.
                string[] settingTexts = Screen.Descendants<ListView>(CaltaVo.SettingsPage).Single().TemplatedItems
                    .SelectMany(cell => Screen.Descendants<Label>(((ViewCell)cell).View)).Select(l => l.Text).ToArray();
                Assert.Contains("Notifications", settingTexts);
                Assert.Contains("Error reports", settingTexts);
            }
            finally
            {
                // German is chosen again on the same selector page before going back.
                Screen.Tap(ZalnolixLanguage.German.Name, Screen.PageView);
                Screen.Back(p => p is WelcomePage);
            }
            // Checked after the finally block, so it confirms the cleanup itself restored de-DE.
            Assert.Equal("de-DE", CaltaVo.Settings.CultureInfo.Name);
        }
    }
}
