// Stand-in for SkiaSharp.Views.Forms: a canvas view that, when invalidated, paints through
// PaintSurface on a real SkiaSharp raster surface of its size in pixels (the phone's density
// times its laid-out size), and keeps the last picture so it can be read back.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        public SKSize CanvasSize { get; private set; }

        /// <summary>The picture painted last, or null before the first paint.</summary>
        public SKImage Snapshot { get; private set; }

        public bool IgnorePixelScaling { get; set; }

        public bool EnableTouchEvents { get; set; }

        public void InvalidateSurface()
        {
            double scale = IgnorePixelScaling ? 1 : StandIn.Phone.Density;
            int width = (int)Math.Round(Width * scale);
            int height = (int)Math.Round(Height * scale);
            if (width <= 0 || height <= 0)
            {
                return;
            }
            var info = new SKImageInfo(width, height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
            CanvasSize = new SKSize(width, height);
            using (SKSurface surface = SKSurface.Create(info))
            {
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
                surface.Canvas.Flush();
                Snapshot?.Dispose();
                Snapshot = surface.Snapshot();
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }
    }
}
