/*
 * Two-way binding converter between a byte and its text, falling back to DefaultValue.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace seldeDor.Resources.layout.converter
{
    public class ByteToStrConverter : IValueConverter
    {
        #region IValueConverter implementation
        public byte DefaultValue { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {           
            // A null binding value shows DefaultValue instead, so with the default of 0 the text
            // is "0".
            return System.Convert.ToString(value ?? DefaultValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Text such as "300" overflows a byte and "abc" fails to parse. Both return
            // DefaultValue instead of throwing.
            try
            {
                return System.Convert.ToByte(value);
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion
    }
}
