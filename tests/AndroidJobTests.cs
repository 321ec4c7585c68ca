using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.Nfc;
using caltaVo.Connection.LocalSQLDatabase;
using caltaVo.DependencyServices;
using caltaVo.Resources;
using caltaVo.Resources.layout.util;
using caltaVo.Resources.layout.views.custom;
using caltaVo.Tests.Database;
using Newtonsoft.Json.Linq;
using Plugin.FirebasePushNotification;
using seldeDor.Connection.LocalSQLDatabase;
using seldeDor.DependencyServices;
using seldeDor.Droid;
using seldeDor.ErrorManagment;
using seldeDor.FileSystemManagement;
using seldeDor.Resources.layout.pages;
using seldeDor.Resources.layout.util.SkiaSharp;
using seldeDor.Resources.layout.views;
using seldeDor.utils;
using SkiaSharp;
using SQLite;
using StandIn;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using AWebView = Android.Webkit.WebView;
using CookieManager = Android.Webkit.CookieManager;

namespace caltaVo.Tests
{
    /// <summary>One test a job of the Android side (JOBS.md section 1), then the rules those jobs rest on.</summary>
    [Collection("Phone")]
    public class AndroidJobTests
    {
        /// <summary>
        /// The shared fixture; its Activity is the one tests compare against and put back after
        /// they swap the current activity.
        /// </summary>
        readonly PhoneFixture phone;

        public AndroidJobTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        /// <summary>
        /// Builds the URL of a test page by name, such as "start" or "kontakt"; tests compare
        /// loaded URLs with the same call, so the actual address never matters here.
        /// </summary>
        string WebPage(string name) => Screen.WebPage(phone, name);

        // J2
        [Fact]
        public void TheBootstrapLogsAndroidCrashesColoursTheStatusBarAndHandsOnNewIntents()
        {
            // A Java-side exception must reach the app's error logger: RaiseJavaException reports
            // it handled, and its message then appears in the log file.
            Assert.True(Phone.RaiseJavaException(new InvalidOperationException("Absturz im Java-Teil")));
            Assert.Contains("Absturz im Java-Teil", File.ReadAllText(ZalnolixTemplate_Logger.errorLogger.AbsoluteFilePath));

            // The status bar shows AndroidStatusBarColor converted to an Android colour.
            ColorTemplate colors = CaltaVo.Settings.Colors;
            Assert.Equal(CaltaVo_Android.ToAndroidColor(colors.AndroidStatusBarColor), phone.Activity.Window.StatusBarColor);
            // A copy of the current colours is kept so finally can restore them, since the other
            // tests read the same shared Settings.Colors.
            var saved = new ColorTemplate();
            saved.ChangeColor(colors);
            try
            {
                colors.ChangeColorAutoCalculate(Color.FromHex("#A03020"));
                // The expected value is each channel of the chosen colour times 0.8, rounded down:
                // A0 (160) gives 80 (128), 30 (48) gives 26 (38) and 20 (32) gives 19 (25).
                Assert.Equal(CaltaVo_Android.ToAndroidColor(Color.FromHex("#802619")), phone.Activity.Window.StatusBarColor);

                // An activity created anew (e.g. after a rotation) takes the colours over from the one before.
                var recreated = new Android.App.Activity();
                // After Initilize with the new activity, colour changes reach only that one:
                // #2060A0 gives #194C80 on it, while the old window keeps #802619.
                CaltaVo_Android.Initilize(recreated, null, null);
                colors.ChangeColorAutoCalculate(Color.FromHex("#2060A0"));
                Assert.Equal(CaltaVo_Android.ToAndroidColor(Color.FromHex("#194C80")), recreated.Window.StatusBarColor);
                Assert.Equal(CaltaVo_Android.ToAndroidColor(Color.FromHex("#802619")), phone.Activity.Window.StatusBarColor);
            }
            finally
            {
                // The fixture's activity is initialised again before the colours are restored, so
                // the restore reaches its status bar rather than the discarded activity's.
                CaltaVo_Android.Initilize(phone.Activity, null, null);
                colors.ChangeColor(saved);
            }

            Intent handedOver = null;
            object pushData = null;
            // Both handlers are attached to static events, so finally removes them to keep them
            // from firing in later tests.
            EventHandler<Intent> onIntent = (sender, intent) => handedOver = intent;
            FirebasePushNotificationResponseEventHandler onOpened = (sender, args) => args.Data.TryGetValue("google.message_id", out pushData);
            CaltaVo_Android.NewIntent += onIntent;
            CrossFirebasePushNotification.Current.OnNotificationOpened += onOpened;
            try
            {
                var sent = new Intent("valreTo.TEST").PutExtra("google.message_id", "m-17");
                // The app's NewIntent event must receive the very same Intent object, and the push
                // plugin must read its google.message_id extra as an opened notification.
                Phone.SendIntent(sent);
                Assert.Same(sent, handedOver);
                Assert.Equal("m-17", pushData);
            }
            finally
            {
                CaltaVo_Android.NewIntent -= onIntent;
                CrossFirebasePushNotification.Current.OnNotificationOpened -= onOpened;
            }
        }

