using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.TranslateLanguage;
using Xamarin.Forms.Xaml;
using Xunit;

namespace PRIDALOR.Tests
{
    [Collection("App")]
    public class ResourcesTests
    {
        // What {i18n:Translate key} shows on a page.
        static object Translate(string key) => ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);

        [Fact]
        public void ChosenLanguageShowsTheLoginTextsInThatLanguage()
        {
            try
            {
                APIConstants.CurrentSelectedLang = "English";
                App.GetCurrentLanguage();
                Assert.Equal("Sign In", Translate("login_Sign_in"));
                Assert.Equal("Welcome", AppResources.loginTitle);

                APIConstants.CurrentSelectedLang = "Telugu";
                App.GetCurrentLanguage();
                Assert.Equal("te", APIConstants.Current_Lang);
                Assert.Equal("సైన్ ఇన్", Translate("login_Sign_in"));
                // A key the Telugu designer lacks falls back to English.
                Assert.Equal("Welcome", AppResources.loginTitle);
                // The Telugu class reads its own strings from the main assembly.
                Assert.Equal("నోటిఫికేషన్ వివరాలు", AppResources_te.notifydetails);

                APIConstants.CurrentSelectedLang = "Hindi";
                App.GetCurrentLanguage();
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
