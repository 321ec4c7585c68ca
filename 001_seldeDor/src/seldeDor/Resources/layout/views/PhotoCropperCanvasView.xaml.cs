/*
 * Hosts a PhotoCropperSKCanvas for the current bitmap and hands back the cropped result. Setting
 * Bitmap replaces the cropper. The Done button reads the cropper's CroppedBitmap and raises
 * ZALNOLIX_Done with it, and the paint handler draws that cropped bitmap uniformly scaled.
 */
using System;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using seldeDor.Resources.layout.util;

namespace seldeDor.Resources.layout.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoCropperCanvasView : ContentView
    {

        public event EventHandler<SKBitmap> ZALNOLIX_Done;

        private PhotoCropperSKCanvas photoCropper;
        private SKBitmap croppedBitmap;
        private SKBitmap bitmap;
        public SKBitmap Bitmap
        {
            get => bitmap;
            set
            {
                bitmap = value;
                // A new cropper is built for each assigned bitmap and replaces the previous one in
                // the host.
                canvasViewHost.Children.Clear();
                photoCropper = new PhotoCropperSKCanvas(value);
                canvasViewHost.Children.Add(photoCropper);
            }
        }

        public PhotoCropperCanvasView()
        {
            InitializeComponent();

        }

        private void OnDoneButtonClicked(object sender, EventArgs args)
        {
            // Callback with the cropped bitmap
            croppedBitmap = photoCropper.CroppedBitmap;
            // The stored cropped bitmap is also what OnCanvasViewPaintSurface draws.
            ZALNOLIX_Done(this, croppedBitmap);
        }

        private void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKCanvas canvas = args.Surface.Canvas;


            // Background
            canvas.Clear();

            // Draw the cropped bitmap
            canvas.DrawBitmap(croppedBitmap, info.Rect, BitmapStretch.Uniform);
        }
    }
}
