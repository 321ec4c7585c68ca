using SkiaSharp;
using System;

namespace seldeDor.Resources.layout.util.SkiaSharp
{
    public static class VMath
    {
        /// <summary>
        /// Rotates a SKPoited by an Alpha Angle
        /// </summary>
        /// <param name="alpha">degree (0-360°)</param>
        public static SKPoint Rotate(SKPoint a, float alpha)
        {
            // Degrees to radians. For example, 90 becomes pi/2.
            double b = Math.PI * alpha / 180;   //Ausrechnen des Radialen Winkels

            // The rotated X and Y
            double x = Math.Cos(b) * a.X - Math.Sin(b) * a.Y;
            double y = Math.Sin(b) * a.X + Math.Cos(b) * a.Y;

            // Counter-clockwise with y pointing up. On SkiaSharp's y-down canvas it turns
            // clockwise. Example: (1,0) rotated by 90 gives about (0,1).
            return new SKPoint((float)x, (float)y);
        }

        /// <summary>
        /// Returns the angle between a and b in degree (0-180°)
        /// </summary>
        public static float AngekBetweenVectors(SKPoint a, SKPoint b)
        {
            float l_a = AbsoluteValue(a);
            float l_b = AbsoluteValue(b);
            // A zero-length vector has no direction and gives 0. Rounding can push the ratio just
            // past 1 or -1, so it is clamped to that range.
            if (l_a == 0 || l_b == 0)
            {
                return 0;
            }
            double y = Math.Acos(Math.Max(-1, Math.Min(1, ScalarProduct(a, b) / (l_a * l_b))));

            return (float)(180 / Math.PI * y);
        }

        /// <summary>
        /// Returns the Angle to the X-Axis of a SKPoint
        /// </summary>
        public static float AngeltoXaxis(SKPoint a)
        {
            // The result lies in -180 to 180, not 0 to 360. On a y-down canvas, positive angles
            // point downward.
            double angle = Math.Atan2(a.Y, a.X);

            return (float)(180 / Math.PI * angle);
        }

        public static float ScalarProduct(SKPoint a, SKPoint b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        public static float AbsoluteValue(SKPoint a)
        {
            return (float)Math.Sqrt(a.X * a.X + a.Y * a.Y);
        }
    }
}
