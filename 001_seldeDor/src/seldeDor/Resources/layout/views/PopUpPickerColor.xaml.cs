/*
 * Popup view that wraps a color mixer, exposes its color, and raises Ok or Cancel when the
 * matching button is clicked.
 */
using System;            
using Xamarin.Forms;     
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpPickerColor : ContentView
    {
        public PopUpPickerColor()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because the setter writes to ColorPickerMixer.
            Color = Color.Black;
        }

        private void ButtonCancel_Clicked(object sender, EventArgs e)
        {
            // Listeners get null event args; read the Color property instead.
            Cancel?.Invoke(this, null);
        }

        private void ButtonOK_Clicked(object sender, EventArgs e)
        {
            Ok?.Invoke(this, null);
        }

        public event EventHandler Ok;
        public event EventHandler Cancel;

        public Xamarin.Forms.Color Color
        {
            // Holds no stored color; reads and writes go straight to the mixer.
            get => ColorPickerMixer.Color;
            set => ColorPickerMixer.Color = value;
        }
    }
}
