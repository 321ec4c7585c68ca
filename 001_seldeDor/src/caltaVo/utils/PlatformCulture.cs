namespace caltaVo.utils
{
    /// <summary>
    /// A platform locale such as "de_CH" or "de-CH", split into language ("de") and locale
    /// ("CH") code; without a locale part LocaleCode is empty.
    /// </summary>
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            PlatformString = (platformCultureString ?? string.Empty).Replace("_", "-");
            int dashIndex = PlatformString.IndexOf('-');
            if (dashIndex > 0)
            {
                LanguageCode = PlatformString.Substring(0, dashIndex);
                LocaleCode = PlatformString.Substring(dashIndex + 1);
            }
            else
            {
                LanguageCode = PlatformString;
                LocaleCode = string.Empty;
            }
        }

        public string PlatformString { get; }

        public string LanguageCode { get; }

        public string LocaleCode { get; }

        public override string ToString()
        {
            return PlatformString;
        }
    }
}
