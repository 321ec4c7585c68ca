/*
 * Popup view that collects one line of text and reports the user's choice through events. Pressing
 * save or completing the entry raises Clicked_OK with the bound Text value, while cancel raises
 * Clicked_Chancel. The entry is cleared whenever visibility changes.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpDialogSaveView : ContentView
    {
        public static BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(PopUpDialogSaveView), string.Empty,propertyChanged: (bindable, oldVal, newVal) => {  },defaultBindingMode:BindingMode.TwoWay);
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public PopUpDialogSaveView()
        {
            InitializeComponent();
            // Makes bindings declared in this view's own markup resolve against its properties,
            // such as Text.
            BindingContext = this;
            PropertyChanged += (sender, agrs) => {
                // Fires on both showing and hiding, so the entry is emptied either way.
                if (agrs.PropertyName == nameof(IsVisible))
                {
                    XAML_Input.Text = "";
                }
            };
        }
        public void FocusKeyboard()
        {
            XAML_Input.Focus();
        }
        private void SaveItem_Clicked(object sender, EventArgs e)
        {
            Clicked_OK?.Invoke(this, Text);
        }
        private void Break_Clicked(object sender, EventArgs e)
        {
            // Passes null rather than EventArgs.Empty, so handlers must not dereference the args.
            Clicked_Chancel?.Invoke(this, null);
        }
        private void XAML_Input_Completed(object sender, EventArgs e)
        {
            Clicked_OK?.Invoke(this, Text);
        }
        public event EventHandler<string> Clicked_OK;
        public event EventHandler Clicked_Chancel;
    }
}
