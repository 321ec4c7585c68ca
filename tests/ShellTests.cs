using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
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
        readonly PhoneFixture phone;

        public ShellTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        static string T(string key) => Translator.Instance[key];

        [Fact]
        public void J1_Initialize_SetsUpTheShellOnce_AndRefusesAnEmptyIdOrSecret()
        {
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
            Assert.Same(settings, CaltaVo.Settings);

            // Before the setup, id and secret are checked before anything is built.
            CaltaVo.IsInitialized = false;
            try
            {
                Assert.Throws<ArgumentNullException>(() => CaltaVo.Initialize("", "secret"));
                Assert.Throws<ArgumentNullException>(() => CaltaVo.Initialize("valreTo", null));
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
            StringBuilder errors = null;
            CaltaVo.AddRootPageItem(new ZalnolixSideMenuItem { Title = "Extra", Page = extra }, ref errors);
            CaltaVo.AddRootPageItem(new ZalnolixSideMenuItem { Title = "Extra", Page = new ContentPage() }, ref errors);
            ZalnolixSideMenuGroup group = root.SideMenu.MenuItems.Single(g => g.Title == "Extra");
            try
            {
                Assert.Contains("Extra", errors.ToString());

                // Login on top, a new group before info and settings at the bottom.
                Screen.OpenMenu();
                string[] rows = ShellUi.Texts(ShellUi.MenuView);
                Assert.Equal(root.SideMenu.LoginItem.Title, rows[0]);
                Assert.Equal(new[] { "Extra", root.SideMenu.InfoItem.Title, root.SideMenu.SettingsItem.Title }, rows.Skip(rows.Length - 3));

                // A single-item group's header opens its page.
                ShellUi.Tap(ShellUi.MenuView, "Extra");
                Assert.True(Ui.WaitFor(() => Platform.ShownPage == extra));
                Assert.False(root.IsPresented);
                ShellUi.Back(p => p is WelcomePage);

                // A group's header opens it; its row opens the row's page (here a start tile's).
                Screen.OpenMenu();
                ShellUi.Tap(ShellUi.MenuView, "Service");
                ShellUi.Tap(ShellUi.MenuView, "Kontakt");
                Assert.True(Ui.WaitFor(() => Platform.ShownPage.Title == "Kontakt"));
                Assert.Contains(ShellUi.WebViews(ShellUi.PageView), w => w.Url.Contains("/pages/kontakt"));
            }
            finally
            {
                root.IsPresented = false;
                ShellUi.Back(p => p is WelcomePage && ShellUi.WebViews(ShellUi.PageView).Length == 0);
                Screen.OpenMenu();
                ShellUi.Tap(ShellUi.MenuView, "Service");
                root.IsPresented = false;
                root.SideMenu.RemoveItem(group);
            }
        }

        [Fact]
        public void J4_ColourChange_RecoloursSettingsSideMenuStatusBarAndToolbar()
        {
            var saved = new ColorTemplate();
            saved.ChangeColor(CaltaVo.Settings.Colors);
            try
            {
                ColorTemplate colors = CaltaVo.Settings.Colors;
                colors.ChangeColorAutoCalculate(Color.FromHex("#2E7D32"));

                Assert.True(Ui.WaitFor(() => phone.Activity.Window.StatusBarColor.Equals(CaltaVo_Android.ToAndroidColor(colors.AndroidStatusBarColor))));
                Assert.Equal((colors.MainColor, colors.FifthColor), (CaltaVo.RootPage.NavigationPage.BarBackgroundColor, CaltaVo.RootPage.NavigationPage.BarTextColor));
                Screen.OpenMenu();
                SideMenuHeader[] headers = ShellUi.Elements<SideMenuHeader>(ShellUi.MenuView);
                Assert.NotEmpty(headers);
                Assert.All(headers, h => Assert.Equal(colors.GetSideMenuColor(), h.Color));

                ShellUi.Tap(ShellUi.MenuView, CaltaVo.RootPage.SideMenu.SettingsItem.Title);
                Assert.True(Ui.WaitFor(() => Platform.ShownPage is SettingsPage));
                Label title = ShellUi.Elements<Label>(ShellUi.PageView).First(l => l.Text == T("ErrorReport"));
                Assert.Equal(colors.MainColor, title.TextColor);
            }
            finally
            {
                CaltaVo.Settings.Colors.ChangeColor(saved);
                CaltaVo.RootPage.IsPresented = false;
                ShellUi.Back(p => p is WelcomePage);
            }
        }

        [Fact]
        public void J5_ActivateMainPage_ShowsThePageInANavigationPageAsDetail()
        {
            RootPage root = CaltaVo.RootPage;
            Page before = root.Detail;
            var page = new ContentPage { Title = "Neu" };
            try
            {
                CaltaVo.ActivateMainPage(page);
                Assert.True(Ui.WaitFor(() => root.Detail != before));
                NavigationPage navigation = Assert.IsType<NavigationPage>(root.Detail);
                Assert.Same(page, navigation.RootPage);
                Assert.Same(navigation, root.NavigationPage);
                Assert.Equal(CaltaVo.Settings.Colors.MainColor, navigation.BarBackgroundColor);
                Assert.Same(root.SideMenu, root.Master);
                Assert.Same(page, Platform.ShownPage);
                Assert.Equal("Open navigation drawer", Platform.ShownToolbar.NavigationButton.ContentDescription);
            }
            finally
            {
                root.Detail = before;
            }
        }

        [Fact]
        public void J6_SettingsPage_ListsItems_SwitchesWriteBack()
        {
            bool clearCache = CaltaVo.Settings.ClearCache;
            var probe = new ZenmeDorSettingsItem_Switch { Title = "Probe", Description = "Ein Schalter des Gastgebers" };
            ShellUi.OpenSettings();
            try
            {
                AView page = ShellUi.PageView;
                Assert.Equal(new[] { T("Notification"), T("Notification_Description"), T("ErrorReport"), T("ErrorReport_Description"), T("WebCache"), T("WebCache_Description") },
                    ShellUi.Texts(page));

                // The switch and a tap on its row both write the setting.
                Android.Widget.Switch webCache = ShellUi.SwitchInRow(page, T("WebCache"));
                Assert.Equal(clearCache, webCache.Checked);
                Phone.Tap(webCache);
                Assert.Equal(!clearCache, CaltaVo.Settings.ClearCache);
                ShellUi.Tap(page, T("WebCache"));
                Assert.Equal(clearCache, CaltaVo.Settings.ClearCache);

                // A host's switch gets a row, writes back into the host's item and can be removed.
                CaltaVo.SettingsPage.AddSettingsItem(probe);
                Phone.Tap(ShellUi.SwitchInRow(page, "Probe"));
                Assert.True(probe.IsToggled);
                CaltaVo.SettingsPage.RemoveSettingsItem(probe);
                Assert.DoesNotContain("Probe", ShellUi.Texts(page));
            }
            finally
            {
                CaltaVo.SettingsPage.RemoveSettingsItem(probe);
                CaltaVo.Settings.ClearCache = clearCache;
                ShellUi.Back(p => p is WelcomePage);
            }
        }

        [Fact]
        public void J7_ErrorReportSwitch_TurnsTheLogUploadOff()
        {
            string folder = Path.GetDirectoryName(ZalnolixTemplate_Logger.errorLogger.AbsoluteFilePath);
            Directory.CreateDirectory(folder);
            string marker = "Fehlerprobe " + Guid.NewGuid();
            string log = Path.Combine(folder, ZalnolixTemplate_Logger.CreateFileName(DateTime.Now.AddMinutes(-30)));
            File.WriteAllText(log, marker);
            ShellUi.OpenSettings();
            Android.Widget.Switch report = ShellUi.SwitchInRow(ShellUi.PageView, T("ErrorReport"));
            try
            {
                Assert.True(report.Checked);
                Phone.Tap(report);
                Assert.False(CaltaVo.Settings.IsErrorSendingON);
                ZalnolixTemplate_Logger.SendAllLogFiles();
                Assert.True(File.Exists(log));
                Assert.False(Uploaded(marker));

                Phone.Tap(report);
                Assert.True(CaltaVo.Settings.IsErrorSendingON);
                ZalnolixTemplate_Logger.SendAllLogFiles();
                Assert.True(Ui.WaitFor(() => !File.Exists(log) && Uploaded(marker)));
            }
            finally
            {
                CaltaVo.Settings.IsErrorSendingON = true;
                File.Delete(log);
                ShellUi.Back(p => p is WelcomePage);
            }
        }

        bool Uploaded(string marker)
        {
            string uploads = Path.Combine(phone.Root, "server", "uploads");
            return Directory.Exists(uploads) && Directory.GetFiles(uploads).Any(f => File.ReadAllText(f).Contains(marker));
        }

        [Fact]
        public void J9_NotificationsItem_OpensThePushSettings()
        {
            ShellUi.OpenSettings();
            try
            {
                ShellUi.Tap(ShellUi.PageView, T("Notification"));
                Assert.True(Ui.WaitFor(() => Platform.ShownPage is SettingsPushPage));
                Assert.Equal(T("Notification"), Platform.ShownPage.Title);
            }
            finally
            {
                ShellUi.Back(p => p is WelcomePage);
            }
        }

        [Fact]
        public void J10_IsLiveSwitch_OfTheSuperAdmin_IsKeptOverARestart()
        {
            string data = Path.Combine(phone.Root, "device-" + Guid.NewGuid().ToString("N"));
            string first = ShellUi.RunDevice(data, phone.ServerUrl, "menu", "tap Anmelden", "type 1 superadmin", "type 2 super123", "tap Anmelden",
                "back", "menu", "tap Einstellungen", "tap switch IsLive");
            Assert.Contains("row: IsLive | ", first.Substring(first.LastIndexOf("> tap switch IsLive", StringComparison.Ordinal)));
            Assert.DoesNotContain("row: Test | ", first);

            // After the restart the app runs against the test setup: the Test push group shows.
            string second = ShellUi.RunDevice(data, phone.ServerUrl, "menu", "tap Einstellungen", "tap Benachrichtigungen");
            string[] lines = second.Split('\n');
            Assert.EndsWith("[off]", lines.Single(l => l.StartsWith("row: IsLive | ", StringComparison.Ordinal)));
            Assert.Contains(lines, l => l.StartsWith("row: Test | ", StringComparison.Ordinal));
        }

        [Fact]
        public void J11_PushGroups_AGroupAndTheGeneralSwitchStayOffOverARestart()
        {
            string data = Path.Combine(phone.Root, "device-" + Guid.NewGuid().ToString("N"));
            string[] open = { "menu", "tap Einstellungen", "tap Benachrichtigungen" };
            // The rows of the push page as it opened.
            Func<string, string[]> rows = output => output.Substring(output.LastIndexOf("> tap Benachrichtigungen", StringComparison.Ordinal)).Split("\n--")[0].Split('\n')
                .Where(l => l.StartsWith("row: ", StringComparison.Ordinal)).ToArray();
            ShellUi.RunDevice(data, phone.ServerUrl, open.Append("tap switch Neuigkeiten").ToArray());

            string second = ShellUi.RunDevice(data, phone.ServerUrl, open.Append("tap switch Benachrichtigungen").ToArray());
            Assert.EndsWith("[off]", rows(second).Single(l => l.StartsWith("row: Neuigkeiten", StringComparison.Ordinal)));
            Assert.EndsWith("[on]", rows(second).Single(l => l.StartsWith("row: Veranstaltungen", StringComparison.Ordinal)));

            Assert.All(rows(ShellUi.RunDevice(data, phone.ServerUrl, open)), row => Assert.EndsWith("[off]", row));
        }

        [Fact]
        public void J11_PushGroups_SwitchesSubscribeAndUnsubscribeTopics()
        {
            string[] defaults = { "zalnolixApp", "Android", "alleBenutzer", "neuigkeiten", "veranstaltungen" };
            Func<string[]> topics = () => CrossFirebasePushNotification.Current.SubscribedTopics;
            Assert.All(defaults, t => Assert.Contains(t, topics()));
            ShellUi.OpenSettings();
            try
            {
                ShellUi.Tap(ShellUi.PageView, T("Notification"));
                Assert.True(Ui.WaitFor(() => Platform.ShownPage is SettingsPushPage));
                AView page = ShellUi.PageView;

                Android.Widget.Switch news = ShellUi.SwitchInRow(page, "Neuigkeiten");
                Phone.Tap(news);
                Assert.DoesNotContain("neuigkeiten", topics());
                Assert.Contains("veranstaltungen", topics());
                Phone.Tap(news);
                Assert.Contains("neuigkeiten", topics());

                // The general row turns push off (all topics go) and on again (all come back).
                Android.Widget.Switch all = ShellUi.SwitchInRow(page, T("Notification"));
                Phone.Tap(all);
                Assert.False(CaltaVo.Settings.IsPushServiceOn);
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
                ApiAppPush.RegisterdPushMessageList.Clear();
                CaltaVo.Settings.IsPushServiceOn = true;
                ShellUi.Back(p => p is WelcomePage);
            }
        }

        [Fact]
        public void J23_WelcomePage_TilesFromTheStructure_OpenTheirWebPage()
        {
            WelcomePage welcome = Assert.IsType<WelcomePage>(Platform.ShownPage);
            CustomCircleImageButton[] tiles = ShellUi.Elements<CustomCircleImageButton>(ShellUi.PageView);
            Assert.Equal(ApiAppManagementWeb.SavedStruct.AppMenu.StartPageItem.Select(s => s.Name), tiles.Select(t => t.Text));
            try
            {
                CustomButtonFrame tile = ShellUi.Descendants<CustomButtonFrame>(tiles.Single(t => t.Text == "Termine")).Single();
                Assert.True(Phone.Tap(Platform.GetNativeView(tile)));
                Assert.True(Ui.WaitFor(() => ShellUi.WebViews(ShellUi.PageView).Length == 1));
                Assert.Contains("/pages/veranstaltungen?os=Android", ShellUi.WebViews(ShellUi.PageView)[0].Url);
                Assert.Equal("Termine", welcome.Title);

                // The back key returns to the tiles.
                Assert.True(Phone.Back());
                Assert.Empty(ShellUi.WebViews(ShellUi.PageView));
                Assert.Equal(CaltaVo.Settings.AppID, welcome.Title);
            }
            finally
            {
                welcome.OpenView(0);
            }
        }

        [Fact]
        public void J27_Language_ChoosingEnglishSwitchesTextsAndSettingTitles()
        {
            RootPage root = CaltaVo.RootPage;
            ToolbarItem flag = Assert.Single(root.ToolbarItems);
            Assert.Contains(flag, Platform.ShownToolbarItems);
            Assert.True(Phone.Tap(Platform.GetNativeView(flag)));
            Assert.True(Ui.WaitFor(() => Platform.ShownPage is LanguageSelectorPage));
            try
            {
                ShellUi.Tap(ShellUi.PageView, ZalnolixLanguage.English.Name);
                Assert.Equal("en-US", CaltaVo.Settings.CultureInfo.Name);
                Assert.Equal("en-US", AppResources.Culture.Name);
                Assert.Equal("Settings", T("Settings"));
                Assert.Equal("Settings", root.SideMenu.SettingsItem.Title);
                Assert.Equal("Settings", Platform.ShownPage.Title);
                string[] settingTexts = ShellUi.Descendants<ListView>(CaltaVo.SettingsPage).Single().TemplatedItems
                    .SelectMany(cell => ShellUi.Descendants<Label>(((ViewCell)cell).View)).Select(l => l.Text).ToArray();
                Assert.Contains("Notifications", settingTexts);
                Assert.Contains("Error reports", settingTexts);
            }
            finally
            {
                ShellUi.Tap(ShellUi.PageView, ZalnolixLanguage.German.Name);
                ShellUi.Back(p => p is WelcomePage);
            }
            Assert.Equal("de-DE", CaltaVo.Settings.CultureInfo.Name);
        }
    }

    /// <summary>What the tests do on the phone's screen, as a finger does, and how they read it.</summary>
    static class ShellUi
    {
        /// <summary>The open drawer's view.</summary>
        public static AView MenuView => Platform.GetRenderer(Platform.ShownMenu).View;

        /// <summary>The shown page's view.</summary>
        public static AView PageView => Platform.GetRenderer(Platform.ShownPage).View;

        /// <summary>Opens the settings page from the side menu.</summary>
        public static void OpenSettings()
        {
            Screen.OpenMenu();
            Tap(MenuView, CaltaVo.RootPage.SideMenu.SettingsItem.Title);
            Assert.True(Ui.WaitFor(() => Platform.ShownPage is SettingsPage));
        }

        /// <summary>The back key until the shown page is the one looked for.</summary>
        public static void Back(Func<Page, bool> shown)
        {
            for (int i = 0; i < 5 && !shown(Platform.ShownPage); i++)
            {
                Phone.Back();
                Ui.WaitFor(() => shown(Platform.ShownPage), 1000);
            }
            Assert.True(shown(Platform.ShownPage), "shown: " + Platform.ShownPage);
        }

        /// <summary>A finger taps the shown text.</summary>
        public static void Tap(AView scope, string text)
        {
            Android.Widget.TextView view = Views<Android.Widget.TextView>(scope).FirstOrDefault(t => t.Text == text);
            Assert.True(view != null, "not shown: " + text);
            Assert.True(Phone.Tap(view), "no view took the tap on " + text);
        }

        /// <summary>The shown texts (not of fields or buttons), in screen order.</summary>
        public static string[] Texts(AView scope) => Views<Android.Widget.TextView>(scope)
            .Where(t => !(t is Android.Widget.EditText) && !(t is Android.Widget.Button) && !string.IsNullOrWhiteSpace(t.Text)).Select(t => t.Text).ToArray();

        public static Android.Webkit.WebView[] WebViews(AView scope) => Views<Android.Webkit.WebView>(scope).ToArray();

        /// <summary>The switch in the list row that shows the text.</summary>
        public static Android.Widget.Switch SwitchInRow(AView scope, string text)
        {
            AView row = Views<Android.Widget.TextView>(scope).First(t => t.Text == text);
            while (!(row.Parent is Android.Widget.ListView))
            {
                row = (AView)row.Parent;
            }
            return Views<Android.Widget.Switch>(row).Single();
        }

        /// <summary>The shown elements of a type, found through their renderers.</summary>
        public static T[] Elements<T>(AView scope) where T : Element
            => Views<AView>(scope).OfType<IVisualElementRenderer>().Select(r => r.Element).OfType<T>().ToArray();

        /// <summary>The elements below element (its logical children, theirs, ...).</summary>
        public static IEnumerable<T> Descendants<T>(Element element) => Ui.Descendants(element).Skip(1).OfType<T>();

        /// <summary>The shown views below scope (itself included), in screen order.</summary>
        static IEnumerable<T> Views<T>(AView scope) where T : AView
        {
            if (scope.Visibility != Android.Views.ViewStates.Visible)
            {
                yield break;
            }
            if (scope is T match)
            {
                yield return match;
            }
            if (scope is Android.Views.ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    foreach (T view in Views<T>(group.GetChildAt(i)))
                    {
                        yield return view;
                    }
                }
            }
        }

        /// <summary>Runs the phone program (stubs/Device) with its own data folder against the server; its output.</summary>
        public static string RunDevice(string data, string server, params string[] commands)
        {
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Device.dll"), "--data", data, "--server", server })
            {
                start.ArgumentList.Add(arg);
            }
            using (Process device = Process.Start(start))
            {
                var error = device.StandardError.ReadToEndAsync();
                foreach (string command in commands.Append("quit"))
                {
                    device.StandardInput.WriteLine(command);
                }
                device.StandardInput.Close();
                string output = device.StandardOutput.ReadToEnd();
                Assert.True(device.WaitForExit(60000), "the device program did not end");
                Assert.True(device.ExitCode == 0, output + error.Result);
                return output;
            }
        }
    }
}
