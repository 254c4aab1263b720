using System;
using System.Linq;
using System.Threading.Tasks;
using CarouselView.FormsPlugin.Abstractions;
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Views;
using PRIDALOR.Views.Search;
using Xamarin.Forms;
using Xunit;
using static PRIDALOR.Tests.TestApp;

namespace PRIDALOR.Tests
{
    /// <summary>The search page's "choose current location", on a device whose GPS has a fix, against the web API stand-in.</summary>
    [Collection("App")]
    public class CurrentLocationTests : HomeTest, IClassFixture<ServerFixture>
    {
        /// <summary>
        /// The fixture is taken only so its server is running for these tests. The language and
        /// bottom-tab fields are set before Launch, which starts the launcher activity on them.
        /// </summary>
        public CurrentLocationTests(ServerFixture server)
        {
            APIConstants.CurrentSelectedLang = "English";
            APIConstants.Current_Lang = "en";
            APIConstants.PreviousClicked = BottomTabs.Home;
            Launch();
        }

        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("PRIDALOR_LOCATION", null);
            APIConstants.IsCurrentLocation = false;
            TestApp.End();
            base.Dispose();
        }

        /// <summary>
        /// Expects the master page's Detail to be a NavigationPage whose root holds exactly one
        /// CarouselViewControl; otherwise the cast or Single throws.
        /// </summary>
        static CarouselViewControl Cards(Page master) =>
            ((NavigationPage)((MasterPage)master).Detail).RootPage.Descendants().OfType<CarouselViewControl>().Single();

        [Fact]
        public async Task Choosing_the_current_location_adds_its_card_to_the_dashboard()
        {
            // Standing near Dharwad.
            await SignedInFarmer("9876512360");
            // PRIDALOR_LOCATION carries the fix as "latitude,longitude". Dispose clears it, so
            // later tests see no fix.
            Environment.SetEnvironmentVariable("PRIDALOR_LOCATION", "15.46,75.01");
            var master = new MasterPage();
            Application.Current.MainPage = master;
            var search = new SearchView(false);
            await ((NavigationPage)master.Detail).PushAsync(search, false);

            var current = search.FindByName<StackLayout>("currentLocationStk");
            current.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(current);

            // Choosing the location replaces MainPage with a new MasterPage, so the wait compares
            // against the one shown before the tap.
            await Until(() => Application.Current.MainPage is MasterPage shown && shown != master);
            var cards = Cards(Application.Current.MainPage);
            await Until(() => cards.ItemsSource?.Cast<DashboardModel>().Any(c => c.IsCurrentLocation) == true);
            Assert.Equal("Dharwad", cards.ItemsSource.Cast<DashboardModel>().Single(c => c.IsCurrentLocation).PlaceName);
        }

        [Fact]
        public async Task With_the_current_location_chosen_but_no_fix_the_dashboard_shows_the_saved_place()
        {
            await SignedInFarmer("9876512361");
            // The flag is set while PRIDALOR_LOCATION is empty, so the only card to expect is the
            // registered block, Shamshabad.
            APIConstants.IsCurrentLocation = true;

            var master = new MasterPage();
            Application.Current.MainPage = master;

            var cards = await Until(() => ((NavigationPage)master.Detail).RootPage.Descendants().OfType<CarouselViewControl>().SingleOrDefault());
            await Until(() => cards.ItemsSource?.Cast<DashboardModel>().Any(c => c.PlaceName == "Shamshabad") == true);
        }
    }
}
