/*
 * Wraps a XAML-declared XAML_HybridWebView in a page and exposes its settings as page properties,
 * so callers can configure it before the page is shown. The web view is built each time the page
 * appears and destroyed each time it disappears, so a page instance can be shown again. A title
 * reported by the view is used only while the page has none.
 */
using caltaVo.Resources.layout.views;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HypridWebViewPage : ContentPage
    {
        /// <summary>
        /// Each of these properties reads and writes the view directly and keeps no copy of its
        /// own.
        /// </summary>
        public string Uri
        {
            get => XAML_HybridWebView.Uri;
            set => XAML_HybridWebView.Uri = value;
        }

        public bool IsLocalFile
        {
            get => XAML_HybridWebView.IsLocalFile;
            set => XAML_HybridWebView.IsLocalFile = value;
        }

        public bool IsUsingDeviceAuth
        {
            get => XAML_HybridWebView.IsUsingDeviceAuth;
            set => XAML_HybridWebView.IsUsingDeviceAuth = value;
        }

        public bool OverrideURLLoad
        {
            get => XAML_HybridWebView.OverrideURLLoad;
            set => XAML_HybridWebView.OverrideURLLoad = value;
        }

        public HypridWebViewPage()
        {
            InitializeComponent();

            // The page is its own binding context, so XAML bindings resolve against these
            // properties.
            BindingContext = this;
        }

        protected override void OnDisappearing()
        {
            // DestroyPage runs before the base handler.
            XAML_HybridWebView.DestroyPage();
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // BuildPage runs after the base handler, then the view takes focus.
            XAML_HybridWebView.BuildPage();
            XAML_HybridWebView.Focus();
        }

        private void XAML_HybridWebView_TitleDetected(object sender, string e)
        {
            // An explicitly set title is kept. Otherwise the first reported title sticks, because
            // later reports find Title already filled.
            if (string.IsNullOrEmpty(Title))
            {
                Title = e;
            }
        }

        public void InvokeRealod()
        {
            XAML_HybridWebView.InvokeRealod();
        }
    }
}
