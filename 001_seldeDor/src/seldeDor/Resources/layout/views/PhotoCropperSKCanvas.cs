/*
 * Lets the user pick a rectangular part of a bitmap by dragging the four corners of a frame
 * painted over it. Each paint fits the bitmap into the canvas and stores the bitmap-to-canvas
 * matrix. The touch handler gets its touches from a TouchEffect hung on the parent view, turns
 * finger positions into canvas pixels and picks a corner near a press. It maps later moves back
 * through the inverted matrix into bitmap pixels. The crop rectangle stays in bitmap pixels the
 * whole time, so CroppedBitmap copies from it directly.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using TouchTracking;
using Xamarin.Forms;

namespace seldeDor.Resources.layout.views
{
    /// <summary>
    /// Shows a bitmap with a crop rectangle whose corners are dragged with the finger (through a
    /// TouchEffect on the parent view). CroppedBitmap gives the part inside the rectangle.
    /// </summary>
    public class PhotoCropperSKCanvas : SKCanvasView
    {
        /// <summary>
        /// Measured in canvas pixels, because it is compared with canvas-pixel distances. The drawn
        /// circles have half this radius (25), so a press counts slightly outside the visible ring.
        /// </summary>
        private const float CornerTouchRadius = 50;
        /// <summary>
        /// Measured in bitmap pixels, not canvas pixels.
        /// </summary>
        private const float MinimumSize = 10;

        private readonly SKBitmap bitmap;
        /// <summary>
        /// The crop rectangle in bitmap pixels; it starts 10 % inside each edge.
        /// </summary>
        private SKRect cropRect;
        /// <summary>
        /// Maps bitmap pixels to canvas pixels, as last painted.
        /// </summary>
        private SKMatrix bitmapToCanvas = SKMatrix.CreateIdentity();
        private readonly TouchEffect touchEffect = new TouchEffect { Capture = true };
        private View effectHost;
        /// <summary>
        /// Maps a touch id to the corner index it holds. A corner is held by at most one finger, so
        /// two fingers can drag two different corners at once.
        /// </summary>
        private readonly Dictionary<long, int> draggedCorners = new Dictionary<long, int>();

        public PhotoCropperSKCanvas(SKBitmap bitmap)
        {
            this.bitmap = bitmap;
            // For a 1000 x 800 bitmap this gives left 100, top 80, right 900, bottom 720.
            cropRect = new SKRect(0.1f * bitmap.Width, 0.1f * bitmap.Height, 0.9f * bitmap.Width, 0.9f * bitmap.Height);
            touchEffect.TouchAction += OnTouchAction;
            PaintSurface += OnPaintSurface;
        }

        public SKBitmap CroppedBitmap
        {
            get
            {
                // The float rectangle is rounded to whole pixels, and the result's size follows
                // from that rectangle.
                SKRectI rect = SKRectI.Round(cropRect);
                SKBitmap cropped = new SKBitmap(rect.Width, rect.Height);
                using (SKCanvas canvas = new SKCanvas(cropped))
                {
                    canvas.DrawBitmap(bitmap, rect, new SKRect(0, 0, rect.Width, rect.Height));
                }
                return cropped;
            }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // The touches are taken from the parent view, which the canvas fills.
            effectHost?.Effects.Remove(touchEffect);
            effectHost = Parent as View;
            effectHost?.Effects.Add(touchEffect);
        }

        private void OnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKCanvas canvas = args.Surface.Canvas;
            canvas.Clear(SKColors.Gray);

            // The bitmap is fitted whole and centred.
            float scale = Math.Min((float)info.Width / bitmap.Width, (float)info.Height / bitmap.Height);
            float x = (info.Width - scale * bitmap.Width) / 2;
            float y = (info.Height - scale * bitmap.Height) / 2;
            // Kept for OnTouchAction, so touches are read with the same mapping as the last paint.
            // Until the first paint it is the identity.
            bitmapToCanvas = SKMatrix.CreateScaleTranslation(scale, scale, x, y);
            canvas.DrawBitmap(bitmap, new SKRect(x, y, x + scale * bitmap.Width, y + scale * bitmap.Height));

            using (SKPaint edge = new SKPaint { Style = SKPaintStyle.Stroke, Color = SKColors.White, StrokeWidth = 3, IsAntialias = true })
            {
                canvas.DrawRect(bitmapToCanvas.MapRect(cropRect), edge);
                foreach (SKPoint corner in Corners())
                {
                    canvas.DrawCircle(bitmapToCanvas.MapPoint(corner), CornerTouchRadius / 2, edge);
                }
            }
        }

        private SKPoint[] Corners()
        {
            return new[]
            {
                new SKPoint(cropRect.Left, cropRect.Top),
                new SKPoint(cropRect.Right, cropRect.Top),
                new SKPoint(cropRect.Right, cropRect.Bottom),
                new SKPoint(cropRect.Left, cropRect.Bottom)
            };
        }

        private void OnTouchAction(object sender, TouchActionEventArgs args)
        {
            // Guards the division below against a view that has not been laid out.
            if (Width <= 0 || Height <= 0)
                return;
            // Touch locations come in view units, but the matrix works in canvas pixels. With
            // Width 360 and CanvasSize.Width 1080, x is multiplied by 3.
            SKPoint pixel = new SKPoint((float)(CanvasSize.Width * args.Location.X / Width), (float)(CanvasSize.Height * args.Location.Y / Height));

            switch (args.Type)
            {
                case TouchActionType.Pressed:
                    SKPoint[] corners = Corners();
                    for (int i = 0; i < corners.Length; i++)
                    {
                        SKPoint corner = bitmapToCanvas.MapPoint(corners[i]);
                        // Corners are tried in order 0 to 3, and the first free one within reach
                        // wins. When corners lie close together, the lower index is taken.
                        if (SKPoint.Distance(corner, pixel) < CornerTouchRadius && !draggedCorners.ContainsValue(i))
                        {
                            draggedCorners[args.Id] = i;
                            break;
                        }
                    }
                    break;

                case TouchActionType.Moved:
                    // TryInvert fails when the scale is zero, for instance after painting a
                    // zero-sized canvas. The move is then ignored.
                    if (draggedCorners.TryGetValue(args.Id, out int index) && bitmapToCanvas.TryInvert(out SKMatrix canvasToBitmap))
                    {
                        MoveCorner(index, canvasToBitmap.MapPoint(pixel));
                        InvalidateSurface();
                    }
                    break;

                case TouchActionType.Released:
                case TouchActionType.Cancelled:
                    // Removing an id that took no corner does nothing.
                    draggedCorners.Remove(args.Id);
                    break;
            }
        }

        /// <summary>
        /// Moves one corner (0 top left, 1 top right, 2 bottom right, 3 bottom left) to the point,
        /// inside the bitmap and keeping the rectangle at least MinimumSize wide and high.
        /// </summary>
        private void MoveCorner(int index, SKPoint point)
        {
            SKRect rect = cropRect;
            // Clamping keeps the dragged corner inside the bitmap, so CroppedBitmap reads from
            // inside it.
            float px = Math.Max(0, Math.Min(bitmap.Width, point.X));
            float py = Math.Max(0, Math.Min(bitmap.Height, point.Y));
            // The opposite edge limits each side. With Right 900, dragging corner 0 to x 950 sets
            // Left to 890.
            if (index == 0 || index == 3)
                rect.Left = Math.Min(px, rect.Right - MinimumSize);
            else
                rect.Right = Math.Max(px, rect.Left + MinimumSize);
            if (index == 0 || index == 1)
                rect.Top = Math.Min(py, rect.Bottom - MinimumSize);
            else
                rect.Bottom = Math.Max(py, rect.Top + MinimumSize);
            cropRect = rect;
        }
    }
}
