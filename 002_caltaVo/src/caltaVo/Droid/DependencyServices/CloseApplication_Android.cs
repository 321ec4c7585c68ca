/*
 * Implements ICloseApplication for the Xamarin.Forms DependencyService by calling FinishAffinity
 * on the current activity, which finishes it and every activity below it in the same task.
 */
using Android.App;
using caltaVo.DependencyServices;
using seldeDor.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(caltaVo.Droid.DependencyServices.CloseApplication_Android))]

namespace caltaVo.Droid.DependencyServices
{
    public class CloseApplication_Android : ICloseApplication
    {
        public void CloseApplication()
        {
            // Throws if CurrentActivity is null.
            var activity = CaltaVo_Android.CurrentActivity;
            activity.FinishAffinity();
        }
    }
}