        // J8
        [Fact]
        public void TheWebCacheSwitchMakesNewWebViewsClearTheirCache()
        {
            // Reaches the settings as a user does: the toolbar's navigation button opens the side
            // menu, and the entry whose group title is AppResources.Settings is tapped.
            Phone.Tap(Platform.ShownToolbar.NavigationButton);
            var settingsEntry = Screen.Find<CustomButtonFrame>(Platform.ShownMenu, f => ((ZalnolixSideMenuGroup)f.BindingContext).Title == AppResources.Settings);
            Phone.Tap(Platform.GetNativeView(settingsEntry));
            Page settings = CaltaVo.SettingsPage;
            Assert.True(Screen.WaitFor(() => Platform.ShownPage == settings));
            Label title = Screen.Find<Label>(settings, l => l.Text == AppResources.WebCache);
            // The switch is found through the BindingContext it shares with the web-cache label,
            // not by its position.
            CustomSwitch cacheSwitch = Screen.Find<CustomSwitch>(settings, s => s.BindingContext == title.BindingContext);
            // The setting must start off; the tap turns it on, and finally taps once more to turn
            // it off again.
            Assert.False(CaltaVo.Settings.ClearCache);
            Phone.Tap(Platform.GetNativeView(cacheSwitch));
            try
            {
                Assert.True(CaltaVo.Settings.ClearCache);
                var page = Screen.Show(new HypridWebViewPage { Uri = WebPage("start") });
                // With ClearCache on, a web view created after the switch clears its cache at
                // least once.
                Assert.True(Screen.WebViewOf(page).CacheClears > 0);
                Screen.Close(page);
            }
            finally
            {
                Phone.Tap(Platform.GetNativeView(cacheSwitch));
                Assert.False(CaltaVo.Settings.ClearCache);
                // Back leaves the settings page the test navigated to.
                Phone.Back();
            }
        }

        // J28
        [Fact]
        public void AWebPageShowsItsUrlAndHandsItsLinksToTheSystemOrANewPage()
        {
            // IsUsingDeviceAuth is set so the later check can show that the Authorization header
            // stays with this page's own load.
            var page = Screen.Show(new HypridWebViewPage { Uri = WebPage("start"), IsUsingDeviceAuth = true });
            try
            {
                AWebView web = Screen.WebViewOf(page);
                // Single: the page loads exactly one URL, and the page title is taken from the
                // loaded document.
                Assert.Equal(WebPage("start"), web.LoadedUrls.Single().Url);
                Assert.Equal("Start", page.Title);

                // FollowLink returning false means the web view does not load the link itself; a
                // mailto link goes straight to the system's opener.
                Assert.False(web.FollowLink("mailto:info@valreto.example"));
                Assert.Equal("mailto:info@valreto.example", Phone.Opened.Last());
                Assert.False(web.FollowLink("https://market://details?id=de.valreto"));
                Assert.True(Screen.WaitFor(() => Phone.Opened.Last() == "market://details?id=de.valreto"));

                // The link opens a page of its own; the device token went with the first request only.
                web.FollowLink(WebPage("kontakt"));
                // The kontakt link is not loaded in the same web view: a new HypridWebViewPage is
                // pushed and becomes the shown page.
                Assert.True(Screen.WaitFor(() => Platform.ShownPage is HypridWebViewPage shown && shown != page));
                var next = (HypridWebViewPage)Platform.ShownPage;
                Android.Webkit.LoadedUrl load = Screen.WebViewOf(next).LoadedUrls.Single();
                Assert.Equal(WebPage("kontakt"), load.Url);
                Assert.False(load.Headers.ContainsKey("Authorization"));
                Assert.Equal("Kontakt", next.Title);
                Screen.Close(next);
            }
            finally
            {
                Screen.Close(page);
            }
        }

