using System;
using System.Globalization;
using System.Threading;
using PRIDALOR.DI;
using Java.Util;
using PRIDALOR.TranslateLanguage;
using PRIDALOR.PCLUtils;

[assembly: Xamarin.Forms.Dependency(typeof(PRIDALOR.Droid.TranslateLanguage.Localize))]
namespace PRIDALOR.Droid.TranslateLanguage
{
    public class Localize : ILocalize
    {
        /// <summary>
        /// Sets both the formatting culture and the resource-lookup culture, and only on the
        /// calling thread.
        /// </summary>
        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
            Console.WriteLine("CurrentCulture set: " + ci.Name);
        }

        /// <summary>
        /// The culture comes from the app's chosen language, not from the device locale; an empty
        /// setting defaults to "en".
        /// </summary>
        public CultureInfo GetCurrentCultureInfo()
        {
            if (APIConstants.Current_Lang == "")
            {
                APIConstants.Current_Lang = "en";
            }
            string androidLanguage = APIConstants.Current_Lang;
            var netLanguage = androidLanguage;
            System.Globalization.CultureInfo ci = null;
            try
            {
                // Falls back step by step: the full tag first, then the language part alone, then
                // "en", so this never returns null.
                ci = new System.Globalization.CultureInfo(netLanguage);

            }
            catch (CultureNotFoundException ex1) // IETF language tag is not convertible to a culture name (e.g. "zh-Hans-CN")
            {
                //use fallback
                try
                {
                    var fallback = ToDotnetFallbackLanguage(new PlatformCulture(netLanguage));
                    Console.WriteLine(netLanguage + " failed, trying " + fallback + " (" + ex1.Message + ")");
                    ci = new System.Globalization.CultureInfo(fallback);
                }
                catch (CultureNotFoundException ex2) // IETF language tag is not convertible to a culture name
                {
                    Console.WriteLine(netLanguage + " couldn't be set, using 'en' (" + ex2.Message + ")");
                    ci = new System.Globalization.CultureInfo("en");
                }
            }
            return ci;
        }

        /// <summary>
        /// Maps Android tags that .NET rejects or misreads, for example "ms-MY" becomes "ms" and
        /// "in-ID" becomes "id-ID". Any other tag passes through unchanged.
        /// </summary>
        string AndroidToDotnetLanguage(string androidLanguage)
        {
            Console.WriteLine("Android Language:" + androidLanguage);
            var netLanguage = androidLanguage;
            switch (androidLanguage)
            {
                case "ms-BN":   //"Malaysian (Brunei)"
                case "ms-MY":   //"Malaysian (Malaysia)"
                case "ms-SG":   //"Malaysian (Singapore)"
                    netLanguage = "ms";
                    break;
                case "in-ID":  //Indonesian (Indonesia)"
                    netLanguage = "id-ID"; // .NET falls back to Indonesian for all variants, so in-ID will work too, but first is needed (won't work with "id")
                    break;
                case "gsw-CH": // "Schwiizertüütsch (Swiss German)"
                    netLanguage = "de-CH"; // This should actually work fine per above, but doesn't, so fix here
                    break;
            }
            Console.WriteLine(".NET Language/Locale:" + netLanguage);
            return netLanguage;
        }

        //Helper method for the Fallback problem (did not convert language code);
        string ToDotnetFallbackLanguage(PlatformCulture platCulture)
        {
            Console.WriteLine(".NET Fallback Language:" + platCulture.LanguageCode);
            // For "gsw" the result is "de-CH"; any other code is returned as it is.
            var netLanguage = platCulture.LanguageCode; //use the first part of the identifier (two chars, usually);
            switch (platCulture.LanguageCode)
            {
                case "gsw":
                    netLanguage = "de-CH"; //equivalent to German (Switzerland) for this app;
                    break;
            }
            Console.WriteLine(".NET Fallback Language/Locale:" + netLanguage + " (application-specific)");
            return netLanguage;
        }

    }
}
