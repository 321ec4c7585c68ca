// Stand-in for Xamarin.Forms.Platform.Android's ContextExtensions: pixels to device-independent
// units by the phone's display density.
using AContext = Android.Content.Context;

namespace Xamarin.Forms.Platform.Android
{
    public static class ContextExtensions
    {
        public static double FromPixels(this AContext self, double pixels) => pixels / StandIn.Phone.Density;
    }
}
