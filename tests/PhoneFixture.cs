using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Android.Content;
using Android.Views;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using seldeDor.Resources.layout.pages;
using seldeDor.Resources.layout.views.custom;
using StandIn;
using valreTo.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using AView = Android.Views.View;
using AWebView = Android.Webkit.WebView;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace caltaVo.Tests
{
    /// <summary>
    /// One phone for the test run: a fresh data folder, the content server started on a free
    /// loopback port, valreTo.Droid installed and started through its MainActivity as the
    /// launcher does, with the server handed over in the launching intent.
    /// </summary>
    public sealed class PhoneFixture : IDisposable
    {
        public PhoneFixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "caltaVo-tests-" + Guid.NewGuid().ToString("N"));
            Phone.DataRoot = Path.Combine(Root, "phone");
            string serverFolder = Directory.CreateDirectory(Path.Combine(Root, "server")).FullName;
            string data = Path.Combine(serverFolder, "data.json");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "data.json"), data);
            Server = global::Server.ContentServer.Start("http://127.0.0.1:0", data, serverFolder);
            ServerUrl = Server.Urls.First();
            Phone.Install(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"), Path.Combine(AppContext.BaseDirectory, "Assets"));
            Activity = (MainActivity)Phone.Launch(typeof(MainActivity), new Intent(Intent.ActionMain).PutExtra(App.ServerExtra, ServerUrl));
        }

        public string Root { get; }

        public WebApplication Server { get; }

        public string ServerUrl { get; }

        public string AuthServerBase => ServerUrl + "/zalnolixAppUser";

        public MainActivity Activity { get; }

        public void Dispose()
        {
            ((IDisposable)Server).Dispose();
        }
    }

    [CollectionDefinition("Phone")]
    public class PhoneCollection : ICollectionFixture<PhoneFixture>
    {
    }

    /// <summary>What the tests do on the phone's screen, as a user's finger does, and how they read it.</summary>
    static class Screen
    {
        public static bool WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                {
                    return false;
                }
                Thread.Sleep(20);
            }
            return true;
        }

        public static void WaitFor(Func<bool> condition, string what, int milliseconds = 10000) => Assert.True(WaitFor(condition, milliseconds), "Gewartet auf: " + what);

        /// <summary>The element and those below it (its logical children, theirs, ...) of a type.</summary>
        public static IEnumerable<T> Descendants<T>(Element element)
        {
            if (element is T match)
            {
                yield return match;
            }
            IEnumerable<Element> children = element is Xamarin.Forms.ListView list ? list.TemplatedItems.Cast<Element>() : ((IElementController)element).LogicalChildren;
            foreach (Element child in children.ToArray())
            {
                foreach (T e in Descendants<T>(child))
                {
                    yield return e;
                }
            }
        }

        public static T Find<T>(Element root, Func<T, bool> match = null) where T : Element
            => Descendants<T>(root).First(e => match == null || match(e));

        /// <summary>The page is pushed on the app's navigation (over the start page) and shown.</summary>
        public static T Show<T>(T page) where T : Page
        {
            CaltaVo.RootPage.Detail.Navigation.PushAsync(page).Wait();
            Assert.Same(page, Platform.ShownPage);
            return page;
        }

        public static void Close(Page page)
        {
            page.Navigation.PopAsync().Wait();
            Assert.NotSame(page, Platform.ShownPage);
        }

        /// <summary>A finger goes down at the first point, moves through the others and lifts at the last (pixels of the view).</summary>
        public static void Stroke(AView view, params (float X, float Y)[] points)
        {
            long t = Environment.TickCount;
            for (int i = 0; i < points.Length; i++)
            {
                var action = i == 0 ? MotionEventActions.Down : i == points.Length - 1 ? MotionEventActions.Up : MotionEventActions.Move;
                view.DispatchTouchEvent(MotionEvent.Obtain(t, t + 20 * i, action, points[i].X, points[i].Y, MetaKeyStates.None));
            }
        }

        public static AWebView WebViewOf(Page page) => (AWebView)Platform.GetNativeView(Find<HybridWebView>(page));

        public static string WebPage(PhoneFixture phone, string name) => phone.ServerUrl + "/zalnolixAppUser/pages/" + name;

        static int calls;

        /// <summary>The page calls the app's JS function; returns the answer the app hands to the callback.</summary>
        public static JObject CallJs(AWebView web, string function, Action whileWaiting = null)
        {
            string callback = "antwort" + Interlocked.Increment(ref calls);
            string request = "{\"callback\":\"" + callback + "\",\"callbackResolveKey\":\"" + callback + "\"}";
            return SendJs(web, function, request, callback, whileWaiting, 15000);
        }

        /// <summary>The page hands the request to the app's JS function; returns the first answer to the callback after it.</summary>
        public static JObject SendJs(AWebView web, string function, string request, string callback, Action whileWaiting = null, int milliseconds = 10000)
        {
            int before = Scripts(web).Length;
            web.CallJavascriptInterface("jsBridge", "invokeAction", function, request);
            whileWaiting?.Invoke();
            return NextAnswer(web, callback, before, milliseconds);
        }

        /// <summary>The first answer to the callback among the scripts evaluated after the first ones.</summary>
        public static JObject NextAnswer(AWebView web, string callback, int before, int milliseconds = 10000)
        {
            string script = null;
            WaitFor(() => (script = Scripts(web).Skip(before).FirstOrDefault(s => s.StartsWith("javascript: " + callback + "('", StringComparison.Ordinal))) != null, "Antwort an " + callback, milliseconds);
            return Answer(script);
        }

        public static string[] Scripts(AWebView web)
        {
            lock (web.EvaluatedScripts)
            {
                return web.EvaluatedScripts.ToArray();
            }
        }

        public static string Script(AWebView web, string start) => Scripts(web).LastOrDefault(s => s.StartsWith(start, StringComparison.Ordinal));

        /// <summary>The JSON an evaluated "javascript: fn('...')" hands to the page.</summary>
        public static JObject Answer(string script)
        {
            int start = script.IndexOf("('", StringComparison.Ordinal) + 2;
            return JObject.Parse(Regex.Unescape(script.Substring(start, script.LastIndexOf("')", StringComparison.Ordinal) - start)));
        }

        /// <summary>The open drawer's view.</summary>
        public static AView MenuView => Platform.GetRenderer(Platform.ShownMenu).View;

        /// <summary>The shown page's view.</summary>
        public static AView PageView => Platform.GetRenderer(Platform.ShownPage).View;

        /// <summary>The drawer while it is open, else the whole window.</summary>
        static AView Root => Platform.ShownMenu != null ? MenuView : Phone.ForegroundActivity.Window.DecorView;

        public static IEnumerable<T> Shown<T>() => Shown<T>(Root);

        /// <summary>The shown views below scope (itself included) of a type, in screen order.</summary>
        static IEnumerable<T> Shown<T>(AView scope)
        {
            if (scope == null || scope.Visibility != ViewStates.Visible)
            {
                yield break;
            }
            if (scope is T match)
            {
                yield return match;
            }
            if (scope is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    foreach (T view in Shown<T>(group.GetChildAt(i)))
                    {
                        yield return view;
                    }
                }
            }
        }

        /// <summary>The view showing the text, in scope (the drawer while it is open, else the whole window).</summary>
        public static T Find<T>(string text, AView scope = null) where T : Android.Widget.TextView => Shown<T>(scope ?? Root).LastOrDefault(x => x.Text == text);

        public static bool Shows(string text) => Find<Android.Widget.TextView>(text) != null;

        /// <summary>A finger taps the view showing the text.</summary>
        public static void Tap<T>(string text, AView scope = null) where T : Android.Widget.TextView
        {
            T view = Find<T>(text, scope);
            Assert.True(view != null, "Nicht zu sehen: " + text);
            Assert.True(Phone.Tap(view), "Nicht antippbar: " + text);
        }

        public static void Tap(string text, AView scope = null) => Tap<Android.Widget.TextView>(text, scope);

        /// <summary>Types into the nth text field shown (0-based): taps it, then the keys.</summary>
        public static void Type(int index, string text)
        {
            Android.Widget.EditText field = Shown<Android.Widget.EditText>().ElementAt(index);
            Assert.True(Phone.Tap(field));
            field.Text = text;
        }

        /// <summary>The web view of the page shown.</summary>
        public static AWebView WebView => Shown<AWebView>().Last();

        public static AWebView[] WebViews(AView scope) => Shown<AWebView>(scope).ToArray();

        /// <summary>The shown texts (not of fields or buttons), in screen order.</summary>
        public static string[] Texts(AView scope) => Shown<Android.Widget.TextView>(scope)
            .Where(t => !(t is Android.Widget.EditText) && !(t is Android.Widget.Button) && !string.IsNullOrWhiteSpace(t.Text)).Select(t => t.Text).ToArray();

        /// <summary>The switch in the list row that shows the text.</summary>
        public static Android.Widget.Switch SwitchInRow(AView scope, string text)
        {
            AView row = Shown<Android.Widget.TextView>(scope).First(t => t.Text == text);
            while (!(row.Parent is Android.Widget.ListView))
            {
                row = (AView)row.Parent;
            }
            return Shown<Android.Widget.Switch>(row).Single();
        }

        /// <summary>The shown elements of a type, found through their renderers.</summary>
        public static T[] Elements<T>(AView scope) where T : Element
            => Shown<IVisualElementRenderer>(scope).Select(r => r.Element).OfType<T>().ToArray();

        public static void OpenMenu()
        {
            if (Platform.ShownMenu == null)
            {
                Assert.True(Phone.Tap(Platform.ShownToolbar.NavigationButton));
            }
            Assert.NotNull(Platform.ShownMenu);
        }

        /// <summary>The drawer's entry: a group header or a row.</summary>
        public static void TapMenu(string title)
        {
            OpenMenu();
            Tap(title);
        }

        /// <summary>Opens the settings page from the side menu.</summary>
        public static void OpenSettings()
        {
            TapMenu(CaltaVo.RootPage.SideMenu.SettingsItem.Title);
            WaitFor(() => Platform.ShownPage is SettingsPage, "Einstellungen");
        }

        /// <summary>Back until the start page shows again (after a test, also when it failed midway).</summary>
        public static void Home()
        {
            if (Platform.ShownMenu != null)
            {
                Phone.Back();
            }
            while (CaltaVo.RootPage.NavigationPage.Navigation.NavigationStack.Count > 1)
            {
                Back();
            }
        }

        public static void Back()
        {
            Page before = Platform.ShownPage;
            Assert.True(Phone.Back());
            WaitFor(() => Platform.ShownPage != before, "Zurück von " + before?.Title);
        }

        /// <summary>The back key until the shown page is the one looked for.</summary>
        public static void Back(Func<Page, bool> shown)
        {
            for (int i = 0; i < 5 && !shown(Platform.ShownPage); i++)
            {
                Phone.Back();
                WaitFor(() => shown(Platform.ShownPage), 1000);
            }
            Assert.True(shown(Platform.ShownPage), "shown: " + Platform.ShownPage);
        }

        /// <summary>Side menu "Anmelden", user name and password typed in, the button tapped; stays on the login page.</summary>
        public static void LogInThroughLoginPage(string user, string password, bool stayLoggedIn = true)
        {
            TapMenu("Anmelden");
            WaitFor(() => Platform.ShownPage is LoginPage, "Anmeldeseite");
            Android.Widget.Switch stay = Shown<Android.Widget.Switch>().Single();
            if (stay.Checked != stayLoggedIn)
            {
                Assert.True(Phone.Tap(stay));
            }
            Type(0, user);
            Type(1, password);
            Tap<Android.Widget.Button>("Anmelden");
            WaitFor(() => Find<Android.Widget.Button>("Anmelden") != null, "Ende der Anmeldung");
        }

        /// <summary>Side menu: the login group (titled with the user name) opened, then "Abmelden".</summary>
        public static void LogOutThroughMenu(string user)
        {
            OpenMenu();
            if (!Shows("Abmelden"))
            {
                Tap(user);
            }
            Tap("Abmelden");
            WaitFor(() => CaltaVo.CurrentUser == null, "Abmeldung");
            Assert.Null(Platform.ShownMenu);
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
