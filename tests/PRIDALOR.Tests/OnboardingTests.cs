/*
 * Walks the first-run flow page by page. The constructor calls Tables and Launch before each test,
 * and Dispose calls TestApp.End before the base cleanup. Each test sets a LanguageSelectionView as
 * the main page, picks a picker index, and presses each page's first button in turn. After each
 * press it finds the page now showing and checks its type and what the database recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIDALOR.PCLUtils;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Views.Authentication;
using PRIDALOR.Views.OnBoard;
using Xamarin.Forms;
using Xunit;
using static PRIDALOR.Tests.TestApp;

namespace PRIDALOR.Tests
{
    /// <summary>The first run's language choice and the three onboarding screens, as the user goes through them.</summary>
    [Collection("App")]
    public class OnboardingTests : HomeTest
    {
        public OnboardingTests()
        {
            Tables();
            Launch();
        }

        public override void Dispose()
        {
            TestApp.End();
            base.Dispose();
        }

        /// <summary>
        /// The page on top is the current page of the last modal, cast to NavigationPage. With no
        /// modals, it is the main page itself.
        /// </summary>
        static Page Shown => Application.Current.MainPage.Navigation.ModalStack.Select(p => ((NavigationPage)p).CurrentPage).LastOrDefault() ?? Application.Current.MainPage;

        /// <summary>
        /// Hands Until a lookup of the page's first Button, then raises a click on what comes back.
        /// </summary>
        static async Task Next(Page page) => ((IButtonController)await Until(() => page.Descendants().OfType<Button>().FirstOrDefault())).SendClicked();

        [Fact]
        public async Task Onboarding_after_the_language_choice_ends_on_the_login_page()
        {
            var language = new LanguageSelectionView(false);
            Application.Current.MainPage = language;
            language.FindByName<Picker>("PickerCtl").SelectedIndex = 0;

            await Next(language);
            Assert.Equal("English", (await UserinfoDbServices.GetCurentLanguage()).Single().LanguageName);
            await Next(Assert.IsType<OnBoardScreenOne>(Shown));
            await Next(Assert.IsType<OnBoardScreenTwo>(Shown));
            await Next(Assert.IsType<OnBoardScreenThress>(Shown));

            Assert.IsType<LoginView>(Shown);
            Assert.Empty(Application.Current.MainPage.Navigation.ModalStack);
            // Polls up to 100 times at 20 ms, about two seconds, so a stored flag that lands after
            // the page change still passes.
            for (int i = 0; i < 100 && UserinfoDbServices.GetInforScreen() != "GetOnBoard"; i++) await Task.Delay(20);
            Assert.Equal("GetOnBoard", UserinfoDbServices.GetInforScreen());
        }

        [Fact]
        public async Task Each_language_choice_is_stored_under_an_id_of_its_own()
        {
            var ids = new List<int>();
            // Tamil, Punjabi, then English again, as the other tests expect.
            foreach (var index in new[] { 9, 10, 0 })
            {
                var language = new LanguageSelectionView(false);
                Application.Current.MainPage = language;
                language.FindByName<Picker>("PickerCtl").SelectedIndex = index;
                await Next(language);
                ids.Add((await UserinfoDbServices.GetCurentLanguage()).Single().CurrentLanguageId);
            }
            // Three distinct ids mean no choice reused another's id.
            Assert.Equal(3, ids.Distinct().Count());
        }
    }
}
