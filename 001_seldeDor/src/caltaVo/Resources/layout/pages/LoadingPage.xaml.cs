/*
 * Xamarin.Forms page whose code only builds its layout from the XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caltaVo.Resources.layout.pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : ContentPage
    {
        public LoadingPage()
        {
            // Creates the controls declared in the matching XAML file.
            InitializeComponent();
        }
    }
}
