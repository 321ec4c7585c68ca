/*
 * Renderer for CustomDatePicker. On first attach, it builds a GradientDrawable with a transparent
 * fill, a 25-pixel corner radius and a 3-pixel stroke in RGB (100, 100, 149).
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(caltaVo.Resources.layout.views.custom.CustomDatePicker), typeof(caltaVo.Droid.Renderer.CustomDatePicker_Android))]

namespace caltaVo.Droid.Renderer
{
    public class CustomDatePicker_Android : DatePickerRenderer
    {
        public CustomDatePicker_Android(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);

            // Runs only when an element is attached for the first time, not when one element
            // replaces another.
            if (e == null || (e.OldElement == null && e.NewElement != null))
            {
                // Style
                GradientDrawable gd = new GradientDrawable();
                gd.SetCornerRadius(25f);
                gd.SetColor(global::Android.Graphics.Color.Transparent);
                gd.SetStroke(3, global::Android.Graphics.Color.Rgb(100, 100, 149));
            }
        }
    }
}
