// Stand-in for Mono.Android's Android.Content (ContentResolver with a small MediaStore,
// ContentValues, IntentFilter, flags), Android.Content.Res (assets, ColorStateList),
// Android.Database.ICursor, Android.Provider and Android.App.PendingIntent.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        SingleTop = 0x20000000
    }

    public enum FileCreationMode
    {
        Private = 0
    }

    public sealed class ContentValues : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Put(string key, string value) => values[key] = value;

        public void Put(string key, int value) => values[key] = value;

        public object Get(string key) => values.TryGetValue(key, out object v) ? v : null;

        public string GetAsString(string key) => Get(key)?.ToString();

        public ICollection<string> KeySet() => values.Keys;
    }

    public sealed class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();
        readonly List<string> dataTypes = new List<string>();

        public IntentFilter(string action)
        {
            actions.Add(action);
        }

        public IReadOnlyList<string> Actions => actions;

        public IReadOnlyList<string> DataTypes => dataTypes;

        public void AddAction(string action) => actions.Add(action);

        /// <summary>A MIME type the filter accepts ("*/*", "text/*" or exact).</summary>
        public void AddDataType(string type)
        {
            if (type == null || type.IndexOf('/') <= 0)
            {
                // Android throws IntentFilter.MalformedMimeTypeException here, while this stub
                // throws ArgumentException.
                throw new ArgumentException("Malformed MIME type: " + type);
            }
            dataTypes.Add(type);
        }

        public bool MatchesType(string type)
        {
            if (dataTypes.Count == 0)
            {
                return type == null;
            }
            foreach (string accepted in dataTypes)
            {
                if (accepted == "*/*" || accepted == type
                    || (type != null && accepted.EndsWith("/*", StringComparison.Ordinal) && type.StartsWith(accepted.Substring(0, accepted.Length - 1), StringComparison.Ordinal)))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// The phone's content resolver. It answers the MediaStore Downloads collection (entries whose
    /// files lie in the shared Download folder) and keeps what it inserted.
    /// </summary>
    public sealed class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();

        readonly Dictionary<string, Dictionary<string, object>> entries = new Dictionary<string, Dictionary<string, object>>();
        int nextId = 1000;

        ContentResolver()
        {
        }

        /// <summary>Adds an entry to a MediaStore collection; its file is named by the display name (plus the MIME type's extension).</summary>
        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            // Any other URI throws in this stub, whereas Android's resolver hands each URI to the
            // provider that owns it.
            if (!url.Equals(Android.Provider.MediaStore.Downloads.ExternalContentUri))
            {
                throw new ArgumentException("Unknown URL " + url);
            }
            lock (entries)
            {
                string display = values.GetAsString(Android.Provider.MediaStore.IMediaColumns.DisplayName) ?? "download";
                string mime = values.GetAsString(Android.Provider.MediaStore.IMediaColumns.MimeType);
                string extension = MimeExtension(mime);
                if (extension != null && !display.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                {
                    display += extension;
                }
                string folder = StandIn.Phone.ExternalFolder(Android.OS.Environment.DirectoryDownloads);
                string name = Path.GetFileNameWithoutExtension(display);
                string path = Path.Combine(folder, display);
                for (int n = 1; File.Exists(path); n++)
                {
                    path = Path.Combine(folder, name + " (" + n + ")" + Path.GetExtension(display));
                }
                File.WriteAllBytes(path, new byte[0]);
                var row = new Dictionary<string, object>();
                foreach (string key in values.KeySet())
                {
                    row[key] = values.Get(key);
                }
                row[Android.Provider.MediaStore.IMediaColumns.DisplayName] = Path.GetFileName(path);
                row[Android.Provider.MediaStore.MediaColumns.Data] = path;
                var uri = Android.Net.Uri.Parse(url + "/" + nextId++);
                entries[uri.ToString()] = row;
                return uri;
            }
        }

        static string MimeExtension(string mime)
        {
            switch (mime)
            {
                case "application/pdf": return ".pdf";
                case "image/jpeg": return ".jpg";
                case "image/png": return ".png";
                case "text/plain": return ".txt";
                default: return null;
            }
        }

        /// <summary>Writes the entry's file from its start.</summary>
        public Stream OpenOutputStream(Android.Net.Uri uri)
        {
            string path = Row(uri)?[Android.Provider.MediaStore.MediaColumns.Data] as string;
            if (path == null)
            {
                throw new Java.IO.FileNotFoundException("No entry for " + uri);
            }
            return new FileStream(path, FileMode.Create, FileAccess.Write);
        }

        /// <summary>The entry's columns named in the projection, or an empty cursor.</summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            Dictionary<string, object> row = Row(uri);
            // This stub ignores selection, selectionArgs and sortOrder, and it throws on a null
            // projection when the entry exists. Android filters and sorts the rows and treats a
            // null projection as all columns.
            return new Android.Database.ListCursor(projection, row == null ? null : Array.ConvertAll(projection, c => row.TryGetValue(c, out object v) ? v?.ToString() : null));
        }

        Dictionary<string, object> Row(Android.Net.Uri uri)
        {
            lock (entries)
            {
                return entries.TryGetValue(uri.ToString(), out var row) ? row : null;
            }
        }
    }
}

