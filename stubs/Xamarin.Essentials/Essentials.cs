// Stand-in for Xamarin.Essentials: the members the project calls, answered by the phone
// stand-in (StandIn.Phone) the way the Android implementation answers them on a phone.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using StandIn;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Android.App.Activity CurrentActivity { get; private set; }

        /// <summary>
        /// Only records the activity. Xamarin.Essentials on Android also registers activity
        /// lifecycle callbacks here, so its CurrentActivity follows later activities; this stub's
        /// does not.
        /// </summary>
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle)
        {
            CurrentActivity = activity;
        }

        /// <summary>
        /// Empty body, unlike Xamarin.Essentials, which registers activity lifecycle callbacks on
        /// the application. Here CurrentActivity stays null until Init(Activity, Bundle) is called.
        /// </summary>
        public static void Init(Android.App.Application application)
        {
        }

        /// <summary>
        /// Does nothing, whereas Xamarin.Essentials completes its pending permission requests from
        /// these results.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }

    /// <summary>Key/value settings of the app, kept in one file under the phone's data folder.</summary>
    public static class Preferences
    {
        static readonly object gate = new object();

        /// <summary>
        /// The values are kept as tab-separated text lines in this file. Xamarin.Essentials keeps
        /// them through Android's SharedPreferences instead.
        /// </summary>
        static string FilePath => Path.Combine(Phone.Folder("shared_prefs"), Phone.PackageName + ".xamarinessentials.prefs");

        static Dictionary<string, string> Load()
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0)
                    {
                        values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                }
            }
            return values;
        }

        static void Save(Dictionary<string, string> values)
        {
            File.WriteAllLines(FilePath, values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");

        static string Unescape(string s)
        {
            var sb = new System.Text.StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'r' ? '\r' : c == 'n' ? '\n' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        static T Read<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (gate)
            {
                return Load().TryGetValue(key, out string raw) ? parse(raw) : defaultValue;
            }
        }

        static void Write(string key, string value)
        {
            lock (gate)
            {
                var values = Load();
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
                Save(values);
            }
        }

        public static string Get(string key, string defaultValue) => Read(key, defaultValue, s => s);
        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue, bool.Parse);
        public static DateTime Get(string key, DateTime defaultValue) => Read(key, defaultValue, s => DateTime.FromBinary(long.Parse(s, CultureInfo.InvariantCulture)));

        // As on Android, where a null string removes the key.
        public static void Set(string key, string value) => Write(key, value);
        public static void Set(string key, bool value) => Write(key, value.ToString());
        public static void Set(string key, DateTime value) => Write(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;

        DevicePlatform(string name)
        {
            this.name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");

        public bool Equals(DevicePlatform other) => string.Equals(name, other.name, StringComparison.Ordinal);
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => name == null ? 0 : name.GetHashCode();
        public override string ToString() => name ?? string.Empty;
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static string VersionString => Phone.AndroidRelease;

        public static Version Version => Version.TryParse(Phone.AndroidRelease.Contains(".") ? Phone.AndroidRelease : Phone.AndroidRelease + ".0", out Version v) ? v : new Version(0, 0);
    }

    public static class AppInfo
    {
        public static string Name => Phone.AppLabel;
        public static string PackageName => Phone.PackageName;
        public static string VersionString => Phone.VersionName;
        public static string BuildString => Phone.VersionCode;
    }

    public static class MainThread
    {
        /// <summary>The phone runs the app on one thread of its own; calls are run inline, as Forms' are.</summary>
        public static bool IsMainThread => true;

        /// <summary>
        /// The action runs on whichever thread calls this. Xamarin.Essentials runs it inline only
        /// on the main thread and otherwise posts it to the main looper.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action) => action();
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(Phone.ScreenWidth, Phone.ScreenHeight, Phone.Density);
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public enum ConnectionProfile
    {
        Unknown = 0,
        Bluetooth = 1,
        Cellular = 2,
        Ethernet = 3,
        WiFi = 4
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }
        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public static class Connectivity
    {
        static EventHandler<ConnectivityChangedEventArgs> changed;

        /// <summary>
        /// Only Internet or None here. Xamarin.Essentials can also report Local,
        /// ConstrainedInternet or Unknown from Android's network state.
        /// </summary>
        public static NetworkAccess NetworkAccess => Phone.Online ? NetworkAccess.Internet : NetworkAccess.None;

        /// <summary>
        /// Fixed at WiFi whenever the phone is online. Xamarin.Essentials lists the profiles of the
        /// active networks, such as Cellular or Ethernet.
        /// </summary>
        public static IEnumerable<ConnectionProfile> ConnectionProfiles => Phone.Online ? new[] { ConnectionProfile.WiFi } : new ConnectionProfile[0];

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add
            {
                if (changed == null)
                {
                    Phone.OnlineChanged += OnPhoneOnlineChanged;
                }
                changed += value;
            }
            remove
            {
                changed -= value;
                if (changed == null)
                {
                    Phone.OnlineChanged -= OnPhoneOnlineChanged;
                }
            }
        }

        static void OnPhoneOnlineChanged(object sender, EventArgs e) => changed?.Invoke(null, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
    }

    public enum GeolocationAccuracy
    {
        Default = 0,
        Lowest = 1,
        Low = 2,
        Medium = 3,
        High = 4,
        Best = 5
    }

    public class GeolocationRequest
    {
        public GeolocationRequest()
        {
            Timeout = TimeSpan.Zero;
        }

        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public class Location
    {
        public Location(double latitude, double longitude, DateTimeOffset timestamp)
        {
            Latitude = latitude;
            Longitude = longitude;
            Timestamp = timestamp;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public double? Altitude { get; set; }
        public double? Accuracy { get; set; }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException() { }
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException() { }
        public FeatureNotEnabledException(string message) : base(message) { }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message) { }
    }

    public static class Geolocation
    {
        /// <summary>
        /// Waits for the phone's GPS to have a fix, up to the request's timeout (as Android's
        /// location manager does); null when none came in time.
        /// </summary>
        public static async Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            // As on Android, the location permission is asked for first and its refusal throws.
            const string fine = "android.permission.ACCESS_FINE_LOCATION";
            Android.Content.Context context = Android.App.Application.Context;
            if (context.CheckSelfPermission(fine) != Android.Content.PM.Permission.Granted)
            {
                Platform.CurrentActivity?.RequestPermissions(new[] { fine }, 0);
                if (context.CheckSelfPermission(fine) != Android.Content.PM.Permission.Granted)
                {
                    throw new PermissionException("LocationWhenInUse permission was not granted: Denied");
                }
            }
            // The request's DesiredAccuracy is ignored here. Xamarin.Essentials uses it to pick
            // the location providers it asks.
            TimeSpan timeout = request.Timeout > TimeSpan.Zero ? request.Timeout : TimeSpan.FromSeconds(30);
            DateTime end = DateTime.UtcNow + timeout;
            while (true)
            {
                GpsFix fix = Phone.Location;
                if (fix != null)
                {
                    return new Location(fix.Latitude, fix.Longitude, fix.Time);
                }
                if (DateTime.UtcNow >= end)
                {
                    return null;
                }
                await Task.Delay(50).ConfigureAwait(false);
            }
        }

        public static Task<Location> GetLocationAsync() => GetLocationAsync(new GeolocationRequest());
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);

        public static Task OpenAsync(Uri uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            // Only records the address and answers true. Xamarin.Essentials opens it in a browser,
            // using a Custom Tab for SystemPreferred.
            Phone.Opened.Add(uri.AbsoluteUri);
            return Task.FromResult(true);
        }

        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode) => OpenAsync(new Uri(uri), launchMode);
    }

    public class FileBase
    {
        public FileBase(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class ReadOnlyFile : FileBase
    {
        public ReadOnlyFile(string fullPath) : base(fullPath)
        {
        }
    }

    public class OpenFileRequest
    {
        public OpenFileRequest()
        {
        }

        public OpenFileRequest(string title, ReadOnlyFile file)
        {
            Title = title;
            File = file;
        }

        public string Title { get; set; }
        public ReadOnlyFile File { get; set; }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            // Only records the address. Xamarin.Essentials starts an Android view intent for it
            // instead.
            Phone.Opened.Add(uri.OriginalString);
            return Task.CompletedTask;
        }

        /// <summary>Hands the file to a viewer app; as on Android, a file that does not exist cannot be shared.</summary>
        public static Task OpenAsync(OpenFileRequest request)
        {
            if (request?.File == null || !System.IO.File.Exists(request.File.FullPath))
            {
                throw new FileNotFoundException("File not found", request?.File?.FullPath);
            }
            // Only records a file URI. Xamarin.Essentials hands the file to another app through
            // its file provider instead.
            Phone.Opened.Add("file://" + request.File.FullPath);
            return Task.CompletedTask;
        }
    }
}
