/*
 * Shows a contact page whose labels open mail, phone and website targets when tapped. The
 * constructor makes the page its own binding context, so the page's XAML can bind to TextColor and
 * Image. It then sets the title from the app's resources and sets the text color. Finally it
 * attaches a tap handler to each contact label.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading;
using FFImageLoading.Forms;


namespace caltaVo.Resources.layout.pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppRealisierung : ContentPage
    {
        /// <summary>
        /// Defaults to blue. The change callback is empty, so only bindings react to a new value.
        /// </summary>
        public static BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(AppRealisierung), Color.Blue, propertyChanged: (bindable, oldVal, newVal) =>
        {
        });

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public AppRealisierung()
        {
            // This is set before InitializeComponent, so bindings in the XAML resolve against this
            // page's own properties.
            BindingContext = this;
            InitializeComponent();

            Title = AppResources.APPrealization;

            // This replaces the blue default once the page is built.
            TextColor =Color.FromHex ("0F4283");

            // Each command passes its URI to Device.OpenUri, and the URI's scheme decides which
            // handler opens: mail, dialer or browser.
            XAML_EMail.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri("mailto:info@company.example"));
                })
            }); ;

            XAML_Tel.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri("tel: +49 01234567890"));
                })
            }); ;

            XAML_Webseite.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri("https://company.example/"));
                })
            }); ;


        }

        public static string Image
        {
         // An embedded-resource URI that names both the image and the assembly holding it. Being
         // static, it can be read without a page instance.
         get { return "resource://caltaVo.Resources.Images.definitiv_700x230.png?assembly=caltaVo"; }
        }

        private void XAML_TitleImage_Finish(object sender, FFImageLoading.Forms.CachedImageEvents.FinishEventArgs e)
        {
        }

    }
}
