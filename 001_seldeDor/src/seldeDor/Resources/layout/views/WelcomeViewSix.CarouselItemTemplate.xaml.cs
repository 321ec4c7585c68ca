/*
 * Builds, in code, the view for one carousel item: a single-cell grid with two stacked cached
 * images and a tap handler. The bottom image fills the cell from the item's Image property, and
 * the top image is fitted over it from ImageOverlay. Both are resolved through bindings against
 * whatever BindingContext the carousel gives each item. A tap anywhere on the grid goes to
 * OnImageNameTapped.
 */
using System;
using System.Threading;
using caltaVo.Resources.layout.views.custom;
using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
#pragma warning disable XF0002 // Type cannot be resolved
namespace seldeDor.Resources.layout.views
{
    public partial class WelcomeViewSix : ContentView
    {
        /// <summary>
        /// Each call creates new elements, so every carousel item gets its own grid, images and
        /// recognizer rather than sharing them.
        /// </summary>
        private object LoadDataTemplate() {
            Xamarin.Forms.TapGestureRecognizer tapGesture;
            // Each RegisterSourceInfo call ties an element to a source position in the XAML file
            // for diagnostics tooling; it has no effect on layout.
            Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(tapGesture = new Xamarin.Forms.TapGestureRecognizer(), new System.Uri(("Resources\\layout\\views\\StartPage\\WelcomeViewSix.xaml" + ";assembly=" + "caltaVo"), System.UriKind.RelativeOrAbsolute), 83, 38);
            Xamarin.Forms.Xaml.BindingExtension imageBinding;
            Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(imageBinding = new Xamarin.Forms.Xaml.BindingExtension(), new System.Uri(("Resources\\layout\\views\\StartPage\\WelcomeViewSix.xaml" + ";assembly=" + "caltaVo"), System.UriKind.RelativeOrAbsolute), 69, 37);
            FFImageLoading.Forms.CachedImage headerImage;
            Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(headerImage = new FFImageLoading.Forms.CachedImage(), new System.Uri(("Resources\\layout\\views\\StartPage\\WelcomeViewSix.xaml" + ";assembly=" + "caltaVo"), System.UriKind.RelativeOrAbsolute), 65, 34);
            Xamarin.Forms.Xaml.BindingExtension overlayBinding;
            Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(overlayBinding = new Xamarin.Forms.Xaml.BindingExtension(), new System.Uri(("Resources\\layout\\views\\StartPage\\WelcomeViewSix.xaml" + ";assembly=" + "caltaVo"), System.UriKind.RelativeOrAbsolute), 78, 37);
            FFImageLoading.Forms.CachedImage overlayImage;
            Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(overlayImage = new FFImageLoading.Forms.CachedImage(), new System.Uri(("Resources\\layout\\views\\StartPage\\WelcomeViewSix.xaml" + ";assembly=" + "caltaVo"), System.UriKind.RelativeOrAbsolute), 74, 34);
            Xamarin.Forms.Grid grid;
            Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(grid = new Xamarin.Forms.Grid(), new System.Uri(("Resources\\layout\\views\\StartPage\\WelcomeViewSix.xaml" + ";assembly=" + "caltaVo"), System.UriKind.RelativeOrAbsolute), 64, 30);
            // The name scope is attached to this grid, so the two registered names resolve only
            // within one item's tree and repeated items do not clash.
            Xamarin.Forms.Internals.NameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(grid, nameScope);
            ((Xamarin.Forms.Internals.INameScope)(nameScope)).RegisterName("XAML_HeaderImage", headerImage);
            // StyleId is filled in only when still unset, so an existing identifier is kept.
            if (headerImage.StyleId == null) {
                headerImage.StyleId = "XAML_HeaderImage";
            }
            ((Xamarin.Forms.Internals.INameScope)(nameScope)).RegisterName("XAML_OverlayImage", overlayImage);
            if (overlayImage.StyleId == null) {
                overlayImage.StyleId = "XAML_OverlayImage";
            }
            tapGesture.Tapped += this.OnImageNameTapped;
            // One tap is required, so a single tap on either image raises the handler.
            tapGesture.SetValue(Xamarin.Forms.TapGestureRecognizer.NumberOfTapsRequiredProperty, 1);
            // The recognizer is on the grid, not on an image, so taps on the overlay and on the
            // header both reach it.
            grid.GestureRecognizers.Add(tapGesture);
            headerImage.SetValue(Xamarin.Forms.Grid.RowProperty, 0);
            headerImage.SetValue(Xamarin.Forms.Grid.ColumnProperty, 0);
            imageBinding.Path = "Image";
            // The binding is produced without a service provider; it only needs its Path, set just
            // above.
            Xamarin.Forms.BindingBase imageBindingBase = ((Xamarin.Forms.Xaml.IMarkupExtension<Xamarin.Forms.BindingBase>)(imageBinding)).ProvideValue(null);
            headerImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, imageBindingBase);
            // AspectFill crops the header to cover the whole cell, while the overlay below uses
            // AspectFit to stay whole.
            headerImage.SetValue(FFImageLoading.Forms.CachedImage.AspectProperty, Xamarin.Forms.Aspect.AspectFill);
            headerImage.SetValue(Xamarin.Forms.VisualElement.BackgroundColorProperty, Xamarin.Forms.Color.Transparent);
            // The duration is in 100-nanosecond ticks: 25,920,000,000,000 ticks is 2,592,000
            // seconds, which is 30 days.
            headerImage.SetValue(FFImageLoading.Forms.CachedImage.CacheDurationProperty, new System.TimeSpan(25920000000000));
            // Only the header image gets an error placeholder; a failed overlay load shows nothing
            // over it.
            headerImage.SetValue(FFImageLoading.Forms.CachedImage.ErrorPlaceholderProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://caltaVo.Resources.Images.tabbar_exclamationsolid_red.png?assembly=caltaVo"));
            grid.Children.Add(headerImage);
            // Both images sit in row 0, column 0. The overlay is added after the header, so it is
            // drawn on top of it.
            overlayImage.SetValue(Xamarin.Forms.Grid.RowProperty, 0);
            overlayImage.SetValue(Xamarin.Forms.Grid.ColumnProperty, 0);
            overlayBinding.Path = "ImageOverlay";
            Xamarin.Forms.BindingBase overlayBindingBase = ((Xamarin.Forms.Xaml.IMarkupExtension<Xamarin.Forms.BindingBase>)(overlayBinding)).ProvideValue(null);
            overlayImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, overlayBindingBase);
            overlayImage.SetValue(FFImageLoading.Forms.CachedImage.AspectProperty, Xamarin.Forms.Aspect.AspectFit);
            overlayImage.SetValue(Xamarin.Forms.VisualElement.BackgroundColorProperty, Xamarin.Forms.Color.Transparent);
            overlayImage.SetValue(FFImageLoading.Forms.CachedImage.CacheDurationProperty, new System.TimeSpan(25920000000000));
            grid.Children.Add(overlayImage);
            return grid;
        }
    }
}
#pragma warning restore XF0002 // Type cannot be resolved
