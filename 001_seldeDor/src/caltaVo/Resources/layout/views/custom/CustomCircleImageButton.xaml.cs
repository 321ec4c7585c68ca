/*
 * Builds a round image button with a caption from XAML-named parts, and pushes each bindable
 * property into those parts through its change callback. SetImage sizes the grid row, grid, frame,
 * button and image from BorderRadius. It runs once in the constructor after InitializeComponent
 * and again whenever BorderRadius changes. Taps on the view and clicks on the inner button both
 * raise the single Clicked event, with this view as sender.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caltaVo.Resources.layout.views.custom
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomCircleImageButton : ContentView
    {
        /// <summary>
        /// Raised by both handlers below with this control as sender, not the child that was
        /// touched.
        /// </summary>
        public event EventHandler Clicked;
        /// <summary>
        /// The default radius of 35 gives a 70-unit diameter, and each change reapplies every size
        /// through SetImage.
        /// </summary>
        public static BindableProperty BorderRadiusProperty = BindableProperty.Create(nameof(BorderRadius), typeof(int), typeof(CustomCircleImageButton), 35, BindingMode.OneWay, null, (bindable, oldVal, newVal) =>
        {
            var cutromCircle = (CustomCircleImageButton)bindable;
            cutromCircle.SetImage();
        });

        public int BorderRadius
        {
            get { return (int)GetValue(BorderRadiusProperty); }
            set { SetValue(BorderRadiusProperty, value); }
        }

        public static BindableProperty ButtonBackgroundColorProperty = BindableProperty.Create(nameof(ButtonBackgroundColor), typeof(Color), typeof(CustomCircleImageButton), Color.Green, BindingMode.OneWay, null, (bindable, oldVal, newVal) =>
        {

            var cutromCircle = (CustomCircleImageButton)bindable;
            // The same colour feeds both the button background and the caption text, so the two
            // always match.
            cutromCircle.XAML_Button.BackgroundColor = (Color)newVal;
            cutromCircle.XAML_Label.TextColor = (Color)newVal;
        });

        public Color ButtonBackgroundColor
        {
            get { return (Color)GetValue(ButtonBackgroundColorProperty); }
            set { SetValue(ButtonBackgroundColorProperty, value); }
        }

        public static BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(string), typeof(CustomCircleImageButton), string.Empty, BindingMode.OneWay, null, (bindable, oldVal, newVal) =>
        {
            var cutromCircle = (CustomCircleImageButton)bindable;
            // Assigning the string relies on ImageSource's implicit conversion from string.
            cutromCircle.XAML_Image.Source = (string)newVal;
        });

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
        public static BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CustomCircleImageButton), string.Empty, BindingMode.OneWay, null, (bindable, oldVal, newVal) =>
        {
            var cutromCircle = (CustomCircleImageButton)bindable;
            cutromCircle.XAML_Label.Text = (string)newVal;
        });

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// The change callback does nothing, so Tag is only stored for callers to read back.
        /// </summary>
        public static BindableProperty TagProperty = BindableProperty.Create(nameof(Tag), typeof(int), typeof(CustomCircleImageButton), 0, BindingMode.OneWay, null, (bindable, oldVal, newVal) =>
        {

        });

        public int Tag
        {
            get { return (int)GetValue(TagProperty); }
            set { SetValue(TagProperty, value); }
        }

        public CustomCircleImageButton()
        {
            // InitializeComponent must run first so the XAML_ fields exist before SetImage touches
            // them.
            InitializeComponent();
            SetImage();
        }
        /// <summary>
        /// For example, BorderRadius 35 gives diameter 70, so the row height, grid width and image
        /// size are 70 and both corner radii are 35.
        /// </summary>
        void SetImage()
        {
            var radius = BorderRadius;
            var diam = radius * 2;
            XAML_Row1.Height = new GridLength(diam);
            XAML_Grid.WidthRequest = diam;
            XAML_Frame.CornerRadius = radius;
            XAML_Button.CornerRadius = radius;
            XAML_Image.WidthRequest = diam;
            XAML_Image.HeightRequest = diam;

            // On iOS the button gets padding of 17 and the label a 3-unit top margin; other
            // platforms keep their XAML values.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                XAML_Button.Padding = 17;
                XAML_Label.Margin = new Thickness(0, 3, 0, 0);
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            this.Clicked?.Invoke(this, e);
        }

        private void XAML_Button_ClickedButton(object sender, EventArgs e) 
        {
            this.Clicked?.Invoke(this, e);
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (propertyName == "Width" || propertyName == "Height")
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    var width = this.Width;
                    var height = this.Height;
                });
            }
            // The base call runs for every property, so normal change notification is kept.
            base.OnPropertyChanged(propertyName);
        }
    }
}
