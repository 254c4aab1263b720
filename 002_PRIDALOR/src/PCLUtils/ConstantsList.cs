/*
 * Lists the language display names offered to the user: thirteen entries read from the localized
 * AppResources strings.
 */
using System.Collections.Generic;
using PRIDALOR.Resx;

namespace PRIDALOR.PCLUtils
{
    public class ConstantsList
    {
        /// <summary>
        /// Filled once, when the class is first used, so the names stay in the culture active at
        /// that moment, and the entry order fixes each language's index.
        /// </summary>
        public static List<string> LanguagesList = new List<string>() {
            AppResources.Language_en,
            AppResources.Language_te,
            AppResources.Language_hindi,
            AppResources.Language_assamese,
            AppResources.Language_gujarati,
            AppResources.Language_kannada,
            AppResources.Language_malayalam,
            AppResources.Language_marathi,
            AppResources.Language_oriya,
            AppResources.Language_tamil,
            AppResources.Language_Punjabi,
            AppResources.Language_Bengali,
            AppResources.Language_Mizo
        };
    }

}
