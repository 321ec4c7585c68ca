using System;
using System.Globalization;
using Xamarin.Forms;

namespace seldeDor.Resources.layout.converter
{
    /// <summary>
    /// Turns true into false and false into true, in both directions.
    /// </summary>
    public class NegateBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
