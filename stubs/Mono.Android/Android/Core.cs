// Stand-in for Mono.Android: the core of Android.App, Android.Content and Android.OS that the
// plugin stand-ins and the app build on. The phone behind it is StandIn.Phone.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.OS
{
    /// <summary>A key/value map handed between activities (extras, saved state).</summary>
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public bool IsEmpty => values.Count == 0;

        public ICollection<string> KeySet() => new List<string>(values.Keys);

        public bool ContainsKey(string key) => values.ContainsKey(key);

        public void PutString(string key, string value) => values[key] = value;

        public string GetString(string key) => values.TryGetValue(key, out object v) ? v as string : null;

        internal void PutObject(string key, object value) => values[key] = value;

        internal object GetObject(string key) => values.TryGetValue(key, out object v) ? v : null;
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual string PackageName => StandIn.Phone.PackageName;

        /// <summary>The phone's one content resolver (MediaStore, settings).</summary>
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;

        /// <summary>The installed app's assets (StandIn.Phone.AssetsFolder).</summary>
        public virtual Android.Content.Res.AssetManager Assets => Android.Content.Res.AssetManager.Instance;

        /// <summary>The app's private files folder (/data/user/0/PACKAGE/files).</summary>
        public virtual Java.IO.File FilesDir => new Java.IO.File(StandIn.Phone.AppDataFolder("files"));

        /// <summary>The app's private folder "app_NAME", created on first use.</summary>
        public virtual Java.IO.File GetDir(string name, FileCreationMode mode) => new Java.IO.File(StandIn.Phone.AppDataFolder("app_" + name));

        /// <summary>The app's folder on the external storage (Android/data/PACKAGE/files[/TYPE]), created on first use.</summary>
        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            string path = StandIn.Phone.ExternalFolder("Android", "data", StandIn.Phone.PackageFolderName, "files");
            if (!string.IsNullOrEmpty(type))
            {
                path = System.IO.Path.Combine(path, type);
                System.IO.Directory.CreateDirectory(path);
            }
            return new Java.IO.File(path);
        }

        /// <summary>Hands the intent to the system: another app opens it (recorded in StandIn.Phone.Opened).</summary>
        public virtual void StartActivity(Intent intent)
        {
            StandIn.Phone.Opened.Add(intent.DataString ?? intent.Action ?? intent.Component?.FullName);
        }

        /// <summary>
        /// Granted when the manifest declares the permission and, for a runtime (dangerous)
        /// permission, the user allowed it; Android grants declared normal permissions at install.
        /// </summary>
        public virtual Android.Content.PM.Permission CheckSelfPermission(string permission)
        {
            return StandIn.Phone.DeclaredPermissions.Contains(permission)
                && (StandIn.Phone.GrantedPermissions.Contains(permission) || StandIn.Phone.IsNormalPermission(permission))
                ? Android.Content.PM.Permission.Granted
                : Android.Content.PM.Permission.Denied;
        }

        public virtual Android.Content.PM.Permission CheckCallingOrSelfPermission(string permission) => CheckSelfPermission(permission);
    }

    public class ContextWrapper : Context
    {
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";

        Android.OS.Bundle extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public string Action { get; set; }

        /// <summary>The activity class the intent is addressed to, when built with (Context, Type).</summary>
        public Type Component { get; }

        public Android.Net.Uri Data { get; set; }

        public string DataString => Data?.ToString();

        /// <summary>The MIME type of the data.</summary>
        public string Type { get; set; }

        public ActivityFlags Flags { get; set; }

        public Android.OS.Bundle Extras => extras;

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        Android.OS.Bundle Bundle => extras ?? (extras = new Android.OS.Bundle());

        public Intent PutExtra(string name, string value)
        {
            Bundle.PutString(name, value);
            return this;
        }

        public Intent PutExtra(string name, Android.OS.IParcelable value)
        {
            Bundle.PutObject(name, value);
            return this;
        }

        public Intent PutExtra(string name, Android.OS.IParcelable[] value)
        {
            Bundle.PutObject(name, value);
            return this;
        }

        public Intent PutExtra(string name, byte[] value)
        {
            Bundle.PutObject(name, value);
            return this;
        }

        public string GetStringExtra(string name) => extras?.GetString(name);

        public Java.Lang.Object GetParcelableExtra(string name) => extras?.GetObject(name) as Java.Lang.Object;

        public Android.OS.IParcelable[] GetParcelableArrayExtra(string name) => extras?.GetObject(name) as Android.OS.IParcelable[];

        public bool HasExtra(string name) => extras != null && extras.ContainsKey(name);
    }
}

namespace Android.App
{
    public class Application : Android.Content.ContextWrapper
    {
        static Application context;

        /// <summary>The application's context; the phone has one application, the app under test.</summary>
        public static Android.Content.Context Context => context ?? (context = new Application());
    }

    public class Activity : Android.Content.ContextWrapper
    {
        Android.Views.Window window;

        public Android.Content.Intent Intent { get; set; }

        public Application Application => (Application)Android.App.Application.Context;

        /// <summary>The activity's window: its content view tree and status bar.</summary>
        public Android.Views.Window Window => window ?? (window = new Android.Views.Window(this));

        /// <summary>True once Finish or FinishAffinity was called.</summary>
        public bool IsFinishing { get; private set; }

        /// <summary>True once FinishAffinity was called (the activity and those below it in its task close).</summary>
        public bool FinishedAffinity { get; private set; }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnNewIntent(Android.Content.Intent intent)
        {
        }

        /// <summary>The back key: the activity finishes.</summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
        }

        public void Finish()
        {
            IsFinishing = true;
        }

        public void FinishAffinity()
        {
            FinishedAffinity = true;
            Finish();
        }

        /// <summary>The phone runs the app on one thread: the action runs at once.</summary>
        public void RunOnUiThread(Action action) => action();

        public void SetContentView(Android.Views.View view)
        {
            Android.Views.ViewGroup decor = (Android.Views.ViewGroup)Window.DecorView;
            decor.RemoveAllViews();
            decor.AddView(view);
        }

        /// <summary>
        /// Shows the permission dialog: the user's answer (StandIn.Phone.AllowsPermissionRequests)
        /// grants the declared permissions, and the result comes back through
        /// OnRequestPermissionsResult, as on a phone.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var results = new Android.Content.PM.Permission[permissions.Length];
            for (int i = 0; i < permissions.Length; i++)
            {
                if (StandIn.Phone.AllowsPermissionRequests && StandIn.Phone.DeclaredPermissions.Contains(permissions[i]))
                {
                    StandIn.Phone.GrantedPermissions.Add(permissions[i]);
                }
                results[i] = CheckSelfPermission(permissions[i]);
            }
            OnRequestPermissionsResult(requestCode, permissions, results);
        }

        // The system's calls into the activity (StandIn.Phone.Launch, SendIntent).
        internal void PerformCreate(Android.OS.Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            OnStart();
            OnResume();
        }

        internal void PerformNewIntent(Android.Content.Intent intent) => OnNewIntent(intent);
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a = 255)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color Transparent => new Color(0, 0, 0, 0);

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);

        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;

        public static implicit operator int(Color color) => color.ToArgb();

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    [Flags]
    public enum ConfigChanges
    {
        Locale = 0x4,
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }
}

namespace Android.App
{
    /// <summary>Declares an activity in the app's manifest; the launcher starts the one with MainLauncher.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }
}
