namespace caltaVo.utils
{
    /// <summary>
    /// A platform locale such as "de_CH" or "de-CH"; LanguageCode is its language part ("de").
    /// </summary>
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            string platformString = (platformCultureString ?? string.Empty).Replace("_", "-");
            int dashIndex = platformString.IndexOf('-');
            LanguageCode = dashIndex > 0 ? platformString.Substring(0, dashIndex) : platformString;
        }

        public string LanguageCode { get; }
    }
}
