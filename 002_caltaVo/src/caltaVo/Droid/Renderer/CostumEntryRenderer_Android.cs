/*
 * Android renderer for CostumeEntry that drives the native text field's colours from the element's
 * UnderlineColor. An UnderlineColor change sets the selection highlight colour. An IsFocused
 * change tints the background underline with UnderlineColor while focused and resets it on blur.
 * API 21 and above use BackgroundTintList, and older versions use a SrcAtop colour filter.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Widget;
using caltaVo.Resources.layout.views.custom;
using seldeDor.Droid;
using Java.Lang.Reflect;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AContent = Android.Content;
using AColor = Android.Graphics.Color;
using static Android.Graphics.ColorFilter;

[assembly: Xamarin.Forms.ExportRenderer(typeof(caltaVo.Resources.layout.views.custom.CostumeEntry), typeof(caltaVo.Droid.Renderer.CostumEntryRenderer_Android))]

namespace caltaVo.Droid.Renderer
{
    public class CostumEntryRenderer_Android : EntryRenderer
    {
        public CostumEntryRenderer_Android(AContent.Context context) : base(context) { }

        /// <summary>
        /// Load when the editing element is created
        /// </summary>
        /// <param name="e"></param>
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
        }

        //******************************************************************************
        /// <summary>
        /// Check for changes in the element
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            Entry element = (Entry)sender;
            // Throws InvalidCastException if the element is not a CostumeEntry.
            CostumeEntry costumeEntry = (CostumeEntry)this.Element;

            // Matching is by property-name string, so this must follow any renaming of the
            // bindable property.
            if (e != null && e.PropertyName == "UnderlineColor")
            {
                this.Control.SetHighlightColor(costumeEntry.UnderlineColor.ToAndroid());
            }

            // Runs on every focus change, both gaining and losing focus.
            if (e != null && e.PropertyName == "IsFocused")
            {
                if (element != null && element.IsFocused)
                {

                    // The colour is converted only in the focused branch, because the unfocused
                    // branch converts UnderlineColor itself on old APIs.
                    AColor primaryColor = CaltaVo_Android.ToAndroidColor(costumeEntry.UnderlineColor);
                    // BackgroundTintList needs API 21 (Lollipop). Earlier devices get a colour
                    // filter on the background drawable instead.
                    if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Lollipop)
                        Control.BackgroundTintList = ColorStateList.ValueOf(primaryColor);
                    else
                        Control.Background.SetColorFilter(primaryColor, PorterDuff.Mode.SrcAtop);
                }
                else
                {
                    // On blur at API 21 and above, the background tint takes whatever the
                    // foreground tint list holds. Below API 21, a PorterDuffColorFilter object
                    // carries UnderlineColor in SrcAtop mode.
                    if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Lollipop)
                        Control.BackgroundTintList = Control.ForegroundTintList;
                    else
                        Control.Background.SetColorFilter(new PorterDuffColorFilter(costumeEntry.UnderlineColor.ToAndroid(), PorterDuff.Mode.SrcAtop));
                }
            }
        }
    }
}
