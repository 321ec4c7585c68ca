using System;
using System.Reflection;
using Xamarin.Forms;

namespace seldeDor.Resources.layout.converter
{
    public class LocalImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// The bound value is the file name inside the embedded Images folder. For example,
        /// "logo.png" becomes resource "caltaVo.Resources.Images.logo.png", looked up in this
        /// assembly.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ImageSource.FromResource(localPath + value?.ToString(),
                typeof(LocalImageSourceConverter).GetTypeInfo().Assembly);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("LocalImageSourceConverter ConvertBack");
        }

        string localPath = "caltaVo.Resources.Images.";
    }
}
