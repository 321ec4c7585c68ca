using Android.App;
using caltaVo.DependencyServices;
using seldeDor.Droid;

namespace caltaVo.Droid.DependencyServices
{
    public class CloseApplication_Android : ICloseApplication
    {
        public void CloseApplication()
        {
            // Throws if CurrentActivity is null or is not an Activity.
            var activity = (Activity)CaltaVo_Android.CurrentActivity;
            // Finishes this activity and every activity below it in the same task.
            activity.FinishAffinity();
        }
    }
}
