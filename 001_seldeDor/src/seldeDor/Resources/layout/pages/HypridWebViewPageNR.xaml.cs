/*
 * Exposes a XAML-declared XAML_HybridWebView's settings as page properties, like HypridWebViewPage
 * but with no appear/disappear build and destroy steps and no reload call. Its OverrideURLLoad
 * property maps to the view's OverrideLoadURL.
 */
using caltaVo.Resources.layout.views;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HypridWebViewPageNR : ContentPage
    {
        public bool OverrideURLLoad
        {
            get => XAML_HybridWebView.OverrideLoadURL;
            set => XAML_HybridWebView.OverrideLoadURL = value;
        }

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

        public HypridWebViewPageNR()
        {
            InitializeComponent();

            // The page binds to itself, so XAML bindings reach these properties.
            BindingContext = this;
        }

        private void XAML_HybridWebView_TitleDetected(object sender, string e)
        {
            // An explicitly set title is never overwritten. A detected one fills it only while it
            // is null or empty.
            if (string.IsNullOrEmpty(Title))
            {
                Title = e;
            }
        }
    }
}
