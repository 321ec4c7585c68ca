/*
 * Builds the page from its XAML, then binds it to a nested view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.pages
{
    public partial class Impressum : ContentPage
    {
        public Impressum()
        {
            InitializeComponent();
            // Every page instance gets its own new view model.
            BindingContext = new Impressum.ImpressumViewModel();
        }
    }
}
