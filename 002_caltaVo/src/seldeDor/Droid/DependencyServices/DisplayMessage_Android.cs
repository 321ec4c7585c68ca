/*
 * Shows the shared code's messages as Android toasts, long or short, on the application context.
 */
using seldeDor.DependencyServices;
using Android.Widget;
using Android.App;



[assembly: Xamarin.Forms.Dependency(typeof(seldeDor.Droid.DependencyServices.DisplayMessage_Android))]

namespace seldeDor.Droid.DependencyServices
{
  public class DisplayMessage_Android : IDisplayMessage
  {
    public void LongMessage(string message)
    {
      Toast.MakeText(Application.Context, message, ToastLength.Long).Show();
    }

    public void ShortMessage(string message)
    {
      Toast.MakeText(Application.Context, message, ToastLength.Short).Show();
    }
  }
}
