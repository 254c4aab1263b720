namespace PRIDALOR.TranslateLanguage
{
    /// <summary>
    /// A platform language tag such as "en-US" or "pt_BR"; LanguageCode is its language part.
    /// </summary>
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            var platformString = platformCultureString.Replace("_", "-");
            var dashIndex = platformString.IndexOf("-");
            LanguageCode = dashIndex > 0 ? platformString.Substring(0, dashIndex) : platformString;
        }
        public string LanguageCode { get; private set; }
    }
}
