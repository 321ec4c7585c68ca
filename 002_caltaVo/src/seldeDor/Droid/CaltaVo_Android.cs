using System;
using System.Net;
using System.Net.Security;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Java.Lang;
using Java.Net;
using Plugin.FirebasePushNotification;
using Plugin.Permissions;
using Xamarin.Forms;
using caltaVo;
using caltaVo.API;
using seldeDor.ErrorManagment;
using Thread = Java.Lang.Thread;
using Exception = System.Exception;

namespace seldeDor.Droid
{
    /// <summary>
    /// Static entry points that the Android activity calls to set up plugins, exception logging and
    /// push notifications. It keeps the current activity and the handlers it registered, so a
    /// repeated call can detach them first.
    /// </summary>
    public static class CaltaVo_Android
    {
        public static event System.EventHandler<Intent> NewIntent;
        public static Android.App.Activity CurrentActivity { get; private set; }
        static System.ComponentModel.PropertyChangedEventHandler colorsChanged;
        static FirebasePushNotificationResponseEventHandler notificationOpened;

        /// <summary>
        /// Die Methode sollte im OnCreate Method  von der Klasse MainActivity aufgerufn werden.
        /// Initialisert handler für unbehandelte ausnahmen
        /// </summary>
        public static void Initilize_BeforeApp()
        {
            //Handle exceptions thrown on main/UI thread
            AppDomain.CurrentDomain.UnhandledException -= UnhandledExceptionEventHandler;
            // Each handler is removed before it is added, so only one subscription remains when
            // this runs again, for example after the activity is recreated. The same applies to
            // the two handlers below.
            AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionEventHandler;
            //To handle exceptions thrown on Task
            TaskScheduler.UnobservedTaskException -= TaskSchedulerOnUnobservedTaskException;
            TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;

            //To handle exceptions thrown on native android code
            AndroidEnvironment.UnhandledExceptionRaiser -= HandleAndroidException;
            AndroidEnvironment.UnhandledExceptionRaiser += HandleAndroidException;

            // This replaces the Java default handler for threads that have no handler of their
            // own. The replacement only logs and does not pass the throwable on.
            Java.Lang.Thread.DefaultUncaughtExceptionHandler = new UncaughtExceptionHandler();
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
            {
                ServicePointManager.ServerCertificateValidationCallback += (o, cert, chain, errors) => errors == SslPolicyErrors.None;
            }

            // Only certificates without policy errors are accepted
            ServicePointManager.ServerCertificateValidationCallback += (o, cert, chain, errors) => errors == SslPolicyErrors.None;

            //Renderer For Browser Window
            FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);
            CarouselView.FormsPlugin.Droid.CarouselViewRenderer.Init();
        }

        /// <summary>
        /// Call this after Initilize_BeforeApp. A PushIcon of -1 means no icon was given. Any
        /// failure is logged and rethrown, wrapped, with the class name as the message.
        /// </summary>
        public static void Initilize(Activity activity, Intent intent, Bundle savedInstanceState, int PushIcon = -1) {

          
            try
            {

                //Diese Methode initilisiert das Essentials Plugin momentan Location und Share Plugin
                Xamarin.Essentials.Platform.Init(activity, savedInstanceState);
                // Stored so that OnNewIntent can pass it as the sender and to ProcessIntent. It is
                // stored even when activity is null.
                CurrentActivity = activity;

                //for Build 21 und höher
                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop && activity != null)
                {
                    // Status bar colours need API 21. When no activity is given, this step is
                    // skipped.
                    activity.Window.SetStatusBarColor(ToAndroidColor(caltaVo.CaltaVo.Settings.Colors.AndroidStatusBarColor));
                }

                //Die Farben werden gesetzt wenn sie sich ändern
                caltaVo.CaltaVo.Settings.Colors.PropertyChanged -= colorsChanged;
                // The old handler was removed above and the field is replaced here, so only the
                // handler from the latest call stays attached. It uses the activity of that call.
                colorsChanged = (object sender, System.ComponentModel.PropertyChangedEventArgs args) => {
                    if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                    {
                        // PropertyChanged may be raised off the UI thread, and window changes have
                        // to run on the main thread.
                        Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                        {
                            // The colour is read when the change is applied, not when the handler
                            // is created, so the newest value is used.
                            var c = caltaVo.CaltaVo.Settings.Colors.AndroidStatusBarColor;
                            activity.Window.SetStatusBarColor(ToAndroidColor(c));
                        });
                    }
                };
                caltaVo.CaltaVo.Settings.Colors.PropertyChanged += colorsChanged;

                ZXing.Net.Mobile.Forms.Android.Platform.Init();

                //Aktiviert den ZXing Client der zum Erkennen der Kameraansicht der Barcodes verwendet wird
                if (activity != null) { 
                   ZXing.Mobile.MobileBarcodeScanner.Initialize(activity.Application);
                }

