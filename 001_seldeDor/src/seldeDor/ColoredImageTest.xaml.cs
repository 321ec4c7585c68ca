/*
 * A Xamarin.Forms page with compiled XAML whose constructor only loads that XAML and adds no
 * behavior in code.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using caltaVo.Resources.layout.views.custom;

namespace seldeDor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ColoredImageTest : ContentPage
    {
        public ColoredImageTest ()
        {
			InitializeComponent ();
		}
    }
}
