/*
 * Android renderer for CustomSwitch that tints the thumb and track from the element's colours.
 * When the switch is on, both use SwitchThumbColor, and when it is off, both use SwitchOffColor.
 * The thumb uses Multiply and the track uses SrcAtop. The tint is applied on attach and again
 * whenever SwitchThumbColor, IsToggled or Renderer changes.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using caltaVo.Resources.layout.views.custom;
using seldeDor.Droid;
using Java.Lang.Reflect;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AContent = Android.Content;

[assembly: Xamarin.Forms.ExportRenderer(typeof(caltaVo.Resources.layout.views.custom.CustomSwitch), typeof(caltaVo.Droid.Renderer.CustomSwitchRenderer_Android))]

namespace caltaVo.Droid.Renderer
{
    public class CustomSwitchRenderer_Android : SwitchRenderer
    {
        /// <summary>
        /// Same object as Element after attach. OnCheckedChange reads the colours from here, but
        /// reads the on/off state from Element.
        /// </summary>
        CustomSwitch custom_switch;

        public CustomSwitchRenderer_Android(AContent.Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Switch> e)
        {
            base.OnElementChanged(e);

            if (e == null || e.NewElement != null)
            {
                // Keeps the element for later property changes. Those handlers rely on it being
                // set on each attach.
                custom_switch = (CustomSwitch)this.Element;

                // The thumb is tinted with SwitchThumbColor straight away, even before the on/off
                // state is checked.
                Control.ThumbDrawable.SetColorFilter(custom_switch.SwitchThumbColor.ToAndroid(), PorterDuff.Mode.Multiply);

                // On JellyBean (API 16) and above, the state-specific tint replaces the initial
                // thumb tint and also colours the track.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
                {
                    OnCheckedChange();
                }
            }

        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {


            // The three property names are handled the same way, by recomputing both tints from
            // the current state.
            if (e is not null)
            {
                if (e.PropertyName == "SwitchThumbColor")
                {
                    OnCheckedChange();
                }
                else if (e.PropertyName == "IsToggled")
                {
                    OnCheckedChange();
                }
                else if (e.PropertyName == "Renderer")
                {
                    OnCheckedChange();
                }
            }

            // The tints are applied before the base renderer processes the change.
            base.OnElementPropertyChanged(sender, e);
        }
        //*************************************************************************
        /// <summary>
        /// Change colour if switch set switch to another state
        /// </summary>
        private void OnCheckedChange()
        {
            if (this.Element is CustomSwitch switchView)
            {
                // Multiply blends the thumb with the colour, so a white thumb takes the colour
                // exactly. SrcAtop paints the colour over the track's visible pixels.
                if (switchView.IsToggled)
                {
                    Control.ThumbDrawable.SetColorFilter(custom_switch.SwitchThumbColor.ToAndroid(), PorterDuff.Mode.Multiply);
                    Control.TrackDrawable.SetColorFilter(custom_switch.SwitchThumbColor.ToAndroid(), PorterDuff.Mode.SrcAtop);
                }
                else
                {
                    Control.ThumbDrawable.SetColorFilter(custom_switch.SwitchOffColor.ToAndroid(), PorterDuff.Mode.Multiply);
                    Control.TrackDrawable.SetColorFilter(custom_switch.SwitchOffColor.ToAndroid(), PorterDuff.Mode.SrcAtop);
                }
            }
        }
    }
}
