/*
 * A Xamarin.Forms view that acts as a tappable image button with an optional text label, exposing
 * its text, image source and text visibility as two-way bindable properties. The view is its own
 * binding context, so the compiled XAML binds straight to these properties. Its label colour
 * follows the background colour, and a tap fades the main grid out, raises Clicked, then fades it
 * back in.
 */
using System;
using System.Threading.Tasks;
using seldeDor.utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caltaVo.Resources.layout.views.Buttons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomImageButton : ContentView
    {
        private static readonly BindableProperty ButtonTextProperty = BindableProperty.Create("ButtonText", typeof(string), typeof(CustomImageButton), string.Empty, BindingMode.TwoWay);
        private static readonly BindableProperty ImageProperty = BindableProperty.Create("Image", typeof(string), typeof(CustomImageButton), string.Empty, BindingMode.TwoWay);
        private static readonly BindableProperty IsTextVisibleProperty = BindableProperty.Create("IsTextVisible", typeof(bool), typeof(CustomImageButton), true, BindingMode.TwoWay);

        public event EventHandler Clicked;
        public bool IsTextVisible
        {
            get => (bool)GetValue(IsTextVisibleProperty);
            set => SetValue(IsTextVisibleProperty, value);
        }
        public string ButtonText
        {
            get => (string)GetValue(ButtonTextProperty);
            set => SetValue(ButtonTextProperty, value);
        }
        public string Image
        {
            get => (string)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }
        public CustomImageButton()
        {
            InitializeComponent();
            // Without this, XAML bindings such as ButtonText and Image would resolve against an
            // inherited parent context instead of this control.
            BindingContext = this;
            PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "BackgroundColor")
                {
                    // Recomputed on every BackgroundColor change, so setting the background at any
                    // time keeps the label colour derived from it.
                    XAML_Label.TextColor = BackgroundColor.GetWritingColorBasedBackground();
                }
            };
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // ConfigureAwait(true) resumes on the captured context, so Clicked handlers and the
            // fade-in run where the tap was handled.
            await XAML_MainGrid.FadeTo(0, 300).ConfigureAwait(true);
            // Raised only after the 300 ms fade-out finishes and before the fade-in; handlers
            // receive this view and the original tap arguments.
            Clicked?.Invoke(this, e);
            await XAML_MainGrid.FadeTo(1, 300).ConfigureAwait(true);
        }
    }
}
