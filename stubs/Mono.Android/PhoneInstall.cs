// Stand-in: the phone's package installer. It reads the app's AndroidManifest.xml (package,
// label, versions, target API level, permissions) and its assets, as installing the APK does.
// Not part of Android's API; the device program and the tests use it.
using System.Xml.Linq;

namespace StandIn
{
    public static partial class Phone
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        /// <summary>Installs the app from its manifest and assets folder.</summary>
        public static void Install(string manifestFile, string assetsFolder)
        {
            XElement manifest = XDocument.Load(manifestFile).Root;
            PackageName = (string)manifest.Attribute("package") ?? string.Empty;
            VersionName = (string)manifest.Attribute(android + "versionName") ?? string.Empty;
            VersionCode = (string)manifest.Attribute(android + "versionCode") ?? string.Empty;
            AppLabel = (string)manifest.Element("application")?.Attribute(android + "label") ?? string.Empty;
            TargetSdkVersion = (int?)manifest.Element("uses-sdk")?.Attribute(android + "targetSdkVersion") ?? 0;
            AssetsFolder = assetsFolder;
            DeclaredPermissions.Clear();
            int sdk = (int)Android.OS.Build.VERSION.SdkInt;
            foreach (XElement permission in manifest.Elements("uses-permission"))
            {
                // A permission limited by maxSdkVersion is not requested on newer phones.
                int? maxSdk = (int?)permission.Attribute(android + "maxSdkVersion");
                if (maxSdk == null || sdk <= maxSdk)
                {
                    DeclaredPermissions.Add((string)permission.Attribute(android + "name"));
                }
            }
        }
    }
}
