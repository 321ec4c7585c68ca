// Stand-in: more of the state of the Android phone this machine does not have (app folders,
// assets of the installed app, toasts and log shown, NFC, media played, the activity in front)
// and the system's deliveries into the app (launch, intents, back key, a finger tap, an NFC
// tag). Not part of Android's API; the device program (stubs/Device) and the tests use it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Nfc;
using Android.Views;

namespace StandIn
{
    public static partial class Phone
    {
        static string assetsFolder;
        static string androidId;
        static string androidIdRoot;

        /// <summary>The texts of the toasts shown, in order.</summary>
        public static List<string> Toasts { get; } = new List<string>();

        /// <summary>Lines written to the phone's log (Android.Util.Log), in order.</summary>
        public static List<string> LogLines { get; } = new List<string>();

        /// <summary>The installed app's assets folder (its APK's assets); by default DataRoot/assets.</summary>
        public static string AssetsFolder
        {
            get { return assetsFolder ?? Folder("assets"); }
            set { assetsFolder = value; }
        }

        /// <summary>The target API level of the installed app's manifest (0 when not known).</summary>
        public static int TargetSdkVersion { get; set; }

        /// <summary>The folder name of the installed package ("app" while PackageName is empty).</summary>
        public static string PackageFolderName => string.IsNullOrEmpty(PackageName) ? "app" : PackageName;

        /// <summary>A folder of the app's private storage (/data/user/0/PACKAGE/...), created on first use.</summary>
        public static string AppDataFolder(params string[] parts) => Folder(new[] { "data", "user", "0", PackageFolderName }.Concat(parts).ToArray());

        /// <summary>A folder of the shared storage (/storage/emulated/0/...), created on first use.</summary>
        public static string ExternalFolder(params string[] parts) => Folder(new[] { "storage", "emulated", "0" }.Concat(parts).ToArray());

        /// <summary>The Android id (Settings.Secure): made once per data root and kept there; settable.</summary>
        public static string AndroidId
        {
            get
            {
                if (androidId == null || androidIdRoot != DataRoot)
                {
                    androidIdRoot = DataRoot;
                    string file = Path.Combine(Folder("system"), "android_id");
                    if (!File.Exists(file))
                    {
                        File.WriteAllText(file, Guid.NewGuid().ToString("N").Substring(0, 16));
                    }
                    androidId = File.ReadAllText(file).Trim();
                }
                return androidId;
            }
            set
            {
                androidId = value;
                androidIdRoot = DataRoot;
            }
        }

        static readonly HashSet<string> normalPermissions = new HashSet<string>
        {
            "android.permission.INTERNET",
            "android.permission.ACCESS_NETWORK_STATE",
            "android.permission.ACCESS_WIFI_STATE",
            "android.permission.NFC",
            "android.permission.VIBRATE",
            "android.permission.WAKE_LOCK",
            "android.permission.RECEIVE_BOOT_COMPLETED",
            "android.permission.FOREGROUND_SERVICE"
        };

        /// <summary>Whether Android grants the permission at install (a normal, not a runtime permission).</summary>
        public static bool IsNormalPermission(string permission) => normalPermissions.Contains(permission);

        // Activities

        /// <summary>The activity in front (the one launched last).</summary>
        public static Activity ForegroundActivity { get; private set; }

        /// <summary>Starts the activity as the launcher does: creates it with the intent, then OnCreate, OnStart, OnResume.</summary>
        public static Activity Launch(Type activityType, Intent intent = null)
        {
            // The app's process runs with HOME at its files folder, as Xamarin.Android sets it, so
            // .NET's special folders (LocalApplicationData, MyDocuments) lie in its private storage.
            string home = AppDataFolder("files");
            Directory.CreateDirectory(Path.Combine(home, ".local", "share"));
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            System.Environment.SetEnvironmentVariable("HOME", home);
            var activity = (Activity)Activator.CreateInstance(activityType);
            activity.Intent = intent ?? new Intent(Intent.ActionMain);
            ForegroundActivity = activity;
            activity.PerformCreate(null);
            return activity;
        }

        /// <summary>Delivers an intent to the activity in front (a single-top activity gets it through OnNewIntent).</summary>
        public static void SendIntent(Intent intent) => ForegroundActivity.PerformNewIntent(intent);

        /// <summary>The back key: closes a screen shown over the app, else the activity in front gets OnBackPressed. False when nothing took it.</summary>
        public static bool Back()
        {
            if (BackOnTopScreen())
            {
                return true;
            }
            Activity activity = ForegroundActivity;
            if (activity == null || activity.IsFinishing)
            {
                return false;
            }
            activity.OnBackPressed();
            return true;
        }

