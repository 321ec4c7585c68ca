// Stand-in for Plugin.Permissions: runtime permission checks and requests, asked of the phone
// stand-in through the current activity, answered through OnRequestPermissionsResult.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content.PM;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    /// <summary>
    /// A check reports Granted only when the app context grants every Android permission behind the
    /// type. A request asks through Xamarin.Essentials' current activity, then waits for that
    /// activity to hand the user's answer to OnRequestPermissionsResult, using one pending task at
    /// a time.
    /// </summary>
    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new();
        Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new();
    }
}

namespace Plugin.Permissions
{
    public abstract class BasePermission
    {
        /// <summary>The Android permissions behind this one.</summary>
        protected internal abstract string[] AndroidPermissions { get; }
    }

    public class LocationPermission : BasePermission
    {
        protected internal override string[] AndroidPermissions => new[] { "android.permission.ACCESS_FINE_LOCATION" };
    }

    public class StoragePermission : BasePermission
    {
        protected internal override string[] AndroidPermissions => new[] { "android.permission.READ_EXTERNAL_STORAGE", "android.permission.WRITE_EXTERNAL_STORAGE" };
    }

    public class CameraPermission : BasePermission
    {
        protected internal override string[] AndroidPermissions => new[] { "android.permission.CAMERA" };
    }

    public static class CrossPermissions
    {
        public static IPermissions Current => PermissionsImplementation.Current;
    }

    public class PermissionsImplementation : IPermissions
    {
        const int RequestCode = 25;
        static readonly PermissionsImplementation current = new PermissionsImplementation();
        TaskCompletionSource<Dictionary<string, Permission>> pending;

        public static PermissionsImplementation Current => current;

        public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new()
        {
            return Task.FromResult(Status(new T().AndroidPermissions, null));
        }

        /// <summary>Asks the user through the current activity unless all are granted already.</summary>
        public async Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new()
        {
            string[] names = new T().AndroidPermissions;
            if (Status(names, null) == PermissionStatus.Granted)
            {
                return PermissionStatus.Granted;
            }
            Android.App.Activity activity = Xamarin.Essentials.Platform.CurrentActivity;
            if (activity == null)
            {
                return PermissionStatus.Unknown;
            }
            var tcs = new TaskCompletionSource<Dictionary<string, Permission>>(TaskCreationOptions.RunContinuationsAsynchronously);
            pending = tcs;
            activity.RequestPermissions(names, RequestCode);
            return Status(names, await tcs.Task.ConfigureAwait(false));
        }

        /// <summary>The activity hands on the user's answer here.</summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (requestCode != RequestCode || pending == null)
            {
                return;
            }
            var results = new Dictionary<string, Permission>();
            for (int i = 0; i < permissions.Length && i < grantResults.Length; i++)
            {
                results[permissions[i]] = grantResults[i];
            }
            TaskCompletionSource<Dictionary<string, Permission>> tcs = pending;
            pending = null;
            tcs.TrySetResult(results);
        }

        static PermissionStatus Status(string[] names, Dictionary<string, Permission> answered)
        {
            Android.Content.Context context = Android.App.Application.Context;
            foreach (string name in names)
            {
                Permission state = answered != null && answered.TryGetValue(name, out Permission p) ? p : context.CheckSelfPermission(name);
                if (state != Permission.Granted)
                {
                    return PermissionStatus.Denied;
                }
            }
            return PermissionStatus.Granted;
        }
    }
}