                //Bei Android Version 26 oder höher wird der Kanal benötigt über den der Notification Service kommuniziert. Mehrere Kanäle jeder hat andere Einstellungen z.B Ton oder Banner füreine Oberste Notification. General ist der Standart Kanal
                if(Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    // Notification channels exist from API 26 on. Below that, these settings are
                    // never set.
                    FirebasePushNotificationManager.DefaultNotificationChannelId = "FirebasePushNotificationChannel";
                    FirebasePushNotificationManager.DefaultNotificationChannelName = "General";
                }
                    
                // With the default of -1, the plugin keeps its own icon and colour.
                if (PushIcon != -1) {
                    //Setting Up Default Accent Colors und Drawables for Push Notifications
                     FirebasePushNotificationManager.IconResource = PushIcon;
                    if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                    {
                        // MainColor has channels from 0 to 1, which ToAndroidColor converts.
                        FirebasePushNotificationManager.Color = ToAndroidColor(caltaVo.CaltaVo.Settings.Colors.MainColor);
                    }
                }

               
                 //Initilisierung der Firebase Verbindung für Push Notifications
                 FirebasePushNotificationManager.Initialize(activity, false, true, true);
                 // Handles a notification that started the activity. OnNewIntent does the same for
                 // intents that arrive later.
                 FirebasePushNotificationManager.ProcessIntent(activity, intent, true);

                //Handle Notification Response
                 CrossFirebasePushNotification.Current.OnNotificationOpened -= notificationOpened;
                 // Same detach, replace and attach pattern as colorsChanged, so there is exactly
                 // one subscriber.
                 notificationOpened = (object sender, FirebasePushNotificationResponseEventArgs args) => {
                     //Notification angeklickt Event wird in der CaltaVo.cs ausgelöst
                     ApiAppPush.RegisterPushMessageOpened(args);
                 };
                 CrossFirebasePushNotification.Current.OnNotificationOpened += notificationOpened;
            }
            catch (Exception e)
            {
                //Exception Wird geloggt
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e);
                // The original exception stays available as InnerException.
                throw new Exception(nameof(CaltaVo_Android), e);
            }
            
        }

        //Wird in der MainActivity Klasse beim OnNewIntent Methode ausgeführt
        public static void OnNewIntent(Intent intent)
        {
            // Subscribers get the stored activity as the sender. It stays null until Initilize has
            // run.
            NewIntent?.Invoke(CurrentActivity, intent);

            //getInitialNotification is deprecirated as new open Home which takes previous one so getInitialNotification on Resolve not reliable in onResume method, its good in OnCreate and OnNewInent method
            FirebasePushNotificationManager.ProcessIntent(CurrentActivity, intent, true);
        }

        /// <summary>
        /// Call this from the activity's OnRequestPermissionsResult. Both plugins need the result
        /// to finish their pending permission requests.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>Handle exceptions thrown on main/UI thread</summary>
        static void UnhandledExceptionEventHandler(object sender, System.UnhandledExceptionEventArgs args)
        {
            // ExceptionObject need not be a System.Exception. In that case only its type and
            // whether the process is terminating are logged.
            if (args.ExceptionObject is Exception e)
            {
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e);
            }
            else {
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, args.ExceptionObject.GetType().ToString()+" IsTerminating"+ args.IsTerminating.ToString());
            }
        }

        /// <summary>Handle exceptions thrown on Task</summary>
        private static void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
        {
            // Logged twice: once as the original, and once wrapped with this handler's name so the
            // log shows where it came from. SetObserved is never called.
            var newExc = new Exception(nameof(TaskSchedulerOnUnobservedTaskException), unobservedTaskExceptionEventArgs.Exception);

            ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, unobservedTaskExceptionEventArgs.Exception);
            ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, newExc);
        }

        /// <summary>Handle exceptions thrown on native code</summary>
        static void HandleAndroidException(object sender, Android.Runtime.RaiseThrowableEventArgs raiseThrowableEventArgs)
        {
            // Marking it handled tells the Android runtime not to raise it further. Only the
            // message and stack trace text are logged.
            raiseThrowableEventArgs.Handled = true;
            ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, raiseThrowableEventArgs.Exception.Message + " " + raiseThrowableEventArgs.Exception.StackTrace);
        }

        /// <summary>
        /// Forms channels run from 0 to 1 and are scaled to 0–255 and truncated, so 0.5 becomes
        /// 127. Alpha is dropped, so the result is always opaque.
        /// </summary>
        public static global::Android.Graphics.Color ToAndroidColor(Xamarin.Forms.Color xColor)
        {
            var R = xColor.R;
            var G = xColor.G;
            var B = xColor.B;

            return global::Android.Graphics.Color.Rgb((int)(255.0 * R), (int)(255.0 * G), (int)(255.0 * B));
        }

        /// <summary>
        /// Installed as the Java default uncaught exception handler. It writes to the console and
        /// the logger and does nothing else.
        /// </summary>
        private class UncaughtExceptionHandler : Java.Lang.Object, Thread.IUncaughtExceptionHandler
        {
            //Handles any unhandled things happening on Android
            public void UncaughtException(Thread t, Throwable e)
            {
                System.Console.WriteLine("Thread : " + t.Name + " - Threw : " + e.Message + " " + e.StackTrace);
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e);
            }
        }
    }
}
