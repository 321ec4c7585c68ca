/*
 * Returns the status of a runtime permission and asks the user only if it is not already granted.
 * Both public methods share one generic helper.
 */
using System;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace seldeDor.utils
{
    /// <summary>
    /// Checks a runtime permission and asks the user for it when it is not granted yet.
    /// </summary>
    [Obsolete("Built on Plugin.Permissions; Xamarin.Essentials.Permissions takes its place.")]
    public static class CheckPermissions
    {
        public static Task<PermissionStatus> LocationPermissionAsync()
        {
            return CheckAndRequestAsync<LocationPermission>();
        }

        public static Task<PermissionStatus> StoragePermissionAsync()
        {
            return CheckAndRequestAsync<StoragePermission>();
        }

        private static async Task<PermissionStatus> CheckAndRequestAsync<T>() where T : BasePermission, new()
        {
            // Because of ConfigureAwait(false), the rest of the method may run off the calling
            // thread.
            PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync<T>().ConfigureAwait(false);
            if (status == PermissionStatus.Granted)
                return status;
            // The request result is returned as it comes back, so callers must still check for
            // Granted.
            return await CrossPermissions.Current.RequestPermissionAsync<T>().ConfigureAwait(false);
        }
    }
}
