/*
 * Loading popup whose code only builds the layout defined in its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpLoadingView : ContentView
    {
        public PopUpLoadingView()
        {
            InitializeComponent();
        }
    }
}
