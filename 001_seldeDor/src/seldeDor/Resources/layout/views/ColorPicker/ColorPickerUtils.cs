/*
 * Helpers for the colour picker views. One is a name-to-colour table, built lazily by reflecting
 * over Xamarin.Forms.Color's public static fields. The other is the hex formatting used by the
 * entry and mixer editors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace seldeDor.Resources.layout.views.ColorPicker
{
    public static class ColorPickerUtils
    {
        private static Dictionary<string, Color> colorDictionary;

        /// <summary>
        /// The named colours of Xamarin.Forms.Color by name, e.g. "Red".
        /// </summary>
        public static Dictionary<string, Color> GetColorDictionary
        {
            get
            {
                // The table is built on first access and then kept, so every caller gets the same
                // dictionary instance, and a change made by one caller is seen by all.
                if (colorDictionary == null)
                {
                    // Only fields of type Color are taken, so other static fields are left out.
                    colorDictionary = typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static)
                        .Where(info => info.FieldType == typeof(Color))
                        .ToDictionary(info => info.Name, info => (Color)info.GetValue(null));
                }
                return colorDictionary;
            }
        }

        /// <summary>
        /// "#AARRGGBB", or "#RRGGBB" without alpha.
        /// </summary>
        internal static string ToHex(Color color, bool withAlpha)
        {
            // Channels run from 0 to 1. For example, 0.5 becomes 127.5, which rounds to 128 and is
            // written as "80".
            int a = (int)System.Math.Round(color.A * 255);
            int r = (int)System.Math.Round(color.R * 255);
            int g = (int)System.Math.Round(color.G * 255);
            int b = (int)System.Math.Round(color.B * 255);
            return withAlpha ? string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", a, r, g, b) : string.Format("#{0:X2}{1:X2}{2:X2}", r, g, b);
        }
    }
}