namespace Android.Content.Res
{
    /// <summary>The installed app's assets: the files below StandIn.Phone.AssetsFolder.</summary>
    public sealed class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();

        AssetManager()
        {
        }

        internal static string PathOf(string fileName)
        {
            string path = Path.Combine(StandIn.Phone.AssetsFolder, fileName.TrimStart('/'));
            if (!File.Exists(path))
            {
                throw new Java.IO.FileNotFoundException(fileName);
            }
            return path;
        }

        public Stream Open(string fileName) => File.OpenRead(PathOf(fileName));

        public AssetFileDescriptor OpenFd(string fileName)
        {
            string path = PathOf(fileName);
            return new AssetFileDescriptor(new Java.IO.FileDescriptor(path), 0, new FileInfo(path).Length);
        }
    }

    public sealed class AssetFileDescriptor : Java.Lang.Object
    {
        internal AssetFileDescriptor(Java.IO.FileDescriptor fileDescriptor, long startOffset, long length)
        {
            FileDescriptor = fileDescriptor;
            StartOffset = startOffset;
            Length = length;
        }

        public Java.IO.FileDescriptor FileDescriptor { get; }

        public long StartOffset { get; }

        public long Length { get; }

        /// <summary>Closes the descriptor (the stand-in holds no open file).</summary>
        public void Close()
        {
        }
    }

    public sealed class ColorStateList : Java.Lang.Object
    {
        ColorStateList(Android.Graphics.Color color)
        {
            DefaultColor = color;
        }

        public Android.Graphics.Color DefaultColor { get; }

        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(color);
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        int Count { get; }
        bool MoveToFirst();
        int GetColumnIndexOrThrow(string columnName);
        string GetString(int columnIndex);
        void Close();
    }

    /// <summary>A cursor over one row (or none).</summary>
    sealed class ListCursor : Java.Lang.Object, ICursor
    {
        readonly string[] columns;
        readonly string[] row;
        bool onRow;

        public ListCursor(string[] columns, string[] row)
        {
            this.columns = columns ?? new string[0];
            this.row = row;
        }

        public int Count => row == null ? 0 : 1;

        public bool MoveToFirst() => onRow = row != null;

        public int GetColumnIndexOrThrow(string columnName)
        {
            int index = Array.IndexOf(columns, columnName);
            if (index < 0)
            {
                // Android throws Java's IllegalArgumentException here, not
                // System.ArgumentException.
                throw new ArgumentException("column '" + columnName + "' does not exist");
            }
            return index;
        }

        public string GetString(int columnIndex)
        {
            if (!onRow)
            {
                // Android throws CursorIndexOutOfBoundsException with this message, while this
                // stub throws InvalidOperationException.
                throw new InvalidOperationException("Index -1 requested, with a size of " + Count);
            }
            return row[columnIndex];
        }

        public void Close()
        {
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            /// <summary>
            /// In this stub, GetString gives null for every setting name other than this one,
            /// unlike Android, which returns the stored value of the setting.
            /// </summary>
            public const string AndroidId = "android_id";

            /// <summary>A secure setting; the Android id is the phone's (StandIn.Phone.AndroidId).</summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name) => name == AndroidId ? StandIn.Phone.AndroidId : null;
        }
    }

    public static class MediaStore
    {
        public static class IMediaColumns
        {
            public const string Title = "title";
            public const string MimeType = "mime_type";
            public const string Size = "_size";
            public const string DisplayName = "_display_name";
        }

        public static class MediaColumns
        {
            [Obsolete("deprecated")]
            public const string Data = "_data";
        }

        public static class Downloads
        {
            public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/downloads");
        }
    }
}

namespace Android.App
{
    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x08000000,
        Immutable = 0x04000000,
        Mutable = 0x02000000
    }

    /// <summary>An intent the system may send later on the app's behalf (NFC dispatch, notifications).</summary>
    public sealed class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Android.Content.Context context, int requestCode, Android.Content.Intent intent, PendingIntentFlags flags)
        {
            Context = context;
            RequestCode = requestCode;
            Intent = intent;
            Flags = flags;
        }

        public Android.Content.Context Context { get; }
        public int RequestCode { get; }
        public Android.Content.Intent Intent { get; }
        public PendingIntentFlags Flags { get; }

        /// <summary>
        /// As Android 12+ does for an app targeting API 31 or later (StandIn.Phone.TargetSdkVersion),
        /// it refuses flags that say neither mutable nor immutable.
        /// </summary>
        public static PendingIntent GetActivity(Android.Content.Context context, int requestCode, Android.Content.Intent intent, PendingIntentFlags flags)
        {
            if ((int)Android.OS.Build.VERSION.SdkInt >= 31 && StandIn.Phone.TargetSdkVersion >= 31
                && (flags & (PendingIntentFlags.Immutable | PendingIntentFlags.Mutable)) == 0)
            {
                throw new ArgumentException(StandIn.Phone.PackageName + ": Targeting S+ (version 31 and above) requires that one of FLAG_IMMUTABLE or FLAG_MUTABLE be specified when creating a PendingIntent.");
            }
            return new PendingIntent(context, requestCode, intent, flags);
        }
    }
}
