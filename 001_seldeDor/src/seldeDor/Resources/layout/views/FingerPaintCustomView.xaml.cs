/*
 * A Xamarin.Forms view for finger painting that wraps a SkiaSharp canvas named canvasView and
 * binds to itself. Bitmap reads and writes go to the canvas, and Clear is passed on to the canvas
 * as well. Tap handlers change the line color on the Settings object read from the canvas. A
 * bindable background color repaints both the outer layout and the painting grid.
 */
namespace seldeDor.Resources.layout.views
{
    using caltaVo;
    using seldeDor.Resources.layout.util.SkiaSharp;
    using SkiaSharp;
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FingerPaintCustomView : ContentView
    {
        #region Contructor

        public FingerPaintCustomView()
        {
            InitializeComponent();

            // Set DataBinding context
            BindingContext = this;

            // This must come after InitializeComponent, because canvasView only exists once the
            // XAML has loaded.
            Settings = canvasView.Settings;
            // Setting this fires the property-changed callback unless the color equals the
            // Transparent default. That callback reaches XAML-named elements, so it must also
            // follow InitializeComponent.
            MainColor = CaltaVo.Settings.Colors.MainColor;
        }

        #endregion

        #region BindableProperties

        /// <summary>
        /// Main color binding property
        /// </summary>
        public static BindableProperty MainColorProperty = BindableProperty.Create(
            nameof(MainColor), typeof(Color),
            typeof(FingerPaintCustomView), Color.Transparent,
            BindingMode.OneWay, propertyChanged: (bindable, oldVal, newVal) =>
            {
                ((FingerPaintCustomView)bindable).XAML_MainLayout.BackgroundColor = (Color)newVal;
                ((FingerPaintCustomView)bindable).XAML_FingerPaintGrid.BackgroundColor = (Color)newVal;
            });

        /// <summary>
        /// Main color property
        /// </summary>
        public Color MainColor
        {
            get { return (Color)GetValue(MainColorProperty); }
            set { SetValue(MainColorProperty, value); }
        }

        /// <summary>
        /// Skia bitmap to make things work
        /// </summary>
        public SKBitmap Bitmap
        {
            get => canvasView.Bitmap;
            set
            {
                canvasView.Bitmap = value;
                // Without a forced redraw, the new bitmap would not appear until something else
                // invalidates the surface.
                canvasView.InvalidateSurface();
            }
        }
        #endregion

        #region Settings

        public SkiaSharpSettings Settings { get; private set; }

        #endregion


        #region Events

        public void Clear()
        {
            canvasView.Clear();
        }

        void RedTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Settings.LineColor = SKColors.Red;
        }

        void BlueTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Settings.LineColor = SKColors.Blue;
        }

        void GreenTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Settings.LineColor = SKColors.Green;
        }

        #endregion
    }
}
