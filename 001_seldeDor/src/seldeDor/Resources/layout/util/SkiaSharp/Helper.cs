/*
 * Maps touch points to canvas pixels and then to bitmap coordinates. GetScaledBitmap fits a bitmap
 * into the canvas and stores the inverse of that fit in inverseBitmapMatrix. The instance
 * ConvertToBitmap overloads read that field, so GetScaledBitmap must run first and again after any
 * canvas or bitmap size change.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using Xamarin.Forms;

namespace seldeDor.Resources.layout.util.SkiaSharp
{
    public class Helper
    {
        /// <summary>
        /// Written only by GetScaledBitmap. It maps canvas pixels back to bitmap pixels.
        /// </summary>
        public SKMatrix inverseBitmapMatrix;

        /// <summary>
        /// Keeps the aspect ratio, centres the bitmap, and returns its destination rectangle.
        /// Example: a 1000x500 canvas and a 200x200 bitmap give scale min(5, 2.5) = 2.5, tx = 250,
        /// ty = 0, and the rectangle (250, 0, 750, 500).
        /// </summary>
        public SKRect GetScaledBitmap(SKImageInfo info, SKBitmap bitmap)
        {
            if (bitmap == null) throw new ArgumentNullException(nameof(bitmap));

            // scale bitmap to fit display, get inverse matrix
            float scale = Math.Min((float)info.Width / bitmap.Width, (float)info.Height / bitmap.Height);
            // The leftover space is split evenly, so one axis always gets 0.
            float tx = (info.Width - scale * bitmap.Width) / 2;
            float ty = (info.Height - scale * bitmap.Height) / 2;

            SKMatrix matrix = SKMatrix.MakeIdentity();
            matrix.SetScaleTranslate(scale, scale, tx, ty);
            matrix.TryInvert(out inverseBitmapMatrix);

            return new SKRect(tx, ty, tx + scale * bitmap.Width, ty + scale * bitmap.Height);
        }
        /// <summary>
        /// Scales from Forms units to canvas pixels by CanvasSize divided by view size. Example: a
        /// canvas 1080 wide, a view 360 wide, and X 100 give 300. A zero view width makes the
        /// double division infinite or NaN.
        /// </summary>
        public static SKPoint ConvertToPixel(Xamarin.Forms.Point pt, SKCanvasView canvasView, ContentView view)
        {
            if (canvasView == null) throw new ArgumentNullException(nameof(canvasView));
            if (view == null) throw new ArgumentNullException(nameof(view));

            return new SKPoint((float)(canvasView.CanvasSize.Width * pt.X / view.Width),
                               (float)(canvasView.CanvasSize.Height * pt.Y / view.Height));
        }

        /// <summary>
        /// Same scaling as the overload above, but with an explicit width and height for when no
        /// ContentView is at hand.
        /// </summary>
        public static SKPoint ConvertToPixel(Xamarin.Forms.Point pt, SKCanvasView canvasView, double width, double height)
        {
            if (canvasView == null) throw new ArgumentNullException(nameof(canvasView));

            return new SKPoint((float)(canvasView.CanvasSize.Width * pt.X / width),
                               (float)(canvasView.CanvasSize.Height * pt.Y / height));
        }
        public SKPoint ConvertToBitmap(SKPoint pixelLocation)
        {
            return inverseBitmapMatrix.MapPoint(pixelLocation);
        }
        public SKPoint ConvertToBitmap(Xamarin.Forms.Point pt, SKCanvasView canvasView, ContentView view)
        {
            SKPoint pixelLocation = ConvertToPixel(pt, canvasView, view);
            return inverseBitmapMatrix.MapPoint(pixelLocation);
        }
        public SKPoint ConvertToBitmap(Xamarin.Forms.Point pt, SKCanvasView canvasView, double width, double height)
        {
            SKPoint pixelLocation = ConvertToPixel(pt, canvasView, width, height);
            return inverseBitmapMatrix.MapPoint(pixelLocation);
        }
    }
}
