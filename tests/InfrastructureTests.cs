/*
 * Checks the app's logging, its folder dump to the trace output, network state and the HTTP
 * helpers, embedded image lookup, two value converters and JSON date parsing against the fixture's
 * server and folders. Tests that change CaltaVo.Settings.IsLive, the culture or the phone's online
 * state restore them in finally, because the collection shares them. Log tests tag their lines
 * with a fresh GUID marker and pick only those lines out of files that other tests also write.
 * DebugOutput collects trace lines while it is registered.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using caltaVo.API;
using caltaVo.ErrorManagement;
using caltaVo.Resources;
using seldeDor.Connection.Network;
using seldeDor.Connection.utils;
using seldeDor.ErrorManagment;
using seldeDor.FileSystemManagement;
using seldeDor.JSON;
using seldeDor.Resources.layout.converter;
using seldeDor.utils;
using SkiaSharp;
using StandIn;
using Xamarin.Forms;
using Xunit;

namespace caltaVo.Tests
{
    /// <summary>Logging, the folder dump, network state and the HTTP helper, embedded images and the JSON date (J37, J40, J42, J50).</summary>
    [Collection("Phone")]
    public class InfrastructureTests
    {
        /// <summary>
        /// Shared fixture; it supplies the server address and the root folder that holds the
        /// server's uploads.
        /// </summary>
        readonly PhoneFixture phone;

        public InfrastructureTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        // J37
        [Fact]
        public void Log_ErrorsAndWebEntriesGoToTheirFiles_ActionsOnlyOffTheLiveServer_DebugNever()
        {
            // A marker unique to this run, so only this test's lines are counted.
            string marker = Guid.NewGuid().ToString("N");
            string errors = ZalnolixTemplate_Logger.errorLogger.AbsoluteFilePath;
            // The error log lies in Logs/Errors under the app directory.
            Assert.Equal(Path.Combine(ZalnolixTemplate_FileSystemManager.ApplicationDirectory, "Logs", "Errors"), Path.GetDirectoryName(errors));
            // ParseExact throws, and fails the test, if the file name is not a ddMMyyyyHHmmss time
            // stamp.
            DateTime.ParseExact(Path.GetFileNameWithoutExtension(errors), "ddMMyyyyHHmmss", CultureInfo.InvariantCulture);

            ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, "Fehler " + marker, new InvalidOperationException("kaputt"));
            // Action entries are expected only while IsLive is false; this one is written before
            // the switch and must not appear.
            ZalnolixTemplate_Logger.Log(LogLevel.ActionLog, "Aktion live " + marker);
            // Debug entries must be missing in both settings.
            ZalnolixTemplate_Logger.Log(LogLevel.DebugInfo, "Debug " + marker);
            // Web entries go to the separate webLogger file, checked at the end.
            ZalnolixTemplate_Logger.WebLog(LogLevel.ErrorLog, "Web " + marker);
            bool live = CaltaVo.Settings.IsLive;
            // IsLive is changed on the shared settings and restored in finally.
            CaltaVo.Settings.IsLive = false;
            try
            {
                ZalnolixTemplate_Logger.Log(LogLevel.ActionLog, "Aktion Test " + marker);
                ZalnolixTemplate_Logger.Log(LogLevel.DebugInfo, "Debug Test " + marker);
            }
            finally
            {
                CaltaVo.Settings.IsLive = live;
            }

            string[] lines = File.ReadAllLines(errors).Where(l => l.Contains(marker)).ToArray();
            // Exactly two lines: the error entry and the action entry written with IsLive off.
            Assert.Equal(2, lines.Length);
            // The error line gives the source file, method, a line number, then the message, the
            // exception's message, its type and the stack trace, in that order.
            Assert.Matches(@"^\S.* ErrorLog Klasse: \S*InfrastructureTests\.cs Methode: " + nameof(Log_ErrorsAndWebEntriesGoToTheirFiles_ActionsOnlyOffTheLiveServer_DebugNever)
                + @" Line: \d+ Nachricht: Fehler " + marker + " Exception: kaputt ExceptionType: System.InvalidOperationException StackTrace: ", lines[0]);
            Assert.Contains(" ActionLog Klasse: ", lines[1]);
            Assert.EndsWith("Nachricht: Aktion Test " + marker, lines[1]);
            string web = ZalnolixTemplate_Logger.webLogger.AbsoluteFilePath;
            Assert.Equal(Path.Combine(ZalnolixTemplate_FileSystemManager.ApplicationDirectory, "Logs", "webLogger"), Path.GetDirectoryName(web));
            // The web entry appears once, as the end of its line.
            Assert.EndsWith("Nachricht: Web " + marker, File.ReadAllLines(web).Single(l => l.Contains(marker)));
        }

        // J37: a log written where dates read month first is still named as the upload parses it.
        [Fact]
        public void Log_WrittenUnderAnEnglishCulture_IsUploadedByTheNextRun()
        {
            string marker = "Fehler aus en-US " + Guid.NewGuid();
            CultureInfo culture = CultureInfo.CurrentCulture;
            Logger earlier;
            // The culture is changed only around the logger's creation and first write, then
            // restored.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            try
            {
                // A second Logger for the Errors folder, named while en-US is current.
                earlier = new Logger("Errors");
                earlier.Log(LogLevel.ErrorLog, marker);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            // The en-US log sits in the same folder as the running error log.
            Assert.True(File.Exists(earlier.AbsoluteFilePath));
            Assert.Equal(Path.GetDirectoryName(ZalnolixTemplate_Logger.errorLogger.AbsoluteFilePath), Path.GetDirectoryName(earlier.AbsoluteFilePath));

            // The upload must read the file named under en-US and remove it once sent.
            ZalnolixTemplate_Logger.SendAllLogFiles(true);

            Assert.False(File.Exists(earlier.AbsoluteFilePath));
            // The fixture server keeps each upload under a name ending in _0_ plus the file's
            // name; exactly one such file must hold the marker.
            Assert.Single(Directory.GetFiles(Path.Combine(phone.Root, "server", "uploads"), "*_0_" + Path.GetFileName(earlier.AbsoluteFilePath)), f => File.ReadAllText(f).Contains(marker));
        }

        // J40
        [Fact]
        public void FolderDump_ListsTheAppFilesAndTheLog_AndSkipsEmptyAndRootPaths()
        {
            string marker = "Dump " + Guid.NewGuid();
            ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, marker);
            bool live = CaltaVo.Settings.IsLive;
            // The dump runs with IsLive off, restored in finally.
            CaltaVo.Settings.IsLive = false;
            // Registered from here on, so it captures every trace line of the dump.
            var output = new DebugOutput();
            try
            {
                ZalnolixTemplate_FileSystemPrinter.PrintFolders();
                string[] dump = output.Lines;
                // A line for the LocalApplicationData folder is expected.
                Assert.Contains(dump, l => l.StartsWith("DebugInfo: Environment.SpecialFolder.LocalApplicationData---", StringComparison.Ordinal));
                // Files are listed three spaces in after the DebugInfo prefix, with their absolute
                // path.
                Assert.Contains("DebugInfo:    " + ZalnolixTemplate_Logger.errorLogger.AbsoluteFilePath, dump);
                // The log's content, with its marker, is dumped too.
                Assert.Contains(dump, l => l.StartsWith("DebugInfo: ", StringComparison.Ordinal) && l.Contains(marker));

                int before = output.Lines.Length;
                ZalnolixTemplate_FileSystemPrinter.PrintFolder(null);
                ZalnolixTemplate_FileSystemPrinter.PrintFolder("");
                ZalnolixTemplate_FileSystemPrinter.PrintFolder("/");
                // Null, empty and root paths print nothing, so the line count stays the same.
                Assert.Equal(before, output.Lines.Length);
            }
            finally
            {
                // Disposing removes the listener, so later trace output is not collected.
                output.Dispose();
                CaltaVo.Settings.IsLive = live;
            }
        }

        // J42
        [Fact]
        public void Network_FollowsThePhone_AndOfflineRequestsFailWithoutBeingSent()
        {
            var network = new NetworkManager();
            // Online, the phone reports one connection, Wi-Fi.
            Assert.True(network.InternetAvailable);
            Assert.Equal(new[] { NetworkType.WIFI }, network.ConnectionType);

            // Port 0 lets the system pick a free port; the listener would show any connection
            // attempt to this URL.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/daten";
            // Offline is set after the listener starts and undone in finally.
            Phone.Online = false;
            try
            {
                Assert.False(network.InternetAvailable);
                Assert.Empty(network.ConnectionType);
                // Offline, both helpers return an empty string and fill an error instead of
                // throwing.
                Assert.Equal("", ZalnolixTemplate_WebMethods.GetRequest(url, out ZalnolixTemplate_Error getError));
                Assert.Equal("", ZalnolixTemplate_WebMethods.PostRequest(url, new NameValueCollection { ["a"] = "1" }, out ZalnolixTemplate_Error postError));
                foreach (ZalnolixTemplate_Error error in new[] { getError, postError })
                {
                    Assert.Equal((ErrorCode.NetworkConnectionError, "Erforderliches Netzwerk nicht vorhanden"), (error.ErrorCode, error.Message));
                }
                // No connection reached the listener, so nothing was sent.
                Assert.False(listener.Pending());
            }
            finally
            {
                Phone.Online = true;
                listener.Stop();
            }
        }

        // J42: HTTP failures: 401 is Unauthorized, anything else a web error; the body is returned either way.
        [Theory]
        [InlineData("POST", "/zalnolixAppUser/REST/ResourceAppStructure", ErrorCode.Unauthorized, "Geräte Token ungültig oder abgelaufen")]
        [InlineData("GET", "/zalnolixAppUser/pages/gibtesnicht", ErrorCode.WebExceptionError, "Seite gibtesnicht gibt es nicht")]
        public void Http_ErrorStatusGivesItsCodeAndTheBody(string method, string path, ErrorCode code, string bodyText)
        {
            ZalnolixTemplate_Error error;
            // The row's method picks the helper; the POST overload used here takes no form values.
            string body = method == "GET"
                ? ZalnolixTemplate_WebMethods.GetRequest(phone.ServerUrl + path, out error)
                : ZalnolixTemplate_WebMethods.PostRequest(phone.ServerUrl + path, out error);

            Assert.Contains(bodyText, body);
            Assert.Equal(code, error.ErrorCode);
            // The error message ends with " | " and the body.
            Assert.EndsWith(" | " + body, error.Message);
            // Only the web error's message names the 404 status.
            Assert.Equal(code == ErrorCode.WebExceptionError, error.Message.Contains("404"));
        }

        // J50
        [Fact]
        public void EmbeddedImages_NamesBecomeResourceUris_UrlsAndUnknownNamesStay()
        {
            // A bare name becomes a resource URI made of the .png resource name and the assembly
            // name.
            string uri = EmbeddedResources.GetEmbeddedImage("OK_50x50");
            Match parts = Regex.Match(uri, @"^resource://(caltaVo\.Resources\.Images\.OK_50x50\.png)\?assembly=(.+)$");
            Assert.True(parts.Success, uri);
            // The two parts of the URI are loaded back from the assembly, proving that the
            // resource exists and is 50 x 50.
            using (Stream png = Assembly.Load(new AssemblyName(parts.Groups[2].Value)).GetManifestResourceStream(parts.Groups[1].Value))
            using (SKBitmap image = SKBitmap.Decode(png))
            {
                Assert.Equal((50, 50), (image.Width, image.Height));
            }

            // A file name with .png maps to the same URI, a URL is kept as it is, and an unknown
            // name is returned unchanged.
            Assert.Equal(uri, ApiAppUtil.GetImageSourceString("OK_50x50.png"));
            Assert.Equal(phone.ServerUrl + "/bilder/OK_50x50.png", ApiAppUtil.GetImageSourceString(phone.ServerUrl + "/bilder/OK_50x50.png"));
            Assert.Equal("fehlt.png", ApiAppUtil.GetImageSourceString("fehlt.png"));
        }

        // J50
        [Fact]
        public void Converters_ImageNameToEmbeddedImage_ByteTextWithDefault()
        {
            // A known embedded name converts to a stream image source; decoding proves the stream
            // holds an image.
            var image = (StreamImageSource)new LocalImageSourceConverter().Convert("No_50x50.png", typeof(ImageSource), null, CultureInfo.InvariantCulture);
            using (Stream png = image.Stream(CancellationToken.None).Result)
            {
                Assert.NotNull(SKBitmap.Decode(png));
            }

            var bytes = new ByteToStrConverter { DefaultValue = 7 };
            // Null converts to the text of the default, 7.
            Assert.Equal("7", bytes.Convert(null, typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("200", bytes.Convert((byte)200, typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal((byte)42, bytes.ConvertBack("42", typeof(byte), null, CultureInfo.InvariantCulture));
            // 256 is out of byte range and abc is no number, so both convert back to the default
            // 7.
            Assert.Equal((byte)7, bytes.ConvertBack("256", typeof(byte), null, CultureInfo.InvariantCulture));
            Assert.Equal((byte)7, bytes.ConvertBack("abc", typeof(byte), null, CultureInfo.InvariantCulture));
        }

        // J50
        [Theory]
        [InlineData("1000", "1970-01-01T00:00:01Z")]
        [InlineData("/Date(1000)/", "1970-01-01T00:00:01Z")]
        [InlineData("-1000", "1969-12-31T23:59:59Z")]
        [InlineData("13.12.2026 08:05:09", "2026-12-13T08:05:09")]
        [InlineData("2026-12-13 08:05:09", "2026-12-13T08:05:09")]
        [InlineData(" ", "0001-01-01T00:00:00")]
        public void JsonDate_ReadsMillisecondsAndTheDateFormats(string json, string expected)
        {
            // Rows ending in Z are milliseconds since 1970 in UTC: 1000 is one second after and
            // -1000 one second before. The other rows are date texts, day first or ISO, read as
            // given, and a blank text gives DateTime.MinValue.
            DateTime date = json.FromJsonDate();
            if (expected.EndsWith("Z"))
            {
                // Millisecond dates come back as local time.
                Assert.Equal(DateTimeKind.Local, date.Kind);
                Assert.Equal(DateTime.Parse(expected, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal), date.ToUniversalTime());
                // Trim strips the /Date( ) wrapper, so /Date(1000)/ is expected to come back as
                // 1000; -1000 keeps its sign because the minus is not trimmed.
                Assert.Equal(json.Trim('/', 'D', 'a', 't', 'e', '(', ')'), date.ToJsonDate());
            }
            else
            {
                Assert.Equal(DateTime.Parse(expected, CultureInfo.InvariantCulture), date);
            }
        }

        // J42, J50: the byte GET reads a reply sent without a length, also the body of an error; "/Date(ms+hhmm)/" and "-hhmm" take their offset.
        [Fact]
        public void ByteGetReadsChunkedReplies_AndJsonDateTakesItsOffset()
        {
            // One page exists and one does not, so both a normal body and an error body are read.
            foreach (string url in new[] { Screen.WebPage(phone, "kontakt"), Screen.WebPage(phone, "gibtesnicht") })
            {
                byte[] body = ZalnolixTemplate_WebMethods.GetRequestByte(url, out ZalnolixTemplate_Error error);
                // Read as UTF-8, the bytes must equal the text GET's result, and both calls must
                // report the same error code, null when there is none.
                Assert.Equal(ZalnolixTemplate_WebMethods.GetRequest(url, out ZalnolixTemplate_Error textError), Encoding.UTF8.GetString(body));
                Assert.Equal(textError?.ErrorCode, error?.ErrorCode);
            }

            DateTime date = "/Date(1000)/".FromJsonDate();
            // +0130 adds 90 minutes to the plain /Date(1000)/ result, and -0130 takes them off.
            Assert.Equal(date.AddMinutes(90), "/Date(1000+0130)/".FromJsonDate());
            Assert.Equal(date.AddMinutes(-90), "/Date(1000-0130)/".FromJsonDate());
        }

        /// <summary>What the app writes to the debug output while it is open.</summary>
        sealed class DebugOutput : TraceListener
        {
            /// <summary>
            /// Guarded by its own lock, because trace output may be written from other threads.
            /// </summary>
            readonly List<string> lines = new List<string>();

            public DebugOutput()
            {
                // Registers itself on creation; Dispose removes it again.
                Trace.Listeners.Add(this);
            }

            public string[] Lines
            {
                get
                {
                    lock (lines)
                    {
                        // Returns a copy, so a caller can count lines while writes go on.
                        return lines.ToArray();
                    }
                }
            }

            /// <summary>
            /// Each Write is kept as a whole line.
            /// </summary>
            public override void Write(string message) => WriteLine(message);

            public override void WriteLine(string message)
            {
                lock (lines)
                {
                    lines.Add(message);
                }
            }

            protected override void Dispose(bool disposing)
            {
                Trace.Listeners.Remove(this);
                base.Dispose(disposing);
            }
        }
    }
}
