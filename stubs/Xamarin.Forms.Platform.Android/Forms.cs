// Stand-in for Xamarin.Forms.Platform.Android's Forms.Init and the platform services it hands
// to Forms (main thread, timers, sizes, device info, system styles), on the phone stand-in.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AContext = Android.Content.Context;
using Phone = StandIn.Phone;

[assembly: Xamarin.Forms.Dependency(typeof(ResourcesProvider))]

namespace Xamarin.Forms
{
    public static class Forms
    {
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static AContext Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Hands Forms the phone: platform services, device info and system styles, then registers
        /// the renderers, cells, effects and dependencies of the loaded assemblies.
        /// </summary>
        public static void Init(AContext activity, global::Android.OS.Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices(activity);
            Device.Info = new AndroidDeviceInfo();
            // The idiom and flow direction are fixed in this stub, whereas Xamarin.Forms' Init
            // works out the idiom from the device's configuration and reads the flow direction
            // from the context.
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute), typeof(ExportCellAttribute), typeof(ExportImageSourceHandlerAttribute) });
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    sealed class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        readonly AContext context;

        public AndroidPlatformServices(AContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Always false in this stub, unlike Xamarin.Forms, which compares the current looper with
        /// the main looper.
        /// </summary>
        public bool IsInvokeRequired => false;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Fixed to Light in this stub, whereas Xamarin.Forms reads the night-mode bits of the
        /// configuration's UiMode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        /// <summary>The app runs on the phone's one thread: the action runs at once.</summary>
        public void BeginInvokeOnMainThread(Action action) => action();

        public Ticker CreateTicker() => new AndroidTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        /// <summary>Android's text sizes in sp.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Default:
                    return typeof(Entry).IsAssignableFrom(targetElementType) || typeof(Editor).IsAssignableFrom(targetElementType) ? 18 : 14;
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: throw new ArgumentOutOfRangeException(nameof(size));
            }
        }

        /// <summary>
        /// Every name gives Color.Default in this stub, whereas Xamarin.Forms looks the name up
        /// among Android's colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            if (!Phone.Online)
            {
                throw new HttpRequestException("No network connection");
            }
            HttpResponseMessage response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage(Phone.AppDataFolder("files", ".config", ".isolated-storage"));

        /// <summary>Another app opens the URI (an ACTION_VIEW intent).</summary>
        public void OpenUriAction(Uri uri)
        {
            context.StartActivity(new global::Android.Content.Intent(global::Android.Content.Intent.ActionView, global::Android.Net.Uri.Parse(uri.OriginalString)));
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            // The callback runs on a thread-pool timer thread in this stub, unlike Xamarin.Forms,
            // which posts it through a Handler on the main looper.
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    timer.Dispose();
                }
            }, null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
            global::Android.Util.Log.Warn(nameof(AndroidPlatformServices), "Platform doesn't implement QuitApp");
        }

        /// <summary>
        /// Sizes are estimated from content in this stub; Xamarin.Forms asks the view's native
        /// renderer to measure itself.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            => NativeSize.Estimate(view, widthConstraint, heightConstraint);
    }

    /// <summary>
    /// What a native view would ask for, estimated from its content (no fonts are rendered):
    /// text at about half its size per character and 1.2 times its size per line, Android's
    /// usual heights for buttons and fields.
    /// </summary>
    static class NativeSize
    {
        public static SizeRequest Estimate(VisualElement view, double widthConstraint, double heightConstraint)
        {
            switch (view)
            {
                case Label label:
                    return Text(label.Text ?? label.FormattedText?.ToString(), label.FontSize, widthConstraint, 0, 0);
                case Button button:
                    SizeRequest b = Text(button.Text, button.FontSize, widthConstraint, 32, 0);
                    return Fixed(Math.Max(88, b.Request.Width), Math.Max(48, b.Request.Height + 24));
                case Editor editor:
                    SizeRequest ed = Text(editor.Text, editor.FontSize, widthConstraint, 16, 24);
                    return Fixed(Math.Max(48, ed.Request.Width), Math.Max(48, ed.Request.Height));
                case Entry entry:
                    SizeRequest en = Text(string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text, entry.FontSize, widthConstraint, 16, 0);
                    return Fixed(Math.Max(48, en.Request.Width), 48);
                case Picker _:
                case DatePicker _:
                case TimePicker _:
                case SearchBar _:
                    return Fixed(Finite(widthConstraint, 120), 48);
                case Switch _:
                    return Fixed(52, 32);
                case CheckBox _:
                    return Fixed(32, 32);
                case ActivityIndicator _:
                    return Fixed(48, 48);
                case ProgressBar _:
                case Slider _:
                    return Fixed(Finite(widthConstraint, 100), 32);
                case View v when v is ListView || v is WebView || v is ScrollView || v.GetType().Name.Contains("WebView"):
                    return Fixed(Finite(widthConstraint, 100), Finite(heightConstraint, 100));
                default:
                    return Fixed(40, 40);
            }
        }

        static double Finite(double constraint, double otherwise) => double.IsInfinity(constraint) || double.IsNaN(constraint) ? otherwise : constraint;

        static SizeRequest Fixed(double width, double height) => new SizeRequest(new Size(width, height), new Size(Math.Min(width, 40), Math.Min(height, 40)));

        static SizeRequest Text(string text, double fontSize, double widthConstraint, double padX, double padY)
        {
            if (fontSize <= 0)
            {
                fontSize = 14;
            }
            double charWidth = 0.55 * fontSize;
            double lineHeight = 1.2 * fontSize;
            string[] paragraphs = (text ?? string.Empty).Split('\n');
            double available = double.IsInfinity(widthConstraint) ? double.PositiveInfinity : Math.Max(charWidth, widthConstraint - padX);
            double width = 0;
            int lines = 0;
            foreach (string paragraph in paragraphs)
            {
                double w = paragraph.Length * charWidth;
                int count = w <= available ? 1 : (int)Math.Ceiling(w / available);
                lines += count;
                width = Math.Max(width, Math.Min(w, available));
            }
            return new SizeRequest(new Size(Math.Ceiling(width + padX), lines * lineHeight + padY), new Size(Math.Min(width + padX, 40), lineHeight + padY));
        }
    }

    sealed class AndroidDeviceInfo : DeviceInfo
    {
        public AndroidDeviceInfo()
        {
            // Orientation is set once at construction in this stub, whereas Xamarin.Forms updates
            // it when the device configuration changes.
            CurrentOrientation = Phone.ScreenHeight >= Phone.ScreenWidth ? DeviceOrientation.Portrait : DeviceOrientation.Landscape;
        }

        public override Size PixelScreenSize => new Size(Phone.ScreenWidth, Phone.ScreenHeight);

        public override Size ScaledScreenSize => new Size(Phone.ScreenWidth / Phone.Density, Phone.ScreenHeight / Phone.Density);

        public override double ScalingFactor => Phone.Density;
    }

    /// <summary>The phone draws no frames, as with animations switched off in the settings: animations jump to their end.</summary>
    sealed class AndroidTicker : Ticker
    {
        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }

    /// <summary>The styles Device.Styles names, at Android's text appearance sizes.</summary>
    public sealed class ResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            resources[Device.Styles.TitleStyleKey] = LabelStyle(22);
            resources[Device.Styles.SubtitleStyleKey] = LabelStyle(18);
            resources[Device.Styles.BodyStyleKey] = LabelStyle(14);
            resources[Device.Styles.CaptionStyleKey] = LabelStyle(12);
            resources[Device.Styles.ListItemTextStyleKey] = LabelStyle(16);
            resources[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14);
            return resources;
        }

        static Style LabelStyle(double fontSize)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
            return style;
        }
    }

    /// <summary>The app's isolated storage: a folder of its private files.</summary>
    sealed class IsolatedStorage : IIsolatedStorageFile
    {
        readonly string root;

        public IsolatedStorage(string root)
        {
            this.root = root;
        }

        string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
    }
}
