/*
 * Empty content page that only loads its XAML layout and holds no code of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caltaVo.Resources.layout.pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class TestPage : ContentPage {

        public TestPage () {
            InitializeComponent();

        }
    }
}
