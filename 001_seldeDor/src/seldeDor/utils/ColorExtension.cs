using Xamarin.Forms;

namespace seldeDor.utils
{
    public static class ColorExtension
    {
        /// <summary>
        /// "#RRGGBB", alpha dropped.
        /// </summary>
        public static string GetHexValueNoTransparent(this Color color)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}", (int)System.Math.Round(color.R * 255), (int)System.Math.Round(color.G * 255), (int)System.Math.Round(color.B * 255));
        }

        /// <summary>
        /// Black text on light backgrounds, white text on dark ones.
        /// </summary>
        public static Color GetWritingColorBasedBackground(this Color background)
        {
            double luminance = 0.299 * background.R + 0.587 * background.G + 0.114 * background.B;
            return luminance > 0.5 ? Color.Black : Color.White;
        }
    }
}
