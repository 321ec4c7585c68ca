/*
 * Adds a DrawBitmap overload to SKCanvas that places a bitmap inside a destination rectangle by a
 * stretch mode and two alignments. The method picks a scale factor from the stretch mode. Align
 * then turns the scaled size into a start coordinate on each axis. Except for Fill, drawing is
 * clipped to dest.
 */
using System;
using SKBitmap = global::SkiaSharp.SKBitmap;
using SKCanvas = global::SkiaSharp.SKCanvas;
using SKPaint = global::SkiaSharp.SKPaint;
using SKRect = global::SkiaSharp.SKRect;

namespace seldeDor.Resources.layout.util
{
    public static class SKCanvasExtensions
    {
        /// <summary>
        /// Draws the bitmap into dest: Fill stretches it to dest, None keeps its size, Uniform
        /// fits it whole and UniformToFill covers dest (cut to dest). The alignments place it
        /// where it does not fill dest.
        /// </summary>
        public static void DrawBitmap(this SKCanvas canvas, SKBitmap bitmap, SKRect dest, BitmapStretch stretch,
            BitmapAlignment horizontal = BitmapAlignment.Center, BitmapAlignment vertical = BitmapAlignment.Center, SKPaint paint = null)
        {
            // Fill maps the whole bitmap onto dest directly, so it needs no scale, alignment or
            // clipping.
            if (stretch == BitmapStretch.Fill)
            {
                canvas.DrawBitmap(bitmap, dest, paint);
                return;
            }

            // Scale 1 is the None case. Example: for a 200×100 bitmap in a 100×100 dest, Uniform
            // takes min(0.5, 1) = 0.5 and gives 100×50, while UniformToFill takes max = 1 and
            // gives 200×100.
            float scale = 1;
            if (stretch == BitmapStretch.Uniform)
                scale = Math.Min(dest.Width / bitmap.Width, dest.Height / bitmap.Height);
            else if (stretch == BitmapStretch.UniformToFill)
                scale = Math.Max(dest.Width / bitmap.Width, dest.Height / bitmap.Height);

            float width = scale * bitmap.Width;
            float height = scale * bitmap.Height;
            float x = Align(horizontal, dest.Left, dest.Right, width);
            float y = Align(vertical, dest.Top, dest.Bottom, height);

            canvas.Save();
            // The clip cuts whatever overflows dest under UniformToFill or None. Save and Restore
            // remove the clip again, so later drawing on the canvas is not affected.
            canvas.ClipRect(dest);
            canvas.DrawBitmap(bitmap, new SKRect(x, y, x + width, y + height), paint);
            canvas.Restore();
        }

        private static float Align(BitmapAlignment alignment, float start, float end, float size)
        {
            switch (alignment)
            {
                case BitmapAlignment.Start:
                    return start;
                case BitmapAlignment.End:
                    return end - size;
                default:
                    // Centres the image. For example, start 0, end 100 and size 50 give 25. When
                    // size exceeds the span, the offset is negative, so an oversized image is cut
                    // equally on both sides.
                    return start + (end - start - size) / 2;
            }
        }
    }
}
