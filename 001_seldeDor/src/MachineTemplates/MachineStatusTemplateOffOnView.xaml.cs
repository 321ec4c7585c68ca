/*
 * Builds a Xamarin.Forms view whose stack layout, defined in compiled XAML, is filled from code
 * with four MachineOffOnView rows, each given a name and an on/off flag.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MachineTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MachineStatusTemplateOffOnView : ContentView
    {
        public MachineStatusTemplateOffOnView()
        {
            // This must run before the Add calls because it creates XAML_MainStackLayout from the
            // XAML; until then the field is null.
            InitializeComponent();
            // Dynamic list
            XAML_MainStackLayout.Children.Add(new MachineOffOnView { MachineName = "Machine 1", MachineStatus = false });
            XAML_MainStackLayout.Children.Add(new MachineOffOnView { MachineName = "Machine 2", MachineStatus = true });
            XAML_MainStackLayout.Children.Add(new MachineOffOnView { MachineName = "Machine 3", MachineStatus = true });
            XAML_MainStackLayout.Children.Add(new MachineOffOnView { MachineName = "Machine 1", MachineStatus = false });
        }
    }
}
