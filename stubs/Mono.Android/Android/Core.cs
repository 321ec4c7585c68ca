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

        /// <summary>Granted when the manifest declares the permission and the user allowed it.</summary>
        public virtual Android.Content.PM.Permission CheckSelfPermission(string permission)
        {
            return StandIn.Phone.DeclaredPermissions.Contains(permission) && StandIn.Phone.GrantedPermissions.Contains(permission)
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
        Android.OS.Bundle extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public string Action { get; set; }

        /// <summary>The activity class the intent is addressed to, when built with (Context, Type).</summary>
        public Type Component { get; }

        public Android.OS.Bundle Extras => extras;

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            (extras ?? (extras = new Android.OS.Bundle())).PutString(name, value);
            return this;
        }

        public string GetStringExtra(string name) => extras?.GetString(name);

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
        public Android.Content.Intent Intent { get; set; }

        public Application Application => (Application)Android.App.Application.Context;

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        protected virtual void OnNewIntent(Android.Content.Intent intent)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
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
