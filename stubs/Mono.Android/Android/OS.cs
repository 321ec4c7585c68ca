// Stand-in for Mono.Android's Android.OS (Build, Environment, Message, IParcelable),
// Android.Net.Uri, Android.Util.Log, Android.Annotation and Android.Manifest.
using System;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        JellyBean = 16,
        JellyBeanMr1 = 17,
        JellyBeanMr2 = 18,
        Kitkat = 19,
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
        SV2 = 32,
        Tiramisu = 33
    }

    public static class Build
    {
        /// <summary>The hardware serial; Android 8+ reports "unknown" to apps.</summary>
        public static string Serial { get; set; } = "unknown";

        public static class VERSION
        {
            /// <summary>The phone's API level (33, Android 13); settable for the older branches.</summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Tiramisu;
        }
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        /// <summary>The shared storage (/storage/emulated/0).</summary>
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(StandIn.Phone.ExternalFolder());

        /// <summary>A public folder of the shared storage, such as Download (not created).</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(ExternalStorageDirectory, type);
    }

    /// <summary>A message of a handler (opaque here).</summary>
    public sealed class Message : Java.Lang.Object
    {
    }

    /// <summary>An object that can travel in an intent.</summary>
    public interface IParcelable
    {
    }
}

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString) => new StringUri(uriString);

        public abstract string Scheme { get; }

        public abstract string LastPathSegment { get; }

        public abstract override string ToString();

        public override bool Equals(object obj) => obj is Uri other && other.ToString() == ToString();

        public override int GetHashCode() => ToString().GetHashCode();

        sealed class StringUri : Uri
        {
            readonly string text;

            public StringUri(string text)
            {
                // Null becomes an empty URI here; Android's Uri.parse throws NullPointerException
                // for null.
                this.text = text ?? string.Empty;
            }

            public override string Scheme
            {
                get
                {
                    int colon = text.IndexOf(':');
                    return colon > 0 ? text.Substring(0, colon) : null;
                }
            }

            public override string LastPathSegment
            {
                get
                {
                    string path = text;
                    int cut = path.IndexOfAny(new[] { '?', '#' });
                    if (cut >= 0)
                    {
                        path = path.Substring(0, cut);
                    }
                    path = path.TrimEnd('/');
                    int slash = path.LastIndexOf('/');
                    return slash >= 0 && slash < path.Length - 1 ? path.Substring(slash + 1) : null;
                }
            }

            public override string ToString() => text;
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>Writes a warning to the phone's log (StandIn.Phone.LogLines).</summary>
        public static int Warn(string tag, string msg)
        {
            string line = "W/" + tag + ": " + msg;
            lock (StandIn.Phone.LogLines)
            {
                StandIn.Phone.LogLines.Add(line);
            }
            return line.Length;
        }
    }
}

namespace Android.Annotation
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class TargetApiAttribute : Attribute
    {
        public int Value { get; set; }
    }
}

namespace Android
{
    public sealed class Manifest
    {
        public static class Permission
        {
            public const string Nfc = "android.permission.NFC";
        }
    }
}
