/*
 * Collects a handwritten signature: the user draws on XAML_FingerPaintView, and the OK button
 * stays disabled until that view raises FirstPaint. OK encodes the view's bitmap as a PNG and
 * hands the bytes to ClickedOK subscribers. Cancel raises ClickedCancel, and clear empties the
 * drawing and disables OK again. A nested view model, set as BindingContext in the constructor,
 * supplies the bound caption, OK state and fixed styling values. On iOS the swipe gesture of the
 * enclosing MasterDetailPage is switched off while the page is shown and switched back on when it
 * disappears.
 */
using seldeDor.Resources.layout.views;
using seldeDor.utils;
using FFImageLoading.Forms;
using SkiaSharp;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caltaVo.Resources.layout.pages.skiaSharp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignaturPage : ContentPage
    {

        /// <summary>
        /// Raised by the OK handler with the PNG bytes; subscribers run while the OK button is
        /// faded out.
        /// </summary>
        public event EventHandler<byte[]> ClickedOK;
        /// <summary>
        /// Raised by the Cancel handler with null event args.
        /// </summary>
        public event EventHandler ClickedCancel;

        SignaturePageViewModel viewModel = new SignaturePageViewModel();

        public SignaturPage()
        {
            InitializeComponent();

            this.BindingContext = viewModel;
            // OK starts disabled; only the FirstPaint handler enables it, so an empty canvas
            // cannot be confirmed.
            viewModel.ButtonOkEnabled = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The MasterDetailPage is found either as the main page itself or as the current page
            // of a main NavigationPage; any other layout is left untouched.
            if (DevicePlatform.iOS == DeviceInfo.Platform)
            {
                MasterDetailPage mdp_main = Application.Current.MainPage as MasterDetailPage;
                if (mdp_main != null)
                {
                    mdp_main.IsGestureEnabled = false;
                }
                else
                {
                    NavigationPage np = Application.Current.MainPage as NavigationPage;

                    if (np != null)
                    {
                        var mdp_np = np.CurrentPage as MasterDetailPage;
                        if (mdp_np != null)
                        {
                            mdp_np.IsGestureEnabled = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the gesture back on for every platform, not only iOS, using the same two lookups as
        /// OnAppearing.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MasterDetailPage mdp_main = Application.Current.MainPage as MasterDetailPage;
            if (mdp_main != null)
            {
                mdp_main.IsGestureEnabled = true;
            }
            else
            {
                NavigationPage np = Application.Current.MainPage as NavigationPage;

                if (np != null)
                {
                    var mdp_np = np.CurrentPage as MasterDetailPage;
                    if (mdp_np != null)
                    {
                        mdp_np.IsGestureEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Write-only; the caption reaches the XAML through the view model's bound Text property.
        /// </summary>
        public Xamarin.Forms.FormattedString Text { set => viewModel.Text = value; }


        private async void XAML_ButtonClearText_Clicked(object sender, EventArgs e)
        {
            // ConfigureAwait(true) keeps the continuation on the UI thread, which the following
            // calls on controls and the view model rely on.
            await XAML_ButtonClearText.FadeTo(0, 300).ConfigureAwait(true);

            // OK is disabled before clearing, so only the next FirstPaint can enable it again.
            viewModel.ButtonOkEnabled = false;
            XAML_FingerPaintView.Clear();

            await XAML_ButtonClearText.FadeTo(1, 300);
        }
        private async void XAML_OKButton_Clicked(object sender, EventArgs e)
        {
            await XAML_OKButton.FadeTo(0, 300).ConfigureAwait(true);

            byte[] data;
            // The image and encoded data are disposed once copied into a managed array, so the
            // bytes handed to subscribers outlive them.
            using (SKImage image = SKImage.FromBitmap(XAML_FingerPaintView.Bitmap))
            using (SKData encoded = image.Encode(SKEncodedImageFormat.Png, 100))
            {
                data = encoded.ToArray();
            }
            ClickedOK?.Invoke(this, data);

            await XAML_OKButton.FadeTo(1, 300).ConfigureAwait(true);
        }
        private async void XAML_CancelButton_Clicked(object sender, EventArgs e)
        {
            // Same fade-out, raise, fade-in sequence as OK, but without reading the drawing.
            await XAML_CancelButton.FadeTo(0, 300).ConfigureAwait(true);
            ClickedCancel?.Invoke(this, null);
            await XAML_CancelButton.FadeTo(1, 300).ConfigureAwait(true);
        }

        /// <summary>
        /// Fires on the first stroke; this is the only place OK becomes enabled.
        /// </summary>
        private void XAML_FingerPaintView_FirstPaint(object sender, EventArgs e)
        {
            viewModel.ButtonOkEnabled = true;
        }

        /// <summary>
        /// viewModel für diese Seite
        /// </summary>
        class SignaturePageViewModel : NotifyPropertyChanged
        {
            /// <summary>
            /// Radius für eckige Ecken
            /// </summary>
            private int buttonBorderRadius = 20;
            public int ButtonBorderRadius { get => buttonBorderRadius;}

            /// <summary>
            /// Weite und Höhe für den Knopf
            /// </summary>
            private int buttonWidhtHeight = 70;
            /// <summary>
            /// Starts at 70; only the view model itself can change it, and a change notifies the
            /// binding.
            /// </summary>
            public int ButtonWidhtHeight
            {
                get
                {
                    return buttonWidhtHeight;
                }
                private set
                {
                    buttonWidhtHeight = value;
                    OnPropertyChanged();
                }
            }

            /// <summary>
            /// Aktivierungsstatus für OK-Button
            /// </summary>
            private bool buttonOKEnabled;
            public bool ButtonOkEnabled
            {
                get => buttonOKEnabled;
                set
                {
                    buttonOKEnabled = value;
                    OnPropertyChanged();
                }
            }

            /// <summary>
            /// der auf dem Bildschrim angezeigte Text
            /// </summary>
            private Xamarin.Forms.FormattedString text = string.Empty;
            public Xamarin.Forms.FormattedString Text
            {
                get
                {
                    return text;
                }
                set
                {
                    // PropertyChanged is raised only when the new value differs by !=, so
                    // assigning the same value again does not refresh the binding.
                    if (text != value)
                    {
                        text = value;
                        OnPropertyChanged();
                    }
                }
            }

            /// <summary>
            /// Farbe für den Textblock
            /// </summary>
            private Color textColor = Color.Black;
            /// <summary>
            /// Get-only and fixed at black, so it never raises PropertyChanged.
            /// </summary>
            public Color TextColor { get => textColor; }

            /// <summary>
            /// die Farbe für den Rand der Ansicht
            /// </summary>
            private Color borderColor = Color.Black;
            /// <summary>
            /// Like TextColor, a fixed value that bindings read once.
            /// </summary>
            public Color BorderColor { get => borderColor; }
        }
    }
}
