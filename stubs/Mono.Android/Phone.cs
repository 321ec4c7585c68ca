// Stand-in: the state of the Android phone this machine does not have (data folder, screen,
// what the app showed or asked of the system). Not part of Android's API; the device program
// (stubs/Device) and the tests set and read it.
using System;
using System.IO;

namespace StandIn
{
    public static partial class Phone
    {
        static string dataRoot;

        /// <summary>Root folder of everything the phone stores (app files, preferences, downloads).</summary>
        public static string DataRoot
        {
            get
            {
                if (dataRoot == null)
                {
                    dataRoot = Path.Combine(Path.GetTempPath(), "caltaVo-phone");
                }
                Directory.CreateDirectory(dataRoot);
                return dataRoot;
            }
            set { dataRoot = value; }
        }

        /// <summary>The installed app's package, as its manifest names it (the device reads the manifest).</summary>
        public static string PackageName { get; set; } = string.Empty;
        public static string AppLabel { get; set; } = string.Empty;
        public static string VersionName { get; set; } = string.Empty;
        public static string VersionCode { get; set; } = string.Empty;

        /// <summary>Android release the phone runs ("13" for API level 33).</summary>
        public static string AndroidRelease { get; set; } = "13";

        /// <summary>Screen in pixels and its density (pixels per device-independent unit).</summary>
        public static int ScreenWidth { get; set; } = 1080;
        public static int ScreenHeight { get; set; } = 1920;
        public static double Density { get; set; } = 2.625;

        static bool online = true;

        /// <summary>Whether the phone has a network connection (Wi-Fi).</summary>
        public static bool Online
        {
            get { return online; }
            set
            {
                if (online != value)
                {
                    online = value;
                    OnlineChanged?.Invoke(null, EventArgs.Empty);
                }
            }
        }

        public static event EventHandler OnlineChanged;

        /// <summary>The last position the GPS reported, or null while it has no fix.</summary>
        public static GpsFix Location { get; set; }

        /// <summary>What the app handed to other apps (browser, mail, dialer, file viewer), in order.</summary>
        public static System.Collections.Generic.List<string> Opened { get; } = new System.Collections.Generic.List<string>();

        /// <summary>Permissions the app's manifest declares; Android never grants any other.</summary>
        public static System.Collections.Generic.HashSet<string> DeclaredPermissions { get; } = new System.Collections.Generic.HashSet<string>();

        /// <summary>Runtime permissions the user has granted so far.</summary>
        public static System.Collections.Generic.HashSet<string> GrantedPermissions { get; } = new System.Collections.Generic.HashSet<string>();

        /// <summary>What the user taps in the permission dialog: allow (true) or deny.</summary>
        public static bool AllowsPermissionRequests { get; set; } = true;

        /// <summary>A folder below the data root, created on first use.</summary>
        public static string Folder(params string[] parts)
        {
            string path = DataRoot;
            foreach (string part in parts)
            {
                path = Path.Combine(path, part);
            }
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public class GpsFix
    {
        public GpsFix(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Time = DateTimeOffset.UtcNow;
        }

        public double Latitude { get; }
        public double Longitude { get; }
        public DateTimeOffset Time { get; }
    }
}
