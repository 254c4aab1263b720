using System.Globalization;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using Xunit;

namespace PRIDALOR.Tests
{
    [Collection("App")]
    public class ResourcesTests
    {
        // Sets the culture as App.GetCurrentLanguage does for a chosen language name.
        // TODO: call App.GetCurrentLanguage() once App.xaml.cs is in the build.
        static void ChooseLanguage(string name, string code)
        {
            APIConstants.CurrentSelectedLang = name;
            APIConstants.Current_Lang = code;
            AppResources.Culture = new CultureInfo(APIConstants.Current_Lang);
        }

        [Fact]
        public void ChosenLanguageShowsTheLoginTextsInThatLanguage()
        {
            try
            {
                ChooseLanguage("English", "en");
                Assert.Equal("Sign In", AppResources.login_Sign_in);
                Assert.Equal("Welcome", AppResources.loginTitle);

                ChooseLanguage("Telugu", "te");
                Assert.Equal("సైన్ ఇన్", AppResources.login_Sign_in);
                // A key the Telugu designer lacks falls back to English.
                Assert.Equal("Welcome", AppResources.loginTitle);
                // The Telugu class reads its own strings from the main assembly.
                Assert.Equal("నోటిఫికేషన్ వివరాలు", AppResources_te.notifydetails);

                ChooseLanguage("Hindi", "hi");
                Assert.Equal("साइन इन करें", AppResources.login_Sign_in);
                Assert.Equal("क्या आप ऐप से बाहर निकलना चाहते हैं?", AppResources.appexitmsg);
            }
            finally
            {
                AppResources.Culture = null;
                APIConstants.CurrentSelectedLang = "";
                APIConstants.Current_Lang = "";
            }
        }
    }
}
