/*
 * Content page wrapping a web view and exposing its source as a string.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caltaVo.Resources.layout.pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebView : ContentPage
    {
        public string Uri {
            get { return XAML_WebView.Source.ToString(); }
            // Assigning a string relies on Xamarin.Forms converting it to a URL source.
            set { XAML_WebView.Source = value; }
        }

        public WebView()
        {
            InitializeComponent();
        }
    }
}
