// Stand-in for the Android phone itself: it installs valreTo.Droid and starts it as the launcher
// does, then is its screen and input. It prints what the screen shows and turns each command
// read from standard input into the touch, key, intent or sensor event Android would deliver,
// through the stand-ins' native views and the phone's deliveries.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Nfc;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using StandIn;
using valreTo.Droid;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using Forms = Xamarin.Forms;

namespace Device
{
    public static class Program
    {
        const string Usage = "commands: tap TEXT | tap switch LABEL | type N TEXT | done | pick N VALUE | back | menu | wait MS | push TOPIC[,TOPIC] | nfc HEXID [TEXT] | js FUNCTION JSON | draw X1 Y1 X2 Y2 | gps LAT LON | net on|off | qr TEXT | quit";

        static int toastsPrinted;
        static EditText lastTyped;
        static int openedPrinted;
        static readonly Dictionary<WebView, int> scriptsPrinted = new Dictionary<WebView, int>();

        public static int Main(string[] args)
        {
            string data = null;
            string server = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data": data = args[i + 1]; break;
                    case "--server": server = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: Device [--data DIR] [--server URL]"); return 2;
                }
            }
            // Without --data the phone keeps one folder of its own, so it remembers between runs.
            Phone.DataRoot = Path.GetFullPath(data ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "caltaVo-device"));
            Phone.Install(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"), Path.Combine(AppContext.BaseDirectory, "Assets"));
            Type launcher = Assembly.Load("valreTo.Droid").GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var intent = new Intent(Intent.ActionMain);
            if (server != null)
            {
                intent.PutExtra(App.ServerExtra, server);
            }
            try
            {
                Phone.Launch(launcher, intent);
            }
            catch (Exception e)
            {
                // What Android reports as "the app keeps stopping".
                Console.WriteLine("the app stopped: " + e);
                return 1;
            }
            PrintScreen();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                if (line == "quit")
                {
                    break;
                }
                try
                {
                    Run(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + (e.InnerException ?? e).Message);
                }
                PrintScreen();
            }
            return 0;
        }

        static void Run(string line)
        {
            string[] parts = line.Split(' ', 2);
            string rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (parts[0])
            {
                case "tap" when rest.Length > 0:
                    Tap(rest);
                    break;
                case "type" when words.Length >= 1 && int.TryParse(words[0], out int n):
                    Type(n, rest.Substring(words[0].Length).Trim());
                    break;
                case "done":
                    if (lastTyped == null)
                    {
                        Console.WriteLine("done: nothing was typed");
                    }
                    else
                    {
                        lastTyped.OnEditorAction(Android.Views.InputMethods.ImeAction.Done);
                    }
                    break;
                case "pick" when words.Length == 2 && int.TryParse(words[0], out int picker):
                    Pick(picker, words[1]);
                    break;
                case "back":
                    if (!Phone.Back())
                    {
                        Console.WriteLine("back: the app is closed");
                    }
                    break;
                case "menu":
                    ImageButton toggle = Platform.ShownToolbar?.NavigationButton;
                    if (toggle == null || toggle.ContentDescription != "Open navigation drawer")
                    {
                        Console.WriteLine("menu: no drawer button shown");
                    }
                    else
                    {
                        Phone.Tap(toggle);
                    }
                    break;
                case "wait" when words.Length == 1 && int.TryParse(words[0], out int ms):
                    Thread.Sleep(ms);
                    break;
                case "push" when words.Length == 1:
                    // The notification's tap starts the app's activity with the message's data as extras.
                    var push = new Intent(Intent.ActionMain);
                    push.PutExtra("click_action", "1");
                    push.PutExtra("groups", System.Text.Json.JsonSerializer.Serialize(words[0].Split(',')));
                    Phone.SendIntent(push);
                    break;
                case "nfc" when words.Length >= 1:
                    byte[] id = Convert.FromHexString(words[0]);
                    string text = rest.Substring(words[0].Length).Trim();
                    NdefMessage message = text.Length == 0 ? null : new NdefMessage(NdefRecord.CreateMime("text/plain", System.Text.Encoding.ASCII.GetBytes(text)));
                    if (!Phone.HoldNfcTag(id, message))
                    {
                        Console.WriteLine("nfc: the app does not listen");
                    }
                    break;
                case "js" when words.Length >= 1:
                    Js(words[0], rest.Substring(words[0].Length).Trim());
                    break;
                case "draw" when words.Length == 4:
                    Draw(words.Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray());
                    break;
                case "gps" when words.Length == 2:
                    Phone.Location = new GpsFix(double.Parse(words[0], CultureInfo.InvariantCulture), double.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "net" when words.Length == 1 && (words[0] == "on" || words[0] == "off"):
                    Phone.Online = words[0] == "on";
                    break;
                case "qr" when rest.Length > 0:
                    var writer = new ZXing.BarcodeWriterPixelData
                    {
                        Format = ZXing.BarcodeFormat.QR_CODE,
                        Options = new ZXing.Common.EncodingOptions { Width = 300, Height = 300, Margin = 2 }
                    };
                    ZXing.Rendering.PixelData qr = writer.Write(rest);
                    Phone.Camera = new CameraPicture(qr.Width, qr.Height, qr.Pixels);
                    break;
                default:
                    Console.WriteLine(Usage);
                    break;
            }
        }

        // Commands

        static void Tap(string text)
        {
            Screen screen = Screen.Read();
            foreach (object dialog in Platform.OpenDialogs)
            {
                if (AnswerDialog(dialog, text))
                {
                    return;
                }
            }
            Target target = screen.Targets.FirstOrDefault(t => string.Equals(t.Text, text, StringComparison.OrdinalIgnoreCase))
                ?? screen.Targets.FirstOrDefault(t => t.Text.Contains(text, StringComparison.OrdinalIgnoreCase));
            if (target == null)
            {
                Console.WriteLine("tap: nothing shows \"" + text + "\"");
            }
            else if (!Phone.Tap(target.View))
            {
                Console.WriteLine("tap: \"" + target.Text + "\" did not take the tap");
            }
        }

        /// <summary>A tap on a button of an open alert or action sheet.</summary>
        static bool AnswerDialog(object dialog, string text)
        {
            bool Is(string button) => !string.IsNullOrEmpty(button) && string.Equals(button, text, StringComparison.OrdinalIgnoreCase);
            switch (dialog)
            {
                case AlertArguments alert when Is(alert.Accept) || Is(alert.Cancel):
                    alert.SetResult(Is(alert.Accept));
                    return true;
                case ActionSheetArguments sheet when Is(sheet.Cancel) || Is(sheet.Destruction) || (sheet.Buttons ?? new string[0]).Any(Is):
                    sheet.SetResult(new[] { sheet.Cancel, sheet.Destruction }.Concat(sheet.Buttons ?? new string[0]).First(Is));
                    return true;
                case PromptArguments prompt when Is(prompt.Accept) || Is(prompt.Cancel):
                    // Accepting a prompt in this stub returns its InitialValue, since nothing can
                    // be typed into the prompt, whereas on Android the prompt returns the text the
                    // user entered in its field; cancelling gives null in both.
                    prompt.SetResult(Is(prompt.Accept) ? prompt.InitialValue : null);
                    return true;
            }
            return false;
        }

        static void Type(int n, string text)
        {
            Screen screen = Screen.Read();
            if (n < 1 || n > screen.Entries.Count)
            {
                Console.WriteLine("type: no entry " + n);
                return;
            }
            EditText field = screen.Entries[n - 1];
            Phone.Tap(field);
            // The whole text replaces the field's content in one assignment after the tap, unlike
            // typing on Android, where the keyboard edits at the cursor through the field's input
            // connection; any text already in the field is not kept here.
            field.Text = text;
            lastTyped = field;
        }

        /// <summary>The Nth date or time picker's dialog is answered with a date (YYYY-MM-DD) or a time (HH:MM), as Android's dialog sets it on the view.</summary>
        static void Pick(int n, string value)
        {
            Screen screen = Screen.Read();
            if (n < 1 || n > screen.Pickers.Count)
            {
                Console.WriteLine("pick: no picker " + n);
                return;
            }
            var element = (Forms.IElementController)((IVisualElementRenderer)screen.Pickers[n - 1].Parent).Element;
            switch (element)
            {
                case Forms.DatePicker _:
                    // The value is set on the Forms element directly; no native date or time
                    // dialog opens first, as one would on Android when the picker is tapped, and
                    // the picker's view never receives a tap.
                    element.SetValueFromRenderer(Forms.DatePicker.DateProperty, DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    break;
                case Forms.TimePicker _:
                    element.SetValueFromRenderer(Forms.TimePicker.TimeProperty, TimeSpan.ParseExact(value, @"hh\:mm", CultureInfo.InvariantCulture));
                    break;
                default:
                    Console.WriteLine("pick: picker " + n + " takes no date or time");
                    break;
            }
        }

        static void Js(string function, string json)
        {
            WebView web = Screen.Read().WebViews.FirstOrDefault();
            if (web == null)
            {
                Console.WriteLine("js: no web view shown");
                return;
            }
            scriptsPrinted.TryAdd(web, 0);
            int before = web.EvaluatedScripts.Count;
            // The page's calls reach the bridge on the web view's own thread, not the main thread.
            Task.Run(() => web.CallJavascriptInterface("jsBridge", "invokeAction", function, json)).Wait();
            // The bridge answers on a background task; the answer is printed with the screen.
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (web.EvaluatedScripts.Count == before && DateTime.UtcNow < end)
            {
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// A finger stroke on the shown canvas; the points are in device-independent units from its top left.
        /// The DOWN goes to the canvas and, while a view does not take it, on to its parent in the
        /// parent's coordinates, as Android delivers it; the MOVEs and the UP go to the view that took it.
        /// </summary>
        static void Draw(float[] p)
        {
            AView canvas = Screen.Read().Canvases.FirstOrDefault();
            if (canvas == null)
            {
                Console.WriteLine("draw: no canvas shown");
                return;
            }
            float d = (float)Phone.Density;
            long down = Environment.TickCount64;
            const int steps = 10;
            float left = 0;
            float top = 0;
            AView target = canvas;
            // The DOWN starts at the canvas and climbs to a parent only after a view refuses it,
            // unlike Android, which dispatches it from the window's root down; so no parent gets a
            // chance to intercept it before the canvas sees it.
            while (!target.DispatchTouchEvent(MotionEvent.Obtain(down, down, MotionEventActions.Down, p[0] * d + left, p[1] * d + top, MetaKeyStates.None)))
            {
                left += target.GetX();
                top += target.GetY();
                target = target.Parent as AView;
                if (target == null)
                {
                    Console.WriteLine("draw: no view took the stroke");
                    return;
                }
            }
            for (int i = 1; i <= steps; i++)
            {
                float x = p[0] + (p[2] - p[0]) * i / steps;
                float y = p[1] + (p[3] - p[1]) * i / steps;
                target.DispatchTouchEvent(MotionEvent.Obtain(down, down + i * 16, MotionEventActions.Move, x * d + left, y * d + top, MetaKeyStates.None));
            }
            target.DispatchTouchEvent(MotionEvent.Obtain(down, down + (steps + 1) * 16, MotionEventActions.Up, p[2] * d + left, p[3] * d + top, MetaKeyStates.None));
        }

        // Output

        /// <summary>Prints the screen once it has settled (two reads alike), at most after a few seconds.</summary>
        static void PrintScreen()
        {
            string last = null;
            string now = null;
            for (int i = 0; i < 40 && (now == null || now != last); i++)
            {
                Thread.Sleep(i == 0 ? 30 : 100);
                last = now;
                try
                {
                    now = string.Join("\n", Screen.Read().Lines);
                }
                catch (Exception)
                {
                    // The app changed the views while they were read; read again.
                    now = null;
                }
            }
            Console.WriteLine(now ?? "(the screen keeps changing)");
            foreach (WebView web in Screen.Read().WebViews)
            {
                scriptsPrinted.TryAdd(web, 0);
            }
            foreach (WebView web in scriptsPrinted.Keys.ToArray())
            {
                lock (web.EvaluatedScripts)
                {
                    // The scripts the app ran in the page, but the stubs of the bridge's functions it puts in each page.
                    foreach (string script in web.EvaluatedScripts.Skip(scriptsPrinted[web]).Where(js => !js.StartsWith("function ", StringComparison.Ordinal)))
                    {
                        Console.WriteLine("script: " + script);
                    }
                    scriptsPrinted[web] = web.EvaluatedScripts.Count;
                }
            }
            lock (Phone.Toasts)
            {
                foreach (string toast in Phone.Toasts.Skip(toastsPrinted))
                {
                    Console.WriteLine("toast: " + toast);
                }
                toastsPrinted = Phone.Toasts.Count;
            }
            lock (Phone.Opened)
            {
                foreach (string opened in Phone.Opened.Skip(openedPrinted))
                {
                    Console.WriteLine("opened: " + opened);
                }
                openedPrinted = Phone.Opened.Count;
            }
            Console.WriteLine("--");
            Console.Out.Flush();
        }
    }

    sealed class Target
    {
        public Target(string text, AView view)
        {
            Text = text;
            View = view;
        }

        public string Text { get; }
        public AView View { get; }
    }

    /// <summary>What the phone's screen shows now: its lines, and the views a command can reach.</summary>
    sealed class Screen
    {
        public List<string> Lines { get; } = new List<string>();
        public List<Target> Targets { get; } = new List<Target>();
        public List<EditText> Entries { get; } = new List<EditText>();
        public List<EditText> Pickers { get; } = new List<EditText>();
        public List<WebView> WebViews { get; } = new List<WebView>();
        public List<AView> Canvases { get; } = new List<AView>();

        AView menuView;
        int images;

        public static Screen Read()
        {
            var screen = new Screen();
            screen.ReadAll();
            return screen;
        }

        void ReadAll()
        {
            Activity activity = Phone.ForegroundActivity;
            if (activity == null || activity.IsFinishing)
            {
                Lines.Add("(the app is closed)");
                return;
            }
            Forms.Page page = Platform.ShownPage;
            Lines.Add("page: " + page?.Title + " (" + page?.GetType().Name + ")");
            Forms.Page menu = Platform.ShownMenu;
            menuView = menu == null ? null : Platform.GetRenderer(menu)?.View;
            var drawer = new Screen();
            if (menuView != null)
            {
                drawer.Walk(menuView, "  ");
            }
            Walk(activity.Window.DecorView, string.Empty);
            if (menuView != null)
            {
                // The open drawer lies over the page: only its rows can be reached.
                Lines.Add("menu:");
                Lines.AddRange(drawer.Lines);
                Targets.Clear();
                Targets.AddRange(drawer.Targets);
                Entries.Clear();
            }
            foreach (object dialog in Platform.OpenDialogs)
            {
                switch (dialog)
                {
                    case AlertArguments alert:
                        Lines.Add("dialog: " + alert.Title + " | " + alert.Message + Buttons(alert.Accept, alert.Cancel));
                        break;
                    case ActionSheetArguments sheet:
                        Lines.Add("dialog: " + sheet.Title + Buttons(new[] { sheet.Destruction }.Concat(sheet.Buttons ?? new string[0]).Append(sheet.Cancel).ToArray()));
                        break;
                    case PromptArguments prompt:
                        Lines.Add("dialog: " + prompt.Title + " | " + prompt.Message + Buttons(prompt.Accept, prompt.Cancel));
                        break;
                }
            }
            if (Phone.TopScreen != null)
            {
                Lines.Add("screen: " + Phone.TopScreen.Title);
            }
        }

        static string Buttons(params string[] buttons) => string.Concat(buttons.Where(b => !string.IsNullOrEmpty(b)).Select(b => " [" + b + "]"));

        static bool Shown(AView view) => view.Visibility == ViewStates.Visible;

        void Add(string indent, string line, string text, AView view)
        {
            Lines.Add(indent + line);
            if (!string.IsNullOrEmpty(text) && view != null)
            {
                Targets.Add(new Target(text, view));
            }
        }

        void Walk(AView view, string indent)
        {
            if (!Shown(view) || (view == menuView && indent.Length == 0))
            {
                return;
            }
            switch (view)
            {
                case AndroidX.AppCompat.Widget.Toolbar toolbar:
                    Toolbar(toolbar, indent);
                    return;
                case WebView web:
                    WebViews.Add(web);
                    Lines.Add(indent + "web: " + web.Title + " <" + web.Url + ">");
                    if (!string.IsNullOrEmpty(web.PageText))
                    {
                        Lines.Add(indent + "  " + (web.PageText.Length > 1000 ? web.PageText.Substring(0, 1000) + " ..." : web.PageText));
                    }
                    return;
                case Android.Widget.ListView list:
                    for (int i = 0; i < list.ChildCount; i++)
                    {
                        Row(list.GetChildAt(i), indent);
                    }
                    return;
                case Switch aswitch:
                    string label = Label(aswitch);
                    // "tap switch LABEL" reaches the switch itself, "tap LABEL" its text (in a list, the row).
                    Add(indent, "switch: " + (aswitch.Checked ? "[on] " : "[off] ") + label, "switch " + label, aswitch);
                    return;
                case EditText field when field.Focusable:
                    Entries.Add(field);
                    Lines.Add(indent + "entry " + Entries.Count + (string.IsNullOrEmpty(field.Hint) ? string.Empty : " (" + field.Hint + ")") + ": " + field.Text);
                    return;
                case EditText picker:
                    Pickers.Add(picker);
                    Add(indent, "picker " + Pickers.Count + (string.IsNullOrEmpty(picker.Hint) ? string.Empty : " (" + picker.Hint + ")") + ": " + picker.Text, picker.Text, picker);
                    return;
                case Button button:
                    // A button with only an image shows the image's name.
                    string caption = !string.IsNullOrEmpty(button.Text) ? button.Text : ImageName((button.Parent as IVisualElementRenderer)?.Element as Forms.View) ?? "image " + ++images;
                    Add(indent, "button: [" + caption + "]", caption, button);
                    return;
                case TextView text:
                    if (!string.IsNullOrWhiteSpace(text.Text))
                    {
                        Add(indent, "text: " + text.Text, text.Text, text);
                    }
                    return;
            }
            if (view is IVisualElementRenderer renderer)
            {
                switch (renderer.Element)
                {
                    case SkiaSharp.Views.Forms.SKCanvasView canvas:
                        Canvases.Add(view);
                        Lines.Add(indent + "canvas: " + Math.Round(canvas.Width) + "x" + Math.Round(canvas.Height));
                        break;
                    case Forms.View image when (view.Clickable || (view.Parent as AView)?.Clickable == true) && (image is Forms.Image || image is Forms.ImageButton || image is FFImageLoading.Forms.CachedImage):
                        // An image without a file name (from a stream) is numbered.
                        string name = ImageName(image) ?? "image " + ++images;
                        Add(indent, "image: " + name, name, view);
                        break;
                }
            }
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    Walk(group.GetChildAt(i), indent);
                }
            }
        }

        /// <summary>A list row in one line: its texts, switches and entries; a group header (not clickable itself) as "group".</summary>
        void Row(AView row, string indent)
        {
            if (!Shown(row))
            {
                return;
            }
            var rowScreen = new Screen { menuView = menuView, images = images };
            rowScreen.Walk(row, string.Empty);
            images = rowScreen.images;
            var parts = new List<string>();
            foreach (string line in rowScreen.Lines)
            {
                if (line.StartsWith("text: ", StringComparison.Ordinal))
                {
                    parts.Add(line.Substring(6));
                }
                else if (line.StartsWith("image: ", StringComparison.Ordinal))
                {
                    // A row's icons are left out.
                }
                else if (line.StartsWith("switch: ", StringComparison.Ordinal))
                {
                    parts.Add(line.Substring(8).Split(' ')[0]);
                }
                else
                {
                    parts.Add(line.Trim());
                }
            }
            if (parts.Count == 0)
            {
                return;
            }
            Lines.Add(indent + (row.Clickable ? "row: " : "group: ") + string.Join(" | ", parts));
            Targets.AddRange(rowScreen.Targets);
            Entries.AddRange(rowScreen.Entries);
            Pickers.AddRange(rowScreen.Pickers);
            WebViews.AddRange(rowScreen.WebViews);
            Canvases.AddRange(rowScreen.Canvases);
        }

        void Toolbar(AndroidX.AppCompat.Widget.Toolbar toolbar, string indent)
        {
            var parts = new List<string>();
            ImageButton navigation = toolbar.NavigationButton;
            if (navigation != null)
            {
                string name = navigation.ContentDescription == "Open navigation drawer" ? "menu" : "up";
                parts.Add("[" + name + "]");
                Targets.Add(new Target("[" + name + "]", navigation));
            }
            parts.Add(toolbar.Title);
            int icons = 0;
            foreach (Forms.ToolbarItem item in Platform.ShownToolbarItems)
            {
                AView view = Platform.GetNativeView(item);
                string name = !string.IsNullOrEmpty(item.Text) ? item.Text : (item.IconImageSource as Forms.FileImageSource)?.File ?? "icon " + ++icons;
                parts.Add(name);
                Targets.Add(new Target(name, view));
            }
            Lines.Add(indent + "toolbar: " + string.Join(" | ", parts));
        }

        /// <summary>The texts near a switch: in the smallest view around it that shows any.</summary>
        static string Label(AView view)
        {
            for (var parent = view.Parent as ViewGroup; parent != null; parent = parent.Parent as ViewGroup)
            {
                var texts = new List<string>();
                Texts(parent, texts);
                if (texts.Count > 0)
                {
                    return texts[0];
                }
            }
            return string.Empty;
        }

        static void Texts(AView view, List<string> texts)
        {
            if (!Shown(view))
            {
                return;
            }
            if (view is TextView text && !(view is EditText) && !(view is Button))
            {
                if (!string.IsNullOrWhiteSpace(text.Text))
                {
                    texts.Add(text.Text);
                }
            }
            else if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    Texts(group.GetChildAt(i), texts);
                }
            }
        }

        /// <summary>The file name in an image's URI; of an embedded resource (resource://NAMESPACE.FILE.EXT), FILE.EXT.</summary>
        static string UriName(Uri uri)
        {
            string path = (uri.Host + uri.AbsolutePath).Trim('/');
            string name = path.Substring(path.LastIndexOf('/') + 1);
            string[] dots = name.Split('.');
            return uri.Scheme == "resource" && dots.Length > 2 ? dots[dots.Length - 2] + "." + dots[dots.Length - 1] : name;
        }

        static string ImageName(Forms.View image)
        {
            Forms.ImageSource source = image switch
            {
                Forms.Image i => i.Source,
                Forms.ImageButton b => b.Source,
                Forms.Button b => b.ImageSource,
                FFImageLoading.Forms.CachedImage c => c.Source,
                _ => null
            };
            return source switch
            {
                Forms.FileImageSource file => file.File,
                Forms.UriImageSource uri when uri.Uri != null => UriName(uri.Uri),
                _ => null
            };
        }
    }
}
