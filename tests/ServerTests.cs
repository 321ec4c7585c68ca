/*
 * Tests the client's calls against the content server that the phone fixture started on loopback:
 * device and user tokens, the app structure, sign-in, forced password change, log upload,
 * notifications and their history pages. Each test either calls CaltaVo, ApiAppManagementWeb or
 * ZalnolixTemplate_Cloud directly, or works the screen through the Screen helpers. It then checks
 * the app's state, the Preferences entries under UserKey, the push topics, or the server's
 * state.json and uploads folder. All tests share one phone and one app, so every test that logs in
 * ends in a finally block that returns to the start page and logs out, leaving CurrentUser null
 * for the next test. The last test starts its own second server and runs the separate device
 * program twice against a data folder of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Widget;
using caltaVo.API;
using caltaVo.Connection.Cloud;
using caltaVo.Resources.layout.pages;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using Plugin.FirebasePushNotification;
using seldeDor.ErrorManagment;
using seldeDor.JSON;
using seldeDor.Resources.layout.pages;
using StandIn;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Preferences = Xamarin.Essentials.Preferences;

namespace caltaVo.Tests
{
    /// <summary>
    /// The client's own calls against the server stand-in the phone's app was started with:
    /// tokens, structure, sign-in, password change, log upload, notifications and their history.
    /// </summary>
    [Collection("Phone")]
    public class ServerTests
    {
        /// <summary>
        /// Shared fixture; its Root holds the server folder whose state.json and uploads folder the
        /// tests read.
        /// </summary>
        readonly PhoneFixture phone;

        public ServerTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        [Fact]
        public void PasswordLogin_ReadsRoleAndPushGroupsFromTheToken()
        {
            // With stayLoggedIn false the helper turns the login page's switch off before signing
            // in.
            Screen.LogInThroughLoginPage("admin", "admin123", stayLoggedIn: false);
            try
            {
                Assert.Equal("admin", CaltaVo.CurrentUser.UserName);
                // The login page stores the "stay logged in" choice once the sign-in changed the user (as it shows the form again).
                Assert.True(Screen.WaitFor(() => !CaltaVo.Settings.RememberMe));
                // Role flags and push groups come from the user token the server issued for
                // "admin".
                Assert.True(CaltaVo.CurrentUser.IsAdmin);
                Assert.False(CaltaVo.CurrentUser.IsSuperAdmin);
                Assert.Equal(new[] { "verwaltung" }, CaltaVo.CurrentUser.PushGroups.Select(x => x.PushTopicName));
                // Logging in subscribes the user's push groups as Firebase topics; after logout
                // the topic is gone again.
                Assert.Contains("verwaltung", CrossFirebasePushNotification.Current.SubscribedTopics);
                Assert.Equal("admin", CaltaVo.RootPage.SideMenu.LoginItem.Title);
            }
            finally
            {
                // Puts the stored choice back to on for the tests that follow.
                CaltaVo.Settings.RememberMe = true;
                // Back to the start page first, so the toolbar's button can open the drawer for
                // logout.
                Screen.Home();
                Screen.LogOutThroughMenu("admin");
            }
            Assert.Null(CaltaVo.CurrentUser);
            Assert.DoesNotContain("verwaltung", CrossFirebasePushNotification.Current.SubscribedTopics);
        }

        [Fact]
        public void DeviceToken_LoadsTheAppStructureOfTheServer()
        {
            // At start the app signed the device in and saved the structure the server has for it.
            JSON_AppStructure saved = ApiAppManagementWeb.SavedStruct;
            // The privacy URI points under this server's /zalnolixAppUser base, which shows that
            // the saved structure came from this server.
            Assert.Equal(phone.AuthServerBase + "/pages/datenschutz", saved.InfoPrivacyURI);
            // The device token is kept in Preferences under "ZalnolixDevice"; GetAuthToken must
            // hand out "Bearer " plus its access token.
            JSON_ResponseOAuth2Token device = JSON_ResponseOAuth2Token.DeSerializeJson(Preferences.Get("ZalnolixDevice", ""), out _);
            ZalnolixTemplate_Error error = null;
            Assert.Equal("Bearer " + device.Access_token, CaltaVo.CurrentDevice.GetAuthToken(ref error));
            JSON_AppStructure loaded = CaltaVo.Cloud.GetAppConstruction(CaltaVo.CurrentDevice, out error);
            Assert.Null(error);
            // Comparing the serialized text checks that the saved structure and a freshly loaded
            // one match field for field.
            Assert.Equal(saved.JSONContent, loaded.JSONContent);
        }

        [Fact]
        public void WrongPassword_IsReportedWithTheServersCode()
        {
            ZalnolixTemplate_Error error = null;
            int loggedIn = 0;
            // Counts login events, so the test can show that a refused password raises none.
            EventHandler handler = (sender, args) => loggedIn++;
            CaltaVo.UserLoggedInEvent += handler;
            CaltaVo.Login("admin", "falsch", ref error);
            CaltaVo.UserLoggedInEvent -= handler;
            Assert.Equal(0, loggedIn);
            // The error carries the server's Unauthorized code and its message text.
            Assert.Equal(ErrorCode.Unauthorized, error.ErrorCode);
            Assert.Equal("Benutzername oder Passwort falsch", error.Message);
            Assert.Null(CaltaVo.CurrentUser);
            // A refused login leaves nothing stored under the user name key.
            Assert.Equal("", Preferences.Get(UserKey + "UserName", ""));
            try
            {
                Screen.LogInThroughLoginPage("admin", "falsch");
                // The login page shows its own wording, which differs from the server's message
                // above.
                Assert.True(Screen.Shows("Benutzername oder Passwort ist falsch."));
                Assert.Null(CaltaVo.CurrentUser);
                // With nobody logged in, the side menu's login entry keeps the title "Anmelden";
                // after a login it shows the user name.
                Assert.Equal("Anmelden", CaltaVo.RootPage.SideMenu.LoginItem.Title);
            }
            finally
            {
                Screen.Home();
            }
        }

        [Fact]
        public void DuePasswordChange_IsReportedWithTheServersCode_AndMadeInTheLoginPagesDialog()
        {
            ZalnolixTemplate_Error error = null;
            // This account must change its password first, so login returns PasswordChangeRequired
            // and sets no user.
            CaltaVo.Login("neuling", "neuling123", ref error);
            Assert.Equal(ErrorCode.PasswordChangeRequired, error.ErrorCode);
            Assert.Equal("Das Passwort muss geändert werden", error.Message);
            Assert.Null(CaltaVo.CurrentUser);
            try
            {
                Screen.LogInThroughLoginPage("neuling", "neuling123");
                Assert.True(Screen.Shows("Sie müssen ihr Passwort ändern. Bitte geben sie ein neues Passwort ein"));
                // Fields 2 and 3 are the new password and its repetition, shown below the user
                // name (0) and password (1) fields.
                Screen.Type(2, "neuling&456");
                Screen.Type(3, "neuling&456");
                Screen.Tap<Button>("Bestätige");
                Screen.WaitFor(() => Screen.Find<Button>("Anmelden") != null, "Ende der Anmeldung");
                // Confirming the new password completes the sign-in with that user.
                Assert.Equal("neuling", CaltaVo.CurrentUser?.UserName);
                Assert.False(Screen.Shows("Sie müssen ihr Passwort ändern. Bitte geben sie ein neues Passwort ein"));
            }
            finally
            {
                Screen.Home();
                // Logs out only if the dialog's sign-in got as far as setting a user, so a failed
                // step does not also fail the cleanup.
                if (CaltaVo.CurrentUser != null)
                {
                    Screen.LogOutThroughMenu("neuling");
                }
            }
            // After the change the old password is refused, and so is another wrong one.
            CaltaVo.Login("neuling", "neuling123", ref error);
            Assert.Equal(ErrorCode.Unauthorized, error.ErrorCode);
            CaltaVo.Login("neuling", "neuling", ref error);
            Assert.Equal(ErrorCode.Unauthorized, error?.ErrorCode);
        }

        [Fact]
        public void ExpiredStoredToken_IsRefreshedAtAutoLogin()
        {
            ZalnolixTemplate_Error error = null;
            // A direct login stores the user name and token in Preferences; they are read here so
            // they can be written back after the logout.
            CaltaVo.Login("admin", "admin123", ref error);
            string userName = Preferences.Get(UserKey + "UserName", "");
            JSON_ResponseOAuth2Token stored = JSON_ResponseOAuth2Token.DeSerializeJson(Preferences.Get(UserKey + "Token", ""), out _);
            Screen.LogOutThroughMenu("admin");

            // A later start with "stay logged in": the stored token's time has run out.
            stored.ExpireDate = DateTime.Now.AddMinutes(-1);
            // Writing the entries back with an expired date reproduces a later start with "stay
            // logged in" set.
            Preferences.Set(UserKey + "UserName", userName);
            Preferences.Set(UserKey + "Token", stored.JSONContent);
            bool loggedIn = false;
            EventHandler handler = (sender, args) => loggedIn = true;
            CaltaVo.UserLoggedInEvent += handler;
            try
            {
                // AutoLogin has to renew the expired token with its refresh token, not with a
                // password.
                CaltaVo.AutoLogin(ref error);
            }
            finally
            {
                CaltaVo.UserLoggedInEvent -= handler;
            }
            try
            {
                Assert.Null(error);
                Assert.True(loggedIn);
                Assert.Equal("admin", CaltaVo.CurrentUser.UserName);
                Assert.Equal("admin", CaltaVo.RootPage.SideMenu.LoginItem.Title);
                Assert.Equal(new[] { "verwaltung" }, CaltaVo.CurrentUser.PushGroups.Select(x => x.PushTopicName));
                JSON_ResponseOAuth2Token renewed = JSON_ResponseOAuth2Token.DeSerializeJson(Preferences.Get(UserKey + "Token", ""), out _);
                // Renewal returns a new refresh token and an expiry more than 30 minutes ahead.
                Assert.NotEqual(stored.Refresh_token, renewed.Refresh_token);
                Assert.True(renewed.ExpireDate > DateTime.Now.AddMinutes(30));
                // The server took the old refresh token back.
                ZalnolixTemplate_Cloud.Login_GrantTypeRefreshToken(stored.Refresh_token, ref error);
                // The old refresh token was used up by the renewal, so using it again is refused
                // with Unauthorized.
                Assert.Equal(ErrorCode.Unauthorized, error.ErrorCode);
            }
            finally
            {
                Screen.LogOutThroughMenu("admin");
            }
        }

        [Fact]
        public void StoredTokenThatCannotBeRenewed_LogsOutNoEarlierUser()
        {
            ZalnolixTemplate_Error error = null;
            // This token's refresh token is spent on the next call, so AutoLogin below cannot
            // renew it.
            CaltaVo.Login("benutzer", "benutzer123", ref error);
            JSON_ResponseOAuth2Token stored = JSON_ResponseOAuth2Token.DeSerializeJson(Preferences.Get(UserKey + "Token", ""), out _);
            Screen.LogOutThroughMenu("benutzer");

            // A later start with "stay logged in": the stored token ran out and its refresh token was used.
            ZalnolixTemplate_Cloud.Login_GrantTypeRefreshToken(stored.Refresh_token, ref error);
            // The spent token is stored as expired, as a start with "stay logged in" would find
            // it.
            stored.ExpireDate = DateTime.Now.AddMinutes(-1);
            Preferences.Set(UserKey + "UserName", "benutzer");
            Preferences.Set(UserKey + "Token", stored.JSONContent);
            int loggedOut = 0;
            EventHandler handler = (sender, args) => loggedOut++;
            CaltaVo.UserLoggedOutEvent += handler;
            try
            {
                // AutoLogin must fail the renewal without raising a logout event.
                CaltaVo.AutoLogin(ref error);
            }
            finally
            {
                CaltaVo.UserLoggedOutEvent -= handler;
                // The user and stored entries are cleared here, so later tests start logged out
                // whether or not the assertions pass.
                CaltaVo.CurrentUser = null;
                Preferences.Set(UserKey + "UserName", "");
                Preferences.Set(UserKey + "Token", "");
            }
            Assert.Equal(ErrorCode.Unauthorized, error.ErrorCode);
            // No logout event is raised, because no user was logged in before the failed renewal.
            Assert.Equal(0, loggedOut);
        }

        // J38
        [Fact]
        public void LogUpload_SendsRecentFilesButNotTheCurrentOne_AndDeletesThem()
        {
            // Logging once makes sure the current error log file exists; it must stay after the
            // upload.
            ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, "aktuelle Datei");
            string current = ZalnolixTemplate_Logger.errorLogger.AbsoluteFilePath;
            // Files dated 2 and 6 days ago are expected in the upload; the 8-day-old file is
            // expected to be deleted without being sent.
            string recent = WriteLog(ZalnolixTemplate_Logger.errorLogger, TimeSpan.FromDays(2), "Fehler von vorgestern");
            string web = WriteLog(ZalnolixTemplate_Logger.webLogger, TimeSpan.FromDays(6), "Weblog");
            string old = WriteLog(ZalnolixTemplate_Logger.errorLogger, TimeSpan.FromDays(8), "Fehler von letzter Woche");

            // The upload sends the old files to the server's uploads folder and removes them from
            // the phone.
            ZalnolixTemplate_Logger.SendAllLogFiles();

            Assert.True(File.Exists(current));
            Assert.False(File.Exists(recent));
            Assert.False(File.Exists(web));
            Assert.False(File.Exists(old));
            string[] uploads = Directory.GetFiles(Path.Combine(phone.Root, "server", "uploads"));
            string sent = Assert.Single(uploads, f => File.ReadAllText(f) == "Fehler von vorgestern");
            Assert.EndsWith(string.Join("_", "", "valreTo", Phone.VersionName, "Android", "0", Path.GetFileName(recent)), sent);
            // The web log's upload name has "_2_" before the file name, where the error log's has
            // "_0_".
            Assert.EndsWith("_2_" + Path.GetFileName(web), Assert.Single(uploads, f => File.ReadAllText(f) == "Weblog"));
            // Neither the week-old text nor the current file's text reached the server.
            Assert.DoesNotContain(uploads, f => File.ReadAllText(f).Contains("Fehler von letzter Woche") || File.ReadAllText(f).Contains("aktuelle Datei"));
        }

        [Fact]
        public void PlainUser_GetsNoSendingPage_AndIsRefusedSending()
        {
            ZalnolixTemplate_Error error = null;
            CaltaVo.Login("benutzer", "benutzer123", ref error);
            try
            {
                // The plain user's menu group offers "Abmelden" but no "Verwaltung" entry for
                // sending.
                Screen.TapMenu("benutzer");
                Assert.True(Screen.Shows("Abmelden"));
                Assert.False(Screen.Shows("Verwaltung"));
                // The number of notifications in the server's state before the attempt.
                int stored = SentNotifications().Count;

                JSON_BaseResponse<JSON_Empty> response = CaltaVo.Cloud.SendNotification(CaltaVo.CurrentUser, new caltaVo.JSON.JSON_NotificationRequest
                {
                    Title = "Hallo",
                    Message = "an alle",
                    Groups = new List<string> { "alleBenutzer" }
                }, out error);

                // The server refuses a direct send: there is no response, the error carries the
                // server's message, and its stored notifications are unchanged.
                Assert.Null(response);
                Assert.Equal("Der Benutzer ist nicht berechtigt", error.Message);
                Assert.Equal(stored, SentNotifications().Count);
            }
            finally
            {
                Screen.LogOutThroughMenu("benutzer");
            }
        }

        [Fact]
        public void AdminSendsNotificationThroughTheForm_GroupHistoryPageListsIt()
        {
            // A unique title lets the history checks find this run's notification among ones kept
            // from earlier runs.
            string title = "Sommerfest " + Guid.NewGuid().ToString("N").Substring(0, 6);
            ZalnolixTemplate_Error error = null;
            CaltaVo.Login("admin", "admin123", ref error);
            Assert.Null(error);
            try
            {
                Screen.TapMenu("admin");
                Screen.Tap("Verwaltung");
                Screen.WaitFor(() => Platform.ShownPage is NotificationSendingPage, "Sendeseite");
                Button send = Screen.Find<Button>("Senden");
                // Offered: the visible groups and "alle Benutzer", each once.
                Assert.All(new[] { "Neuigkeiten", "Veranstaltungen", "Verwaltung", "Alle Benutzer" }, name => Assert.Single(Screen.Shown<TextView>(), x => x.Text == name));
                Screen.Type(0, title);
                Screen.Type(1, "Am Samstag ab 15 Uhr");
                // A title and a message alone do not enable sending; a group must be picked.
                Assert.False(send.Enabled);
                Screen.Tap("Neuigkeiten");
                Assert.True(send.Enabled);
                Screen.Tap("Alle Benutzer");
                // "Gültig bis": the date picker's dialog sets the picked date.
                Screen.Shown<DatePickerRenderer>().Single().Element.Date = DateTime.Today.AddDays(2);
                // The date picker's value is set above through its element, skipping its dialog.
                Assert.True(Phone.Tap(send));
                Screen.WaitFor(() => Screen.Shows("Die Benachrichtigung wurde gesendet."), "Ergebnis");
                Screen.Tap<Button>("OK");
                // Only a successful send clears the form.
                Screen.WaitFor(() => Screen.Find<Button>("Senden") != null, "Formular");
                // The form's first field is empty again after a successful send.
                Assert.Equal("", Screen.Shown<EditText>().First().Text);
                Screen.Back();

                Screen.TapMenu("Einstellungen");
                Screen.Tap("Benachrichtigungen");
                Screen.WaitFor(() => Platform.ShownPage is SettingsPushPage, "Push Seite");
                Screen.Tap("Neuigkeiten");
                // Tapping a group row on the push settings page opens that group's history in a
                // web page.
                Screen.WaitFor(() => Platform.ShownPage is HypridWebViewPage, "Verlauf");
                Android.Webkit.WebView web = Screen.WebView;
                Screen.WaitFor(() => web.PageText != null, "Seite geladen");
                // The group name goes into the URL in lower case, and the request carries the
                // device's authorization header, not the user's.
                Assert.Equal(phone.AuthServerBase + "/REST/NotificationMessages.aspx?GroupName=neuigkeiten", web.LoadedUrls.Last().Url);
                Assert.Equal(CaltaVo.CurrentDevice.GetAuthToken(ref error), web.LoadedUrls.Last().Headers["Authorization"]);
                Assert.Contains(title, web.PageText);
                Assert.Contains("Am Samstag ab 15 Uhr", web.PageText);

                // The general row shows what was sent to all users.
                Screen.Back();
                // The general "Benachrichtigungen" row opens the history of what was sent to all
                // users.
                Screen.Tap("Benachrichtigungen");
                Screen.WaitFor(() => Platform.ShownPage is HypridWebViewPage, "Verlauf aller Benutzer");
                web = Screen.WebView;
                Screen.WaitFor(() => web.PageText != null, "Seite geladen");
                Assert.EndsWith("GroupName=alleBenutzer", web.LoadedUrls.Last().Url);
                // The notification was sent to "Neuigkeiten" and "Alle Benutzer", so it appears in
                // both histories.
                Assert.Contains(title, web.PageText);
            }
            finally
            {
                Screen.Home();
                Screen.LogOutThroughMenu("admin");
            }
        }

        [Fact]
        public void AfterARestart_AnAdminSendsToAStructureGroup_WhichAnAppWithoutTerminationKeepsInItsHistory()
        {
            // A server whose valreTo structure hides the "Gültig bis" row; the form still sends the moment it was cleared.
            string folder = Directory.CreateDirectory(Path.Combine(phone.Root, "server-" + Guid.NewGuid().ToString("N"))).FullName;
            // Copies data.json with the first app's structure set to PushNotificationTermination
            // false, which hides the "Gültig bis" row.
            JObject data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            data.SelectToken("Apps[0].Structure")["PushNotificationTermination"] = false;
            File.WriteAllText(Path.Combine(folder, "data.json"), data.ToString());
            // A second server on its own free port, disposed when the test ends.
            using (WebApplication server = global::Server.ContentServer.Start("http://127.0.0.1:0", Path.Combine(folder, "data.json"), folder))
            {
                // The admin stays logged in: the next start signs in before the structure brings its groups.
                Screen.RunDevice(Path.Combine(folder, "phone"), server.Urls.First(), "menu", "tap Anmelden", "type 1 admin", "type 2 admin123", "tap Anmelden", "wait 3000", "back");
                string output = Screen.RunDevice(Path.Combine(folder, "phone"), server.Urls.First(), "menu", "tap admin", "tap Verwaltung",
                    "type 1 Sommerfest", "type 2 Am Samstag ab 15 Uhr", "tap Neuigkeiten", "tap Senden", "tap OK", "back",
                    "menu", "tap Einstellungen", "tap Benachrichtigungen", "tap Neuigkeiten");
                // The output mentions no picker, so the hidden row was not offered.
                Assert.DoesNotContain("picker", output);
                // Only output after the last "> tap Neuigkeiten" is searched, which is the group's
                // history page; it must list the group, the title and the message.
                Assert.Contains("Mitteilungen Neuigkeiten Sommerfest Am Samstag ab 15 Uhr", output.Substring(output.LastIndexOf("> tap Neuigkeiten", StringComparison.Ordinal)));
            }
        }

        /// <summary>
        /// Reads the server's state.json on each call, so the count reflects the latest state.
        /// </summary>
        JArray SentNotifications() => (JArray)JObject.Parse(File.ReadAllText(Path.Combine(phone.Root, "server", "state.json")))["Notifications"];

        /// <summary>
        /// Preferences key prefix under which the user's name and token are stored.
        /// </summary>
        const string UserKey = "ApiAppAuthZalnolixUser";

        /// <summary>A log file the logger wrote the given time ago.</summary>
        internal static string WriteLog(caltaVo.ErrorManagement.Logger logger, TimeSpan age, string text)
        {
            // The logger's own naming with a past date puts the file next to the current one, as
            // the file the logger would have written that day.
            string file = Path.Combine(Path.GetDirectoryName(logger.AbsoluteFilePath), ZalnolixTemplate_Logger.CreateFileName(DateTime.Now - age));
            // Creates the log folder in case nothing has been logged to it yet.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
            return file;
        }
    }
}
