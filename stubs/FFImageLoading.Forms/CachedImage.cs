// Stand-in for FFImageLoading.Forms: an image view with the bindable properties the project's
// XAML and code set. The phone stand-in draws no pixels, so it shows its source, as Image does.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage), null);
        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);
        public static readonly BindableProperty CacheDurationProperty = BindableProperty.Create(nameof(CacheDuration), typeof(TimeSpan?), typeof(CachedImage), null);
        public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage), null);
        public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage), null);

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public Aspect Aspect
        {
            get { return (Aspect)GetValue(AspectProperty); }
            set { SetValue(AspectProperty, value); }
        }

        /// <summary>How long a downloaded image is kept; XAML gives it in days.</summary>
        [TypeConverter(typeof(CacheDurationConverter))]
        public TimeSpan? CacheDuration
        {
            get { return (TimeSpan?)GetValue(CacheDurationProperty); }
            set { SetValue(CacheDurationProperty, value); }
        }

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource ErrorPlaceholder
        {
            get { return (ImageSource)GetValue(ErrorPlaceholderProperty); }
            set { SetValue(ErrorPlaceholderProperty, value); }
        }

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource LoadingPlaceholder
        {
            get { return (ImageSource)GetValue(LoadingPlaceholderProperty); }
            set { SetValue(LoadingPlaceholderProperty, value); }
        }
    }

    public static class CachedImageEvents
    {
        public class FinishEventArgs : EventArgs
        {
        }
    }

    /// <summary>Turns a XAML string into an image source: a URL, an embedded resource (resource://) or a file.</summary>
    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            if (value.StartsWith("resource://", StringComparison.OrdinalIgnoreCase))
            {
                var uri = new Uri(value);
                string resource = uri.Host + uri.AbsolutePath.TrimEnd('/');
                string assemblyName = null;
                foreach (string part in uri.Query.TrimStart('?').Split('&'))
                {
                    if (part.StartsWith("assembly=", StringComparison.OrdinalIgnoreCase))
                    {
                        assemblyName = Uri.UnescapeDataString(part.Substring(9));
                    }
                }
                System.Reflection.Assembly assembly = assemblyName == null ? null : System.Reflection.Assembly.Load(new System.Reflection.AssemblyName(assemblyName));
                return ImageSource.FromResource(resource, assembly);
            }
            if (Uri.TryCreate(value, UriKind.Absolute, out Uri web) && (web.Scheme == "http" || web.Scheme == "https"))
            {
                return ImageSource.FromUri(web);
            }
            return ImageSource.FromFile(value);
        }
    }

    public class CacheDurationConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? (TimeSpan?)null : TimeSpan.FromDays(double.Parse(value, CultureInfo.InvariantCulture));
        }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(bool? enableFastRenderer)
        {
            // Init ignores the fast-renderer argument and only sets this flag, whereas the
            // library's Init sets up its platform renderer.
            IsInitialized = true;
        }
    }
}
