/*
 * Registers this renderer for CostumePicker so that, once the base PickerRenderer has built the
 * native Android picker in OnElementChanged, the picker's text is centered horizontally. If no
 * native control exists yet, the gravity is left unchanged.
 */
using Android.Runtime;
using seldeDor.Resources.layout.views.custom;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.Views;
using Android.Widget;
using seldeDor.utils;

[assembly: Xamarin.Forms.ExportRenderer(typeof(seldeDor.Resources.layout.views.custom.CostumePicker), typeof(seldeDor.Droid.Renderer.CostumePickerRenderer_Android))]

namespace seldeDor.Droid.Renderer {
    public class CostumePickerRenderer_Android : PickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Picker> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                Control.Gravity = GravityFlags.CenterHorizontal;
            }
        }
        public CostumePickerRenderer_Android(Context context) : base(context)
        {
        }
    }
}