        /// <summary>
        /// A finger taps the middle of the view: down and up go to the view, and while a view does
        /// not take the touch it goes on to its parent, as Android delivers it. False when the
        /// view is hidden or no view took the touch.
        /// </summary>
        public static bool Tap(View view)
        {
            for (View v = view; v != null; v = v.Parent as View)
            {
                if (v.Visibility != ViewStates.Visible)
                {
                    return false;
                }
            }
            long now = Environment.TickCount;
            for (View v = view; v != null; v = v.Parent as View)
            {
                float x = v.Width / 2f;
                float y = v.Height / 2f;
                if (v.DispatchTouchEvent(MotionEvent.Obtain(now, now, MotionEventActions.Down, x, y, MetaKeyStates.None)))
                {
                    v.DispatchTouchEvent(MotionEvent.Obtain(now, now + 80, MotionEventActions.Up, x, y, MetaKeyStates.None));
                    return true;
                }
            }
            return false;
        }

        /// <summary>An exception reached Android's native side unhandled; true when the app's handler handled it.</summary>
        public static bool RaiseJavaException(Exception e) => Android.Runtime.AndroidEnvironment.RaiseUnhandled(e);

        // NFC

        /// <summary>Whether the phone has an NFC adapter.</summary>
        public static bool NfcPresent { get; set; } = true;

        /// <summary>Whether NFC is switched on in the settings.</summary>
        public static bool NfcEnabled { get; set; } = true;

        /// <summary>The foreground dispatch the app has enabled, or null.</summary>
        public static NfcForegroundDispatch NfcDispatch { get; internal set; }

        /// <summary>A tag with the id and technologies (Java names such as "android.nfc.tech.Ndef").</summary>
        public static Tag CreateTag(byte[] id, params string[] techList) => new Tag(id, techList);

        /// <summary>
        /// A tag (with an NDEF message, or null) is held to the phone. With NFC on and a foreground
        /// dispatch that matches, the activity gets the NDEF, tech or tag intent through
        /// OnNewIntent; returns whether the app got it.
        /// </summary>
        public static bool HoldNfcTag(byte[] id, NdefMessage message)
        {
            NfcForegroundDispatch dispatch = NfcDispatch;
            if (!NfcPresent || !NfcEnabled || dispatch == null)
            {
                return false;
            }
            string[] techs = message == null
                ? new[] { "android.nfc.tech.NfcA" }
                : new[] { "android.nfc.tech.NfcA", "android.nfc.tech.Ndef" };
            Tag tag = CreateTag(id, techs);
            string type = message?.GetRecords()[0].ToMimeType();
            string action = null;
            if (dispatch.Filters == null && dispatch.TechLists == null)
            {
                action = NfcAdapter.ActionTagDiscovered;
            }
            else if (message != null && dispatch.Filters != null
                && dispatch.Filters.Any(f => f.Actions.Contains(NfcAdapter.ActionNdefDiscovered) && f.MatchesType(type)))
            {
                action = NfcAdapter.ActionNdefDiscovered;
            }
            else if (dispatch.TechLists != null && dispatch.TechLists.Any(list => list.All(techs.Contains)))
            {
                action = NfcAdapter.ActionTechDiscovered;
            }
            else if (dispatch.Filters != null && dispatch.Filters.Any(f => f.Actions.Contains(NfcAdapter.ActionTagDiscovered)))
            {
                action = NfcAdapter.ActionTagDiscovered;
            }
            if (action == null)
            {
                return false;
            }
            var intent = new Intent(action);
            if (action == NfcAdapter.ActionNdefDiscovered)
            {
                intent.SetType(type);
            }
            intent.PutExtra(NfcAdapter.ExtraTag, tag);
            intent.PutExtra(NfcAdapter.ExtraId, id);
            if (message != null)
            {
                intent.PutExtra(NfcAdapter.ExtraNdefMessages, new Android.OS.IParcelable[] { message });
            }
            dispatch.Activity.PerformNewIntent(intent);
            return true;
        }

        // Media

        /// <summary>The files the app's media players started, in order.</summary>
        public static List<string> MediaPlayed { get; } = new List<string>();

        /// <summary>The clips playing now come to their end (their players report Completion).</summary>
        public static void FinishMedia()
        {
            Android.Media.MediaPlayer[] playing;
            lock (Android.Media.MediaPlayer.Playing)
            {
                playing = Android.Media.MediaPlayer.Playing.ToArray();
            }
            foreach (var player in playing)
            {
                player.Complete();
            }
        }
    }

    /// <summary>What the app asked of NFC foreground dispatch.</summary>
    public sealed class NfcForegroundDispatch
    {
        internal NfcForegroundDispatch(Activity activity, PendingIntent intent, IntentFilter[] filters, string[][] techLists)
        {
            Activity = activity;
            Intent = intent;
            Filters = filters;
            TechLists = techLists;
        }

        public Activity Activity { get; }
        public PendingIntent Intent { get; }
        public IntentFilter[] Filters { get; }
        public string[][] TechLists { get; }
    }
}