        /// <summary>
        /// With IsLocalFile, Uri "index.html" is read from the app's assets under Content, and a
        /// non-null PageText shows the file was found.
        /// </summary>
        [Fact]
        public void ALocalFileLoadsFromTheAppsContentAssets()
        {
            var page = Screen.Show(new HypridWebViewPage { IsLocalFile = true, Uri = "index.html" });
            try
            {
                AWebView web = Screen.WebViewOf(page);
                Assert.Equal("file:///android_asset/Content/index.html", web.LoadedUrls.Single().Url);
                Assert.NotNull(web.PageText);
            }
            finally
            {
                Screen.Close(page);
            }
        }

        [Fact]
        public void TheUsersCookiesAreSetAtPageStartAndLogoutClearsThem()
        {
            ZalnolixTemplate_Error error = null;
            // Login must succeed, with error left null, before the page is shown, because the
            // session cookie is set when the page starts.
            CaltaVo.Login("benutzer", "benutzer123", ref error);
            Assert.Null(error);
            var page = Screen.Show(new HypridWebViewPage { Uri = WebPage("neuigkeiten") });
            try
            {
                Assert.Equal("zalnolixSession=benutzer", CookieManager.Instance.GetCookie(WebPage("neuigkeiten")));

                // A link the page opens gets its cookies along, a value with "=" (base64) too.
                CookieManager.Instance.SetCookie(WebPage("neuigkeiten"), "token=YWJjZA==");
                var renderer = Platform.GetRenderer(Screen.Find<seldeDor.Resources.layout.views.custom.HybridWebView>(page));
                // GetCookies is private, so it is called by reflection; each cookie of the page
                // URL is split at its first "=" only, so the value keeps its trailing "==".
                var cookies = (List<System.Net.Cookie>)renderer.GetType().GetMethod("GetCookies", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(renderer, null);
                Assert.Equal(new[] { "zalnolixSession=benutzer", "token=YWJjZA==" }, cookies.Select(c => c.Name + "=" + c.Value));
                // The last login item of the side menu logs out: CurrentUser becomes null and the
                // page URL has no cookies left.
                CaltaVo.RootPage.ClickSideMenu(CaltaVo.RootPage.SideMenu.LoginItem.Last());
                Assert.Null(CaltaVo.CurrentUser);
                Assert.Null(CookieManager.Instance.GetCookie(WebPage("neuigkeiten")));
            }
            finally
            {
                // If an assertion failed before the logout, the user is logged out here so later
                // tests start logged out.
                if (CaltaVo.CurrentUser != null)
                {
                    CaltaVo.RootPage.ClickSideMenu(CaltaVo.RootPage.SideMenu.LoginItem.Last());
                }
                Screen.Close(page);
            }
        }

        [Fact]
        public void APageThatFoundNoConnectionLoadsAgainWhenTheConnectionIsBack()
        {
            // Network is off before the page is shown, so its first load finds no connection and
            // PageText stays null.
            Phone.Online = false;
            HypridWebViewPage page = null;
            try
            {
                page = Screen.Show(new HypridWebViewPage { Uri = WebPage("veranstaltungen") });
                AWebView web = Screen.WebViewOf(page);
                Assert.Null(web.PageText);
                // Setting Online back to true must reload the page; the text is checked right
                // after, with no wait.
                Phone.Online = true;
                Assert.Contains("Hier stehen die nächsten Termine.", web.PageText);
            }
            finally
            {
                // Online is set again in finally so a failed assertion cannot leave later tests
                // without network.
                Phone.Online = true;
                if (page != null)
                {
                    Screen.Close(page);
                }
            }
        }

        // J32
        [Theory]
        [InlineData(LineMode.Line, false)]
        [InlineData(LineMode.Arrow, true)]
        public void AnArrowStrokeGetsAHeadAndALineStrokeNone(LineMode mode, bool head)
        {
            // Runs once for each InlineData row: in Line mode the spot at (484, 220) must stay
            // white, in Arrow mode it must turn blue.
            var view = new FingerPaintView();
            view.Settings.LineMode = mode;
            var page = Screen.Show(new ContentPage { Content = view });
            try
            {
                // A stroke to the right ends at (700, 300); the arrow head's back edge runs from
                // (483, 175) to (483, 425).
                Screen.Stroke(Platform.GetNativeView((VisualElement)view.Content), (100, 300), (400, 300), (700, 300), (700, 300));
                using (SKBitmap picture = SKBitmap.FromImage(Screen.Find<SkiaSharp.Views.Forms.SKCanvasView>(view).Snapshot))
                {
                    Assert.Equal(SKColors.Blue, picture.GetPixel(600, 300));
                    // (600, 300) lies on the shaft in both modes; (484, 220) is one pixel past the
                    // head's back edge at x 483 and 80 px above the line, so only an arrow head
                    // covers it.
                    Assert.Equal(head ? SKColors.Blue : SKColors.White, picture.GetPixel(484, 220));
                }
            }
            finally
            {
                Screen.Close(page);
            }
        }

        [Fact]
        public void FirstPaintIsRaisedOncePerDrawingSession()
        {
            var view = new FingerPaintView();
            int firstPaints = 0;
            view.FirstPaint += (sender, e) => firstPaints++;
            var page = Screen.Show(new ContentPage { Content = view });
            try
            {
                Android.Views.View canvas = Platform.GetNativeView((VisualElement)view.Content);
                Screen.Stroke(canvas, (100, 100), (200, 100), (200, 100));
                Screen.Stroke(canvas, (100, 200), (200, 200), (200, 200));
                // Two strokes without a Clear belong to one drawing session, so FirstPaint fires
                // only for the first.
                Assert.Equal(1, firstPaints);
                // Clear starts a new session, so the next stroke raises FirstPaint again and the
                // count becomes 2.
                view.Clear();
                Screen.Stroke(canvas, (100, 300), (200, 300), (200, 300));
                Assert.Equal(2, firstPaints);
            }
            finally
            {
                Screen.Close(page);
            }
        }

        // J39
        [Fact]
        public void FilesAreSavedInTheAppFolderDeletedAndPdfsHandedToAViewer()
        {
            byte[] data = Encoding.UTF8.GetBytes("Prüfbericht 12");
            // SaveArrayAsync is waited on through Result and returns true once the bytes are
            // written under ApplicationDirectory, which must lie inside the app's data folder.
            Assert.True(ZalnolixTemplate_FileSystemManager.SaveArrayAsync(data, "Berichte", "bericht.txt").Result);
            string file = Path.Combine(ZalnolixTemplate_FileSystemManager.ApplicationDirectory, "Berichte", "bericht.txt");
            Assert.StartsWith(Phone.AppDataFolder(), file);
            Assert.Equal(data, File.ReadAllBytes(file));
            // DelteFile takes the same folder and name as the save and removes the file.
            ZalnolixTemplate_FileSystemManager.DelteFile("Berichte", "bericht.txt");
            Assert.False(File.Exists(file));

            byte[] pdf = Encoding.ASCII.GetBytes("%PDF-1.4 Rechnung");
            // Opened may already hold entries from earlier tests, so the count is kept beforehand
            // and the test waits for it to grow.
            int opened = Phone.Opened.Count;
            // A new Guid in the name gives each run its own file.
            ZalnolixTemplate_FileSystemManager.OpenPDF(pdf, "Rechnung-" + Guid.NewGuid().ToString("N"));
            Assert.True(Screen.WaitFor(() => Phone.Opened.Count > opened));
            string shown = Phone.Opened.Last();
            Assert.StartsWith("file://" + Phone.ExternalFolder(Android.OS.Environment.DirectoryDownloads), shown);
            Assert.Equal(pdf, File.ReadAllBytes(shown.Substring("file://".Length)));
        }

        // J41 (TestDB's 10 001 single-row seed takes longer than the whole test run.)
        sealed class MachineDB : AbstractDatabase
        {
            /// <summary>
            /// The TestTable rows LoadDatabase read last; the test reads this list after each save
            /// to see what the database holds.
            /// </summary>
            public List<TestTable> Rows { get; } = new List<TestTable>();
            /// <summary>
            /// The connection handed to LoadDatabase, kept so the test can run its own queries on
            /// the same database.
            /// </summary>
            public SQLiteConnection Connection { get; private set; }

            /// <summary>
            /// "MaschinenDB" names the database; the test expects exactly one MaschinenDB.db3 below
            /// the app data folder.
            /// </summary>
            public MachineDB() : base("MaschinenDB")
            {
            }

            internal override void CreateDatabseTables(SQLiteConnection database)
            {
                // Both tables are created, so the Machine row saved in the test has a table.
                database.CreateTable<TestTable>();
                database.CreateTable<Machine>();
            }

            internal override void LoadDatabase(SQLiteConnection database)
            {
                Connection = database;
                // Clear comes before AddRange so a reload replaces the list instead of appending
                // to it.
                Rows.Clear();
                Rows.AddRange(database.Table<TestTable>());
            }
        }

        [Fact]
        public void ADatabaseSubclassSavesByUpdateOrInsertAndReportsItsSize()
        {
            var db = new MachineDB();
            Assert.Single(Directory.GetFiles(Phone.AppDataFolder(), "MaschinenDB.db3", SearchOption.AllDirectories));
            // SaveItem on a new row inserts and returns 0; on a row already stored it updates and
            // returns 1.
            Assert.Equal(0, db.SaveItem(new TestTable { TNR = 7 }));
            // UsedDatabase is assigned again before each read of Rows, and the test expects this
            // to run LoadDatabase so Rows shows the saved row.
            db.UsedDatabase = "MaschinenDB";
            TestTable row = db.Rows.Single(t => t.TNR == 7);
            row.TNR = 8;
            Assert.Equal(1, db.SaveItem(row));
            db.UsedDatabase = "MaschinenDB";
            // Looking the row up by Id shows that the update changed TNR to 8 in place rather than
            // adding a second row.
            Assert.Equal(8, db.Rows.Single(t => t.Id == row.Id).TNR);
            Assert.True(db.DbMbSize > 0);

            // The framework's selects: a text value, named values, none at all.
            db.SaveItem(new Machine { Name = "Presse 2" });
            // Select with a column and a value gives a statement with one parameter, filled here
            // with "Presse 2"; the collection form does the same for a named value; an empty
            // collection selects every row, here the single Machine.
            Assert.Single(db.Connection.Query<Machine>(ZalnolixTemplat_DBStatements.Select("Machine", "Name", "Presse 2"), "Presse 2"));
            Assert.Single(db.Connection.Query<Machine>(ZalnolixTemplat_DBStatements.Select("Machine", new NameValueCollection { { "Name", "Presse 2" } }), "Presse 2"));
            Assert.Single(db.Connection.Query<Machine>(ZalnolixTemplat_DBStatements.Select("Machine", new NameValueCollection())));
        }

        public sealed class Machine
        {
            /// <summary>
            /// Name is the primary key, so Machine rows are stored and found by name.
            /// </summary>
            [PrimaryKey]
            public string Name { get; set; }
        }

        // J44
        [Fact]
        public void AnNfcTagHeldToThePhoneReachesThePagesCallback()
        {
            var page = Screen.Show(new HypridWebViewPage { Uri = WebPage("start") });
            INFC nfc = DependencyService.Get<INFC>();
            try
            {
                AWebView web = Screen.WebViewOf(page);
                // setNFCCallback answers at once with resultCode 0 and a callbackResolveKey, and
                // from then on the foreground dispatch runs on the fixture's activity.
                JObject registered = Screen.CallJs(web, "setNFCCallback");
                Assert.Equal(0, (int)registered["resultCode"]);
                Assert.Same(phone.Activity, Phone.NfcDispatch.Activity);

                // The tag id bytes 04 A1 2F must come out as "04A12F": two upper-case hex digits
                // per byte, with no separators.
                Assert.True(Phone.HoldNfcTag(new byte[] { 0x04, 0xA1, 0x2F }, new NdefMessage(NdefRecord.CreateMime("text/plain", Encoding.ASCII.GetBytes("Lager 7")))));
                string callback = (string)registered["callbackResolveKey"];
                // The page receives the tag through a javascript: URL that calls the registered
                // callback with a quoted argument; Script finds that call and Answer reads its
                // JSON.
                JObject scanned = Screen.Answer(Screen.Script(web, "javascript: " + callback + "('"));
                Assert.Equal("04A12F", (string)scanned["NFC"]["tagID"]);
                Assert.Equal(0, (int)Screen.CallJs(web, "removeNFCCallback")["resultCode"]);
            }
            finally
            {
                // StopListening runs in finally so the dispatch ends even if an assertion failed,
                // since the NFC service is shared.
                nfc.StopListening();
                Screen.Close(page);
            }
        }

        [Fact]
        public void ScanAsyncReturnsTheTagItRead()
        {
            INFC nfc = DependencyService.Get<INFC>();
            // ScanAsync switches the dispatch on; the tag is held only once NfcDispatch is set.
            Task<NFCResult> scan = nfc.ScanAsync();
            Assert.True(Screen.WaitFor(() => Phone.NfcDispatch != null));
            Phone.HoldNfcTag(new byte[] { 0x1B, 0x00, 0xFE }, new NdefMessage(NdefRecord.CreateMime("text/plain", Encoding.ASCII.GetBytes("Tor 3"))));
            Assert.True(scan.Wait(5000));
            Assert.Null(scan.Result.Error);
            // A 0x00 byte stays as "00", so 1B 00 FE gives "1B00FE"; the text record's payload
            // comes back as IntentmsgName.
            Assert.Equal("1B00FE", scan.Result.Tagid_string);
            Assert.Equal("Tor 3", scan.Result.IntentmsgName);
            // After one read, the scan switches the dispatch off again.
            Assert.Null(Phone.NfcDispatch);
        }

        // J45
        [Fact]
        public void TheQrScanAnswersTheCodeTheCameraSeesOrThatTheUserWentBack()
        {
            var page = Screen.Show(new HypridWebViewPage { Uri = WebPage("start") });
            // The camera starts empty so the scanner sees no code before its screen is up.
            Phone.Camera = null;
            try
            {
                AWebView web = Screen.WebViewOf(page);
                // ZXing.Net renders "Maschine-4711" as a 240 x 240 QR picture, which is put before
                // the camera once the scanner screen is on top.
                var writer = new ZXing.BarcodeWriterPixelData { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = 240, Height = 240 } };
                ZXing.Rendering.PixelData code = writer.Write("Maschine-4711");
                JObject read = Screen.CallJs(web, "scanQRCode", whileWaiting: () =>
                {
                    Assert.True(Screen.WaitFor(() => Phone.TopScreen != null));
                    Phone.Camera = new CameraPicture(code.Width, code.Height, code.Pixels);
                });
                // A read code is answered with resultCode 0 and its text under QR.code.
                Assert.Equal(0, (int)read["resultCode"]);
                Assert.Equal("Maschine-4711", (string)read["QR"]["code"]);

                Phone.Camera = null;
                JObject cancelled = Screen.CallJs(web, "scanQRCode", whileWaiting: () =>
                {
                    Assert.True(Screen.WaitFor(() => Phone.TopScreen != null));
                    // Back cancels the scanner, so Scan returns null; the page still gets
                    // resultCode 0 with the fixed cancel message, and the scanner screen is
                    // removed.
                    Phone.Back();
                });
                Assert.Equal(0, (int)cancelled["resultCode"]);
                Assert.Equal("Scannen Abgebrochen", (string)cancelled["message"]);
                Assert.Null(Phone.TopScreen);
            }
            finally
            {
                // The camera is emptied again so no later scan reads this picture.
                Phone.Camera = null;
                Screen.Close(page);
            }
        }

