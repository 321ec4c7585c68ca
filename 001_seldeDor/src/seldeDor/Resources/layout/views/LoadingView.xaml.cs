/*
 * A Xamarin.Forms view that binds to itself, so its XAML can display LabelText and refresh when it
 * changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingView : ContentView
    {
        string labelText;

        public string LabelText
        {
            get => labelText;
            set
            {

                labelText = value;
                OnPropertyChanged("LabelText");
            }
        }

        public LoadingView()
        {
            // Set before InitializeComponent, so the XAML bindings resolve against this view.
            BindingContext = this;

            if (string.IsNullOrEmpty(LabelText))
            {
                // Replaces the initial null with an empty string before the XAML loads.
                LabelText = "";
            }

            InitializeComponent();
        }
    }
}
