// Stand-in for Mono.Android's Java.Util (Locale), Java.Interop (Export) and Java.Net.
using System;
using System.Globalization;

namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        static Locale defaultLocale;

        public Locale(string language, string country)
        {
            Language = language ?? string.Empty;
            Country = country ?? string.Empty;
        }

        public string Language { get; }

        public string Country { get; }

        /// <summary>The phone's language setting; at first the culture this process runs in.</summary>
        public static Locale Default
        {
            get
            {
                if (defaultLocale == null)
                {
                    string[] parts = CultureInfo.CurrentUICulture.Name.Split('-');
                    defaultLocale = new Locale(parts[0].Length == 0 ? "en" : parts[0], parts.Length > 1 ? parts[parts.Length - 1] : string.Empty);
                }
                return defaultLocale;
            }
            set { defaultLocale = value; }
        }

        /// <summary>As Java writes it: "de_CH", or "de" without a country.</summary>
        public override string ToString() => Country.Length == 0 ? Language : Language + "_" + Country;
    }
}

namespace Java.Interop
{
    /// <summary>Gives a method a Java name, so a WebView page can call it on a bridge object.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute()
        {
        }

        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace Java.Net
{
    public sealed class URL : Java.Lang.Object
    {
        public URL(string spec)
        {
            Spec = spec;
        }

        public string Spec { get; }

        public override string ToString() => Spec;
    }
}
