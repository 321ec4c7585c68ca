/*
 * Gives a device identifier that is worked out once per instance and then cached.
 */
using seldeDor.DependencyServices;
using System;

[assembly: Xamarin.Forms.Dependency(typeof(seldeDor.Droid.DependencyServices.IdentifierForDevice_Android))]

namespace seldeDor.Droid.DependencyServices
{
  public class IdentifierForDevice_Android : IIdentifierForDevice
  {
    string id = string.Empty;
    public string ID
    {
      get
      {
        // A non-blank cached value is returned at once, so the lookup runs only until it first
        // succeeds.
        if (!string.IsNullOrWhiteSpace(id))
          return id;
        id = global::Android.OS.Build.Serial;

        // Build.Serial is replaced by the Settings.Secure Android ID when it is blank, "unknown"
        // or "0".
        if (string.IsNullOrWhiteSpace(id) || id == "unknown" || id == "0")
        {
          try
          {
            global::Android.Content.Context context = global::Android.App.Application.Context;
            id = global::Android.Provider.Settings.Secure.GetString(context.ContentResolver, global::Android.Provider.Settings.Secure.AndroidId);
          }
          catch (Exception e)
          {
            // On failure only a warning is logged, and the weak serial value is still returned.
            global::Android.Util.Log.Warn("DeviceInfo", "Unable to get id: " + e.ToString());
          }
        }
        return id;
      }
    }

  }
}
