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
        /// Fills the named fields from the loaded XAML. LoadFromXaml has to run first, because it
        /// builds the name scope that every FindByName lookup searches. A name missing from the
        /// XAML leaves its field null, and an element whose type differs from the field makes the
        /// cast throw.
        /// </summary>
        private void __InitComponentRuntime() {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::seldeDor.Resources.layout.views.WelcomeViewSix));
            OuterGrid = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>(((Xamarin.Forms.Element)(this)), "OuterGrid");
            BackgroundBild = Xamarin.Forms.NameScopeExtensions.FindByName<FFImageLoading.Forms.CachedImage>(((Xamarin.Forms.Element)(this)), "BackgroundBild");
            StartRow = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>(((Xamarin.Forms.Element)(this)), "StartRow");
            XAML_SocialMedia = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ColumnDefinition>(((Xamarin.Forms.Element)(this)), "XAML_SocialMedia");
            StartBild = Xamarin.Forms.NameScopeExtensions.FindByName<CarouselView.FormsPlugin.Abstractions.CarouselViewControl>(((Xamarin.Forms.Element)(this)), "StartBild");
            SocialMediaGrid = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(((Xamarin.Forms.Element)(this)), "SocialMediaGrid");
            SocialMedia1 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(((Xamarin.Forms.Element)(this)), "SocialMedia1");
            XAML_Button_Social1 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Button>(((Xamarin.Forms.Element)(this)), "XAML_Button_Social1");
            SocialMedia2 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(((Xamarin.Forms.Element)(this)), "SocialMedia2");
            XAML_Button_Social2 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Button>(((Xamarin.Forms.Element)(this)), "XAML_Button_Social2");
            SocialMedia3 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(((Xamarin.Forms.Element)(this)), "SocialMedia3");
            XAML_Button_Social3 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Button>(((Xamarin.Forms.Element)(this)), "XAML_Button_Social3");
            KachelGrid = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>(((Xamarin.Forms.Element)(this)), "KachelGrid");
            XAML_KachelColumn1 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ColumnDefinition>(((Xamarin.Forms.Element)(this)), "XAML_KachelColumn1");
            XAML_KachelColumn2 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ColumnDefinition>(((Xamarin.Forms.Element)(this)), "XAML_KachelColumn2");
            XAML_KachelColumn3 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ColumnDefinition>(((Xamarin.Forms.Element)(this)), "XAML_KachelColumn3");
            XAML_Kachel1 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Button>(((Xamarin.Forms.Element)(this)), "XAML_Kachel1");
            XAML_Kachel2 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Button>(((Xamarin.Forms.Element)(this)), "XAML_Kachel2");
            XAML_Kachel4 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Button>(((Xamarin.Forms.Element)(this)), "XAML_Kachel4");
            XAML_Kachel5 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Button>(((Xamarin.Forms.Element)(this)), "XAML_Kachel5");
            ButtonGrid = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>(((Xamarin.Forms.Element)(this)), "ButtonGrid");
            XAML_ButtonRow0Column1 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ColumnDefinition>(((Xamarin.Forms.Element)(this)), "XAML_ButtonRow0Column1");
            XAML_ButtonRow0Column2 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ColumnDefinition>(((Xamarin.Forms.Element)(this)), "XAML_ButtonRow0Column2");
            XAML_ButtonRow0Column3 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ColumnDefinition>(((Xamarin.Forms.Element)(this)), "XAML_ButtonRow0Column3");
            XAML_Button1 = Xamarin.Forms.NameScopeExtensions.FindByName<caltaVo.Resources.layout.views.custom.CustomCircleImageButton>(((Xamarin.Forms.Element)(this)), "XAML_Button1");
            XAML_Button2 = Xamarin.Forms.NameScopeExtensions.FindByName<caltaVo.Resources.layout.views.custom.CustomCircleImageButton>(((Xamarin.Forms.Element)(this)), "XAML_Button2");
            XAML_Button3 = Xamarin.Forms.NameScopeExtensions.FindByName<caltaVo.Resources.layout.views.custom.CustomCircleImageButton>(((Xamarin.Forms.Element)(this)), "XAML_Button3");
            XAML_ButtonRow1Column1 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ColumnDefinition>(((Xamarin.Forms.Element)(this)), "XAML_ButtonRow1Column1");
            XAML_ButtonRow1Column2 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ColumnDefinition>(((Xamarin.Forms.Element)(this)), "XAML_ButtonRow1Column2");
            XAML_ButtonRow1Column3 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ColumnDefinition>(((Xamarin.Forms.Element)(this)), "XAML_ButtonRow1Column3");
            XAML_Button4 = Xamarin.Forms.NameScopeExtensions.FindByName<caltaVo.Resources.layout.views.custom.CustomCircleImageButton>(((Xamarin.Forms.Element)(this)), "XAML_Button4");
            XAML_Button5 = Xamarin.Forms.NameScopeExtensions.FindByName<caltaVo.Resources.layout.views.custom.CustomCircleImageButton>(((Xamarin.Forms.Element)(this)), "XAML_Button5");
            XAML_Button6 = Xamarin.Forms.NameScopeExtensions.FindByName<caltaVo.Resources.layout.views.custom.CustomCircleImageButton>(((Xamarin.Forms.Element)(this)), "XAML_Button6");
            SocialMediaQuerGrid = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(((Xamarin.Forms.Element)(this)), "SocialMediaQuerGrid");
            SocialMediaQuer1 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(((Xamarin.Forms.Element)(this)), "SocialMediaQuer1");
            XAML_Button_Social_Quer1 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Button>(((Xamarin.Forms.Element)(this)), "XAML_Button_Social_Quer1");
            SocialMediaQuer2 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(((Xamarin.Forms.Element)(this)), "SocialMediaQuer2");
            XAML_Button_Social_Quer2 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Button>(((Xamarin.Forms.Element)(this)), "XAML_Button_Social_Quer2");
            SocialMediaQuer3 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(((Xamarin.Forms.Element)(this)), "SocialMediaQuer3");
            XAML_Button_Social_Quer3 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Button>(((Xamarin.Forms.Element)(this)), "XAML_Button_Social_Quer3");
            EndeRow = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>(((Xamarin.Forms.Element)(this)), "EndeRow");
        }

        /// <summary>
        /// Sizes the round image buttons from the screen, then signals a waiting caller through
        /// Slim. View and Slim must both be set before Apply runs.
        /// </summary>
        private sealed class BorderSizeUpdater
        {
            public WelcomeViewSix View;
            public SemaphoreSlim Slim;

            internal void Apply()
            {
                // MainDisplayInfo reports pixels and both sides are compared exactly. Only a 640
                // by 1136 display held in portrait takes the first branch; the same screen in
                // landscape reports 1136 by 640 and goes to the else branch.
                DisplayInfo displayInfo = DeviceDisplay.MainDisplayInfo;
                if (displayInfo.Height == 1136d && displayInfo.Width == 640d)
                {
                    View.BorderLength = 80;
                    // The radius is half the side so the square border renders as a circle: a
                    // length of 80 gives a radius of 40.
                    View.BorderRadius = View.BorderLength / 2;
                }
                else
                {
                    View.BorderLength = 80;
                    View.BorderRadius = View.BorderLength / 2;
                }
                // Release comes last so a waiter woken by it always sees both values set. An
                // exception above this line skips the release, and the waiter stays blocked.
                Slim.Release();
            }
        }

        /// <summary>
        /// Builds one carousel item: a grid whose single cell holds the header image with the
        /// overlay on top. Each call creates fresh elements, so no view is shared between items. It
        /// returns object so it fits a data-template factory.
        /// </summary>
        private object LoadDataTemplate() {
            Xamarin.Forms.TapGestureRecognizer tapGesture;
            // RegisterSourceInfo only records where the element is declared in the XAML for
            // diagnostic tools. It has no effect on layout or behaviour.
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
            // Each item gets its own name scope. The names below repeat in every item, and
            // registering the same name twice in one scope throws, so a shared scope would fail on
            // the second item.
            Xamarin.Forms.Internals.NameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(grid, nameScope);
            ((Xamarin.Forms.Internals.INameScope)(nameScope)).RegisterName("XAML_HeaderImage", headerImage);
            // An existing StyleId is kept; the registered name is only a fallback.
            if ((((Xamarin.Forms.Element)(headerImage)).StyleId == null)) {
                ((Xamarin.Forms.Element)(headerImage)).StyleId = "XAML_HeaderImage";
            }
            ((Xamarin.Forms.Internals.INameScope)(nameScope)).RegisterName("XAML_OverlayImage", overlayImage);
            if ((((Xamarin.Forms.Element)(overlayImage)).StyleId == null)) {
                ((Xamarin.Forms.Element)(overlayImage)).StyleId = "XAML_OverlayImage";
            }
            // The recognizer sits on the grid rather than on either image, so one tap anywhere on
            // the item, over the header or the overlay, raises OnImageNameTapped.
            tapGesture.Tapped += this.OnImageNameTapped;
            ((Xamarin.Forms.BindableObject)(tapGesture)).SetValue(Xamarin.Forms.TapGestureRecognizer.NumberOfTapsRequiredProperty, 1);
            ((Xamarin.Forms.View)(grid)).GestureRecognizers.Add(tapGesture);
            ((Xamarin.Forms.BindableObject)(headerImage)).SetValue(Xamarin.Forms.Grid.RowProperty, 0);
            ((Xamarin.Forms.BindableObject)(headerImage)).SetValue(Xamarin.Forms.Grid.ColumnProperty, 0);
            // The path resolves against the carousel item bound to this view. The header fills the
            // cell with AspectFill, so it may be cropped. Its cache lasts 25920000000000 ticks: at
            // 10,000,000 ticks per second that is 2,592,000 seconds, or 30 days. The error
            // placeholder shows when the source fails to load.
            imageBinding.Path = "Image";
            Xamarin.Forms.BindingBase imageBindingBase = ((Xamarin.Forms.Xaml.IMarkupExtension<Xamarin.Forms.BindingBase>)(imageBinding)).ProvideValue(null);
            ((Xamarin.Forms.BindableObject)(headerImage)).SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, imageBindingBase);
            ((Xamarin.Forms.BindableObject)(headerImage)).SetValue(FFImageLoading.Forms.CachedImage.AspectProperty, Xamarin.Forms.Aspect.AspectFill);
            ((Xamarin.Forms.BindableObject)(headerImage)).SetValue(Xamarin.Forms.VisualElement.BackgroundColorProperty, Xamarin.Forms.Color.Transparent);
            ((Xamarin.Forms.BindableObject)(headerImage)).SetValue(FFImageLoading.Forms.CachedImage.CacheDurationProperty, new System.Nullable<System.TimeSpan>(new System.TimeSpan(25920000000000)));
            ((Xamarin.Forms.BindableObject)(headerImage)).SetValue(FFImageLoading.Forms.CachedImage.ErrorPlaceholderProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://caltaVo.Resources.Images.tabbar_exclamationsolid_red.png?assembly=caltaVo"));
            ((System.Collections.Generic.ICollection<Xamarin.Forms.View>)(grid.Children)).Add(headerImage);
            ((Xamarin.Forms.BindableObject)(overlayImage)).SetValue(Xamarin.Forms.Grid.RowProperty, 0);
            ((Xamarin.Forms.BindableObject)(overlayImage)).SetValue(Xamarin.Forms.Grid.ColumnProperty, 0);
            // The overlay is added to the grid after the header, so in the same cell it is drawn
            // above it. AspectFit keeps the whole overlay visible. It uses the same 30-day cache
            // as the header.
            overlayBinding.Path = "ImageOverlay";
            Xamarin.Forms.BindingBase overlayBindingBase = ((Xamarin.Forms.Xaml.IMarkupExtension<Xamarin.Forms.BindingBase>)(overlayBinding)).ProvideValue(null);
            ((Xamarin.Forms.BindableObject)(overlayImage)).SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, overlayBindingBase);
            ((Xamarin.Forms.BindableObject)(overlayImage)).SetValue(FFImageLoading.Forms.CachedImage.AspectProperty, Xamarin.Forms.Aspect.AspectFit);
            ((Xamarin.Forms.BindableObject)(overlayImage)).SetValue(Xamarin.Forms.VisualElement.BackgroundColorProperty, Xamarin.Forms.Color.Transparent);
            ((Xamarin.Forms.BindableObject)(overlayImage)).SetValue(FFImageLoading.Forms.CachedImage.CacheDurationProperty, new System.Nullable<System.TimeSpan>(new System.TimeSpan(25920000000000)));
            ((System.Collections.Generic.ICollection<Xamarin.Forms.View>)(grid.Children)).Add(overlayImage);
            // The grid is the root of the item, and the gesture and name scope are attached to it.
            return grid;
        }
    }
}
#pragma warning restore XF0002 // Type cannot be resolved
