/*
 * Launches valreTo on Android as its launcher activity: OnCreate runs
 * CaltaVo_Android.Initilize_BeforeApp before Xamarin.Forms starts, loads an App given the intent's
 * server extra (null when there is no intent or no extra), then hands the activity, intent and
 * saved state to CaltaVo_Android. With SingleTop, a new intent for the running top instance
 * arrives in OnNewIntent and is passed on, as are permission results.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using seldeDor.Droid;

namespace valreTo.Droid
{
    [Activity(Label = "valreTo", MainLauncher = true, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            CaltaVo_Android.Initilize_BeforeApp();
            global::Xamarin.Forms.Forms.Init(this, bundle);
            LoadApplication(new App(Intent?.GetStringExtra(App.ServerExtra)));
            CaltaVo_Android.Initilize(this, Intent, bundle);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            CaltaVo_Android.OnNewIntent(intent);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            CaltaVo_Android.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