        // J46
        [Fact]
        public void AnAssetPlaysThroughTheMediaPlayerAndItsEndIsReported()
        {
            string asset = Path.Combine(Phone.AssetsFolder, "Sounds", "signal.wav");
            Directory.CreateDirectory(Path.GetDirectoryName(asset));
            // Writes a short WAV header into the assets folder so that Sounds/signal.wav exists.
            File.WriteAllBytes(asset, Encoding.ASCII.GetBytes("RIFF\0\0\0\0WAVE"));
            try
            {
                IAudioManager audio = DependencyService.Get<IAudioManager>();
                int finished = 0;
                EventHandler onFinished = (sender, e) => finished++;
                audio.FinishedPlaying += onFinished;
                // Play takes a path relative to the assets folder, and the player is given the
                // full asset path.
                audio.Play("Sounds/signal.wav");
                Assert.Equal(asset, Phone.MediaPlayed.Last());
                Phone.FinishMedia();
                // The handler is removed before the count is checked, so it cannot fire in a later
                // test even if the assertion fails; FinishMedia must raise FinishedPlaying exactly
                // once.
                audio.FinishedPlaying -= onFinished;
                Assert.Equal(1, finished);
            }
            finally
            {
                // Deletes the Sounds folder written above, together with the file.
                Directory.Delete(Path.GetDirectoryName(asset), true);
            }
        }

