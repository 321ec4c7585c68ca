/*
 * Android renderer for CostumeEditor that colours the native edit control from the element's
 * UnderlineColor. When UnderlineColor changes, the text-selection highlight takes that colour.
 * When focus changes, the background underline is tinted with UnderlineColor while focused and
 * reset when focus is lost. API 21 and above use BackgroundTintList, and older versions use a
 * SrcAtop colour filter on the background drawable.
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


[assembly: Xamarin.Forms.ExportRenderer(typeof(caltaVo.Resources.layout.views.custom.CostumeEditor), typeof(caltaVo.Droid.Renderer.CostumEditorRenderer_Android))]

namespace caltaVo.Droid.Renderer
{
    /// <summary>
    /// Registered by the ExportRenderer attribute above, so Xamarin.Forms creates one of these for
    /// each CostumeEditor it shows.
    /// </summary>
    public class CostumEditorRenderer_Android : EditorRenderer
    {
        public CostumEditorRenderer_Android(AContent.Context context) : base(context) { }

        /// <summary>
        /// Load when the editing element is created
        /// </summary>
        /// <param name="e"></param>
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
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
            // The base renderer handles the property first, so the tint changes below are applied
            // on top of its own updates.
            base.OnElementPropertyChanged(sender, e);
            Editor element = (Editor)sender;
            // The cast throws if the renderer is attached to a plain Editor rather than a
            // CostumeEditor.
            CostumeEditor costumeEditor = (CostumeEditor)this.Element;

            // Properties are matched by their string names, so renaming the bindable property on
            // CostumeEditor silently turns this branch off.
            if (e != null && e.PropertyName == "UnderlineColor")
            {
                // SetHighlightColor changes the colour of selected text, not the underline itself.
                this.Control.SetHighlightColor(costumeEditor.UnderlineColor.ToAndroid());
                // Reads the private mEditor field of the native control through Java reflection. A
                // throwaway TextView supplies the class object that declares the field.
                TextView textView = new TextView(Control.Context);

                // field in TextView, which allows to take its reference.
                Java.Lang.Class klass = textView.Class;
                Java.Lang.Reflect.Field field = klass.GetDeclaredField("mEditor");
                field.Accessible = true;
                Java.Lang.Object editor = field.Get(this.Control);
            }

            // Xamarin.Forms raises IsFocused each time the element gains or loses focus, so this
            // branch runs on both transitions.
            if (e != null && e.PropertyName == "IsFocused")
            {
                AColor primaryColor = CaltaVo_Android.ToAndroidColor(costumeEditor.UnderlineColor);
                if (element != null && element.IsFocused)
                {
                    // Lollipop is API 21, where BackgroundTintList first exists. Below that, the
                    // background drawable is tinted directly instead.
                    if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Lollipop)
                        Control.BackgroundTintList = ColorStateList.ValueOf(primaryColor);
                    else
                        Control.Background.SetColorFilter(primaryColor, PorterDuff.Mode.SrcAtop);
                }
                else
                {
                    // On API 21 and above, losing focus copies the foreground tint list into the
                    // background tint. Older versions reapply UnderlineColor as the filter.
                    if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Lollipop)
                        Control.BackgroundTintList = Control.ForegroundTintList;
                    else
                        Control.Background.SetColorFilter(costumeEditor.UnderlineColor.ToAndroid(), PorterDuff.Mode.SrcAtop);
                }
            }
        }
    }
}
