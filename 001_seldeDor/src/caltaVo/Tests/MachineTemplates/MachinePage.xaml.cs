/*
 * Code-behind for a XAML page; its constructor only loads the compiled XAML layout through
 * InitializeComponent.
 */
using MachineTemplates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caltaVo.Tests.MachineTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MachinePage : ContentPage
    {
        public MachinePage()
        {
            InitializeComponent();
        }
    }
}