        // J47
        [Fact]
        public void PagesGetTheAndroidIdAndAStableOwnId()
        {
            var page = Screen.Show(new HypridWebViewPage { Uri = WebPage("start") });
            try
            {
                AWebView web = Screen.WebViewOf(page);
                JObject first = Screen.CallJs(web, "getAppObj");
                JObject second = Screen.CallJs(web, "getAppObj");
                // PseudoUniqueIdentifierDevice is the Android id, and PseudoUniqueIdentifierOwn
                // must parse as a Guid and be the same on a second call.
                Assert.Equal(Phone.AndroidId, (string)first["PseudoUniqueIdentifierDevice"]);
                Assert.True(Guid.TryParse((string)first["PseudoUniqueIdentifierOwn"], out _));
                Assert.Equal((string)first["PseudoUniqueIdentifierOwn"], (string)second["PseudoUniqueIdentifierOwn"]);
            }
            finally
            {
                Screen.Close(page);
            }
        }

        // J48
        [Fact]
        public void AToastShowsTheText()
        {
            IDisplayMessage message = DependencyService.Get<IDisplayMessage>();
            message.LongMessage("Daten gespeichert");
            message.ShortMessage("Gesendet");
            // Long and short messages both become toasts in call order; only the last two are
            // compared, since earlier tests may have shown toasts too.
            Assert.Equal(new[] { "Daten gespeichert", "Gesendet" }, Phone.Toasts.Skip(Phone.Toasts.Count - 2));
        }

        // J49
        [Fact]
        public void CloseAppFinishesTheCurrentActivityAndThoseBelowIt()
        {
            // The app's own activity must stay open for the other tests: a second one is current here.
            var property = typeof(CaltaVo_Android).GetProperty(nameof(CaltaVo_Android.CurrentActivity));
            // CurrentActivity is set through reflection to a fresh activity, which can be finished
            // without closing the fixture's activity.
            var second = new Android.App.Activity();
            property.SetValue(null, second);
            try
            {
                DependencyService.Get<ICloseApplication>().CloseApplication();
                // CloseApplication finishes the current activity together with those below it
                // (FinishedAffinity) and leaves the fixture's activity open.
                Assert.True(second.FinishedAffinity);
                Assert.False(phone.Activity.IsFinishing);
            }
            finally
            {
                // The fixture's activity becomes current again for the tests that follow.
                property.SetValue(null, phone.Activity);
            }
        }
    }
}
