/*
 * Drives the app's pages end to end: each test signs a farmer in through the web API, then opens a
 * page by setting it as the main page or through the app's own buttons. It presses controls
 * through their gesture recognizers and button controllers, waits with Until for what the app
 * shows, and checks that against the server's records. The constructor sets shared language
 * settings, creates the database tables and launches the launcher activity before any test body
 * runs. Dispose ends the activity and closes the database before the base class deletes the test's
 * home folder. Helpers walk the logical tree to find views by type, text or gesture, and
 * AdvisoryShown, DashboardShown and DaysShown build on them to open a page and wait until it is
 * ready for assertions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CarouselView.FormsPlugin.Abstractions;
using MediaManager;
using Newtonsoft.Json.Linq;
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI.WebApiServices;
using PRIDALOR.Views;
using PRIDALOR.Views.Authentication;
using PRIDALOR.Views.Controls;
using PRIDALOR.Views.Search;
using PRIDALOR.Views.CropAdvisoryView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using static PRIDALOR.Tests.TestApp;

namespace PRIDALOR.Tests
{
    /// <summary>
    /// The registration, advisory, feedback, dashboard and forecast pages doing their jobs through
    /// their handlers, in the app as the Android stand-in starts it, against the web API stand-in.
    /// </summary>
    [Collection("App")]
    public class PagesTests : HomeTest, IClassFixture<ServerFixture>
    {
        /// <summary>
        /// Message texts of every alert a page raises while this test runs. Both the subscription
        /// callback and Alerted lock on the list, because alerts can come from work the app
        /// finishes off the test's thread.
        /// </summary>
        readonly List<string> alerts = new List<string>();

        /// <summary>
        /// By the time this body runs, the HomeTest constructor has already pointed HOME at a fresh
        /// folder and called Forms.Init. Taking ServerFixture through IClassFixture makes xUnit
        /// start one API server on ServerPort.Port, shared by every test in this class. Because
        /// that server is shared, the tests sign in with different mobile numbers so their farmers'
        /// records stay apart.
        /// </summary>
        public PagesTests(ServerFixture server)
        {
            // These settings are process-wide statics, so they are reset before each launch
            // whatever an earlier test left in them.
            APIConstants.CurrentSelectedLang = "English";
            APIConstants.Current_Lang = "en";
            APIConstants.PreviousClicked = BottomTabs.Home;
            // The app's tables are made before the app starts, which then reads them at once.
            Tables();
            // Launch has to come after Tables, because the started app reads those tables straight
            // away.
            Launch();
            // Xamarin.Forms publishes this signal whenever a page calls DisplayAlert. Only the
            // message text is kept, which is what Alerted compares against resource strings.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, a) => { lock (alerts) alerts.Add(a.Message); });
        }

        /// <summary>
        /// Unsubscribing comes first so no alert lands in the list after the test. End finishes the
        /// activity and closes the database connection. Only after that does the base Dispose
        /// restore HOME and delete the folder; an IOException from that delete is swallowed.
        /// </summary>
        public override void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            TestApp.End();
            base.Dispose();
        }

        /// <summary>
        /// Exact match on the whole message, read under the same lock the subscription writes
        /// under.
        /// </summary>
        bool Alerted(string message) { lock (alerts) return alerts.Contains(message); }

        /// <summary>
        /// Fires only the first tap recognizer, which runs its Tapped event and command. First
        /// throws if the view has no TapGestureRecognizer.
        /// </summary>
        static void Tap(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);

        /// <summary>
        /// Pre-order walk of the logical tree: the root comes first, then each child's whole
        /// subtree in order. Example: a page holding a StackLayout with two Labels yields page,
        /// layout, label, label.
        /// </summary>
        static IEnumerable<Element> All(Element root) =>
            new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(All));

        /// <summary>
        /// A label with formatted text gives the concatenation of its spans, so spans "32" and "°C"
        /// read as "32°C". A plain label gives its Text, which may be null.
        /// </summary>
        static IEnumerable<string> Texts(Element root) => All(root).OfType<Label>()
            .Select(l => l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text);

        // The bottom tab that shows the given text.
        static StackLayout Tab(Page page, string text) => All(page).OfType<StackLayout>().Single(t => t.GestureRecognizers.Count > 0 && Texts(t).Contains(text));

        /// <summary>
        /// Reads the advisories straight from the server, outside any page, so the tests can
        /// compare a page with what the server actually holds. The profile passed in is the
        /// TypeOfRole value that SignedInFarmer returns.
        /// </summary>
        static async Task<List<ObjCropAdvisoryDetail>> Advisories(string profile) =>
            (await CropAdvisoryApiServices.GetCropAdvisoryDetails(new JObject { { "Id", profile }, { "LanguageType", "English" },
                { "Type", "Farmer" }, { "RefreshDateTime", "2019-01-01" } }, APIConstants.GetCropAdvisoryTopValues)).ObjCropAdvisoryDetailsList;

        /// <summary>
        /// The cast throws if the running application is not the app's App class.
        /// </summary>
        static App App => (App)Application.Current;

        // The registration page as the login page's sign-up button opens it.
        static RegistrationView RegistrationFromLogin()
        {
            // Making LoginView the main page replaces whatever the launch put there, so the modal
            // stack starts out empty.
            var login = new LoginView();
            App.MainPage = login;
            ((IButtonController)login.FindByName<Button>("btn_signUp")).SendClicked();
            // Relies on the sign-up click having already pushed its modal NavigationPage when
            // SendClicked returns. The registration page is that modal's current page.
            return (RegistrationView)((NavigationPage)App.MainPage.Navigation.ModalStack.Last()).CurrentPage;
        }

        static FloatingLabelInput Input(Page page, string name) => page.FindByName<FloatingLabelInput>(name);

        [Fact]
        public async Task Registration_sends_the_farmer_with_the_chosen_place()
        {
            var page = RegistrationFromLogin();
            var state = page.FindByName<Picker>("cpic_state");
            // Each picker fills asynchronously, and a lower picker fills only after the level
            // above it is chosen. That is why each pick waits for its item to appear before
            // selecting it.
            await Until(() => state.Items.Contains("Telangana"));
            state.SelectedIndex = state.Items.IndexOf("Telangana");
            var district = page.FindByName<Picker>("cpic_district");
            await Until(() => district.Items.Contains("Rangareddy"));
            district.SelectedIndex = district.Items.IndexOf("Rangareddy");
            var block = page.FindByName<Picker>("cpic_block");
            await Until(() => block.Items.Contains("Chevella"));
            block.SelectedIndex = block.Items.IndexOf("Chevella");
            Input(page, "cent_fullname").Text = "Lakshmi";
            Input(page, "cent_mobile").Text = "9876512340";
            // Village and Panchayat, optional, are left untouched.
            page.FindByName<CheckBox>("checkBox").IsChecked = true;

            ((IButtonController)page.FindByName<Button>("btn_register")).SendClicked();

            // A successful registration closes the registration modal, so an empty modal stack
            // shows the flow completed.
            await Until(() => App.MainPage.Navigation.ModalStack.Count == 0);
            Assert.True(Alerted(AppResources.regdnsucs));
            // Reads the stored farmer back from the server to confirm the block id and name really
            // arrived there.
            var login = await UserinfoApiServices.GettingLoginDetails(new JObject { { "LogInId", "9876512340" }, { "LogInPassword", "" },
                { "LanguageType", "English" }, { "Refreshdatetime", "2016-01-01" } }, APIConstants.GetUserLoginDetails);
            Assert.Equal(1012, login.ObjUserList[0].BlockID);
            Assert.Equal("Lakshmi", login.ObjUserList[0].FirstName);
        }

        [Fact]
        public async Task Registration_without_a_mobile_number_is_refused()
        {
            var page = RegistrationFromLogin();
            // Clearing the mobile number is enough to test this rule; the other fields stay at
            // whatever the page starts with.
            Input(page, "cent_mobile").Text = "";

            ((IButtonController)page.FindByName<Button>("btn_register")).SendClicked();

            await Until(() => Alerted(AppResources.plsentmbnum));
            // The refused registration leaves its one modal open.
            Assert.Single(App.MainPage.Navigation.ModalStack);
        }

        [Fact]
        public async Task Back_to_login_closes_the_registration()
        {
            var page = RegistrationFromLogin();

            // The back link is a tappable StackLayout found by its resource text. SingleOrDefault
            // throws if more than one tappable layout shows that text.
            Tap(await Until(() => All(page).OfType<StackLayout>().SingleOrDefault(t => t.GestureRecognizers.Count > 0 && Texts(t).Contains(AppResources.backTo))));

            await Until(() => App.MainPage.Navigation.ModalStack.Count == 0);
        }

        // The details page of the signed-in farmer's advisory with the given id, shown in the app.
        async Task<(CropAdvisoryPage page, NavigationPage nav, ObjCropAdvisoryDetail advisory, string profile)> AdvisoryShown(string mobile, int id)
        {
            // Every advisory call sends the returned TypeOfRole as the profile id.
            var profile = await SignedInFarmer(mobile);
            var advisory = (await Advisories(profile)).Single(a => a.CropAdvisoryID == id);
            // The page reads the advisory it shows from this shared list; here the list holds only
            // the chosen advisory.
            APIConstants.CropAdvisoryDetailsALLList = new List<ObjCropAdvisoryDetail> { advisory };
            var page = new CropAdvisoryPage(0, advisory.StateID, advisory.DistrictID, advisory.BlockID);
            var nav = new NavigationPage(page);
            App.MainPage = nav;
            // A matching title shows the page has bound this advisory, so callers can assert on
            // the other labels without waiting again.
            await Until(() => page.FindByName<Label>("lbl_texttitle").Text == advisory.Title);
            return (page, nav, advisory, profile);
        }

        /// <summary>
        /// Each cell of these lists is a ViewCell, and the tappable view of the first row is its
        /// View.
        /// </summary>
        static View Item(ListView list) => list.TemplatedItems.Select(c => ((ViewCell)c).View).First();

        [Fact]
        public async Task Advisory_page_shows_the_advisory_and_its_image_attachment()
        {
            var (page, nav, advisory, _) = await AdvisoryShown("9876512341", 1);

            Assert.Equal(advisory.Category, page.FindByName<Label>("lbl_textcateg").Text);
            Assert.Equal(advisory.Location, page.FindByName<Label>("lbl_location").Text);
            Assert.Equal(advisory.WeatherCondition, page.FindByName<Label>("lbl_wthrcondition").Text);
            Assert.Equal(advisory.Recommendations, page.FindByName<Label>("lbl_recomdtns").Text);
            var images = page.FindByName<ListView>("lv_images");
            // The image list becomes visible only once the advisory's image attachments are
            // loaded.
            await Until(() => images.IsVisible);

            // Tapping the image opens the preview of that attachment.
            Tap(Item(images));
            // The tap pushes ImagesPreview onto the same NavigationPage, so it becomes the current
            // page at once.
            var preview = Assert.IsType<ImagesPreview>(nav.CurrentPage);
            await Until(() => preview.FindByName<Image>("imv_View").Source is UriImageSource);
            Assert.EndsWith("/files/paddy-field.png", ((UriImageSource)preview.FindByName<Image>("imv_View").Source).Uri.ToString());
        }

        [Fact]
        public async Task The_next_advisory_after_an_image_preview_lists_its_own_image()
        {
            var (page, nav, first, _) = await AdvisoryShown("9876512352", 1);
            var images = page.FindByName<ListView>("lv_images");
            await Until(() => images.IsVisible);
            // A second advisory of the place, with the image of advisory 3.
            var second = JObject.FromObject(first).ToObject<ObjCropAdvisoryDetail>();
            second.CropAdvisoryID = 3;
            APIConstants.CropAdvisoryDetailsALLList.Add(second);

            // Back from the image preview, the page is bound again, now with the second advisory.
            Tap(Item(images));
            // Pops the image preview; coming back is what triggers the rebind that takes the
            // two-item list into account.
            Droid.MainActivity.context.OnBackPressed();
            var next = page.FindByName<Image>("lb_Rightarrow");
            // The right arrow appears only once the page knows there is a further advisory.
            await Until(() => next.IsVisible);
            Tap(next);

            // The exact sequence check means the list holds only advisory 3's image, with no row
            // left over from advisory 1.
            await Until(() => images.TemplatedItems.Select(c => ((CropAdvisoryImages)c.BindingContext).CAAID).SequenceEqual(new[] { 3 }));
        }

        [Fact]
        public async Task Audio_pop_up_plays_the_advisory_audio_attachment()
        {
            var (page, _, _, _) = await AdvisoryShown("9876512342", 1);
            var audios = page.FindByName<ListView>("lv_audios");
            await Until(() => audios.IsVisible);
            string played = null;
            // Captures the media URI the shared media player switches to. The handler is removed
            // in finally so a failed assertion doesn't leave it attached for later tests.
            EventHandler<MediaManager.Media.MediaItemEventArgs> changed = (s, e) => played = ((MediaManager.Library.MediaItem)e.MediaItem).MediaUri;
            CrossMediaManager.Current.MediaItemChanged += changed;
            try
            {
                Tap(Item(audios));
                // The audio row opens a bottom pop-up, which is the last page on the pop-up stack.
                var popup = Assert.IsType<AudioPopupPageBottom>(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Last());
                Tap(popup.FindByName<Image>("playPauseImage"));

                await Until(() => played != null);
                Assert.EndsWith("/files/advisory-audio.wav", played);

                // Back closes the pop-up alone; the advisory stays open.
                Droid.MainActivity.context.OnBackPressed();
                await Until(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count == 0);
                // IsFinishing false shows back was consumed by the pop-up and did not close the
                // activity.
                Assert.False(Droid.MainActivity.context.IsFinishing);
            }
            finally { CrossMediaManager.Current.MediaItemChanged -= changed; }
        }

        // The tappable frame that shows the given text.
        static Task<Frame> Button(Page page, string text) => Until(() => All(page).OfType<Frame>().SingleOrDefault(f => f.GestureRecognizers.Count > 0 && Texts(f).Contains(text)));

        [Fact]
        public async Task Feedback_from_the_advisory_sends_the_chosen_rating()
        {
            var (page, nav, advisory, profile) = await AdvisoryShown("9876512343", 1);
            Tap(await Button(page, AppResources.feedback));
            // The feedback button pushes the feedback page onto the advisory's NavigationPage.
            var feedback = Assert.IsType<CropAdvisoryFeedbackView>(nav.CurrentPage);

            Tap(feedback.FindByName<Image>("starBlankFour"));
            // Tapping a blank star reveals its selected counterpart.
            Assert.True(feedback.FindByName<Image>("starSelectedFour").IsVisible);
            Tap(await Button(feedback, AppResources.submit));

            // A successful submit pops back to the advisory page.
            await Until(() => nav.CurrentPage == page);
            // The page writes the new feedback id and average straight into the advisory object it
            // was given, which is the one in the shared list.
            Assert.True(advisory.FeedbackID > 0);
            Assert.Equal(4, advisory.AvgFeedback);
            // A fresh fetch shows the server stored the same feedback id with rating 4.
            var again = (await Advisories(profile)).Single(a => a.CropAdvisoryID == 1);
            Assert.Equal(advisory.FeedbackID, again.FeedbackID);
            Assert.Equal(4, again.Rating);
        }

        [Fact]
        public async Task Feedback_without_a_rating_is_refused()
        {
            var list = await Advisories(await SignedInFarmer("9876512344"));
            var feedback = new CropAdvisoryFeedbackView(list[0], list);
            App.MainPage = feedback;
            // The shared rating is zeroed after the view is built, so submit sees no star chosen.
            APIConstants.FeedBackValue = 0;

            Tap(await Button(feedback, AppResources.submit));

            await Until(() => Alerted(AppResources.starratingaler));
            // FeedbackID stays 0 because no feedback record was created for the advisory.
            Assert.Equal(0, list[0].FeedbackID);
        }

        // The dashboard as the app shows it after sign-in, once its first card has its advisories.
        async Task<(DashboardPage page, NavigationPage nav, CarouselViewControl carousel)> DashboardShown(string mobile)
        {
            await SignedInFarmer(mobile);
            var master = new MasterPage();
            App.MainPage = master;
            // The master page's detail is a NavigationPage whose root is the dashboard. The casts
            // throw if that layout differs.
            var nav = (NavigationPage)master.Detail;
            var page = (DashboardPage)nav.RootPage;
            // The carousel is added to the dashboard only after it loads, hence the wait.
            var carousel = await Until(() => All(page).OfType<CarouselViewControl>().SingleOrDefault());
            // The app's loads finish off the test's thread, so the card is read once it is built.
            await Until(() => carousel.SelectedItem is DashboardModel m && m.Crops?.Count > 0 && carousel.Content?.BindingContext == m);
            return (page, nav, carousel);
        }

        [Fact]
        public async Task Dashboard_card_shows_the_place_weather_and_its_advisories()
        {
            // SignedInFarmer registers every farmer at block 1011, so the first card is that
            // block's place.
            var (page, nav, carousel) = await DashboardShown("9876512345");

            var card = (DashboardModel)carousel.SelectedItem;
            var texts = Texts(carousel.Content).ToList();
            Assert.Equal("Shamshabad", card.PlaceName);
            Assert.Contains("Shamshabad", texts);
            Assert.Contains(card.WindSpeed, texts);
            Assert.Contains(card.RainFall, texts);
            // Max temperature is matched as a substring because its label holds more than the
            // value alone.
            Assert.Contains(texts, t => t != null && t.Contains(card.MaxTemp));

            // Choosing an advisory of the card opens its details, with all its texts.
            var list = All(carousel.Content).OfType<ListView>().Single();
            var chosen = card.Crops.First();
            // Setting SelectedItem is enough to trigger the list's selection handler, which opens
            // the details page.
            list.SelectedItem = chosen;
            var details = await Until(() => nav.CurrentPage as CropAdvisoryPage);
            // The profile comes back from the local user table, where SignedInFarmer stored it.
            var profile = (await UserinfoDbServices.GetUserLogindetails()).Single().TypeOfRole;
            var sent = (await Advisories(profile)).Single(a => a.CropAdvisoryID == chosen.CropAdvisoryID);
            await Until(() => details.FindByName<Label>("lbl_texttitle").Text == sent.Title);
            Assert.Equal(sent.BriefText, details.FindByName<Label>("lbl_brieftext").Text);
            ((IButtonController)details.FindByName<Button>("regionalLbl")).SendClicked();
            Assert.Equal(sent.AgroAdvisoryDetailsRegional, details.FindByName<Label>("lbl_agrodetails").Text);
        }

        [Fact]
        public async Task Dashboard_card_tabs_switch_between_the_district_and_the_block_advisories()
        {
            var (page, nav, carousel) = await DashboardShown("9876512347");
            var card = (DashboardModel)carousel.SelectedItem;
            // This local function shadows the static Tab and matches exact label text on tappable
            // labels of the card only.
            Label Tab(string text) => All(carousel.Content).OfType<Label>().Single(l => l.Text == text && l.GestureRecognizers.Count > 0);

            Tap(Tab(card.DistrictTab));
            // District advisories are the ones with BlockID 0, and they retitle the card with the
            // district.
            await Until(() => card.Crops?.Count > 0 && card.Crops.All(c => c.BlockID == 0));
            Assert.Equal("Rangareddy", card.PlaceName);

            Tap(Tab(card.BlockAsdTab));
            // The block tab brings back the farmer's own block, 1011, and its name.
            await Until(() => card.Crops?.Count > 0 && card.Crops.All(c => c.BlockID == 1011));
            Assert.Equal("Shamshabad", card.PlaceName);
        }

        // The days a forecast page shows for its selected place, once loaded.
        static async Task<(List<ObjWeatherForecastList> days, List<string> texts)> DaysShown(ForecastView forecast)
        {
            var pages = await Until(() => All(forecast).OfType<CarouselViewControl>().SingleOrDefault());
            // A page of the forecast carousel is ready when it is the selected
            // WeatherTemplateCollection, it reports IsLoaded, and the shown content is bound to
            // it.
            await Until(() => pages.SelectedItem is WeatherTemplateCollection w && w.IsLoaded && pages.Content?.BindingContext == w);
            // The page's appearing ends once its places are loaded; the test ends after it.
            var viewLoaded = typeof(ForecastView).GetField("IsViewLoaded", BindingFlags.NonPublic | BindingFlags.Instance);
            await Until(() => (bool)viewLoaded.GetValue(forecast));
            // Then its labels show the loaded days.
            var days = ((WeatherTemplateCollection)pages.SelectedItem).Weathercollection.ToList();
            // Labels update after the data, so the wait lasts until every day's date is on screen.
            await Until(() => days.All(d => Texts(pages.Content).Contains(d.Date)));
            return (days, Texts(pages.Content).ToList());
        }

        [Fact]
        public async Task Forecast_from_the_dashboard_lists_the_days_of_the_place()
        {
            var (page, nav, carousel) = await DashboardShown("9876512346");

            // The card's first tappable Grid is its weather area, which opens the forecast.
            Tap(All(carousel.Content).OfType<Grid>().First(g => g.GestureRecognizers.Count > 0));

            var forecast = await Until(() => nav.CurrentPage as ForecastView);
            var (days, texts) = await DaysShown(forecast);
            Assert.True(days.Count > 1);
            foreach (var day in days) Assert.Contains(day.Date, texts);
            // The place label joins the block name with the localized word for block in brackets.
            Assert.Contains("Shamshabad (" + AppResources.block + ")", texts);

            // Tapping a day's tile shows that day.
            Tap(All(forecast).OfType<View>().First(v => v.BindingContext == days[1] && v.GestureRecognizers.Count > 0));
            Assert.True(days[1].IsSelectedItem);
            Assert.False(days[0].IsSelectedItem);
        }

        [Fact]
        public async Task Past_weather_tab_lists_the_observed_days_of_the_place()
        {
            var (page, nav, carousel) = await DashboardShown("9876512348");

            // The past-weather bottom tab also opens a ForecastView, here filled with past days.
            Tap(Tab(page, AppResources.pastweth_dash));

            var past = await Until(() => nav.CurrentPage as ForecastView);
            var (days, texts) = await DaysShown(past);
            Assert.True(days.Count > 1);
            foreach (var day in days)
            {
                Assert.Contains(day.Date, texts);
                // ParseExact throws FormatException if a date does not come as day-month-year.
                Assert.True(DateTime.ParseExact(day.Date, "dd-MM-yyyy", null) < DateTime.Today);
            }
        }

        // The details page of the dashboard card's first advisory, opened as the card opens it.
        async Task<(CropAdvisoryPage page, CropAdvisoryDetails advisory)> AdvisoryFromDashboard(string mobile)
        {
            var (_, nav, carousel) = await DashboardShown(mobile);
            // Unlike AdvisoryShown, the advisory returned here is the local CropAdvisoryDetails
            // row that the card lists.
            var advisory = ((DashboardModel)carousel.SelectedItem).Crops.First();
            All(carousel.Content).OfType<ListView>().Single().SelectedItem = advisory;
            var page = await Until(() => nav.CurrentPage as CropAdvisoryPage);
            await Until(() => page.FindByName<Label>("lbl_texttitle").Text == advisory.Title);
            return (page, advisory);
        }

        [Fact]
        public async Task The_advisory_pages_star_makes_it_a_favourite_of_the_farmer()
        {
            var (page, advisory) = await AdvisoryFromDashboard("9876512371");

            // The confirmation is answered with "yes".
            Tap(page.FindByName<Image>("imv_favorite"));

            await Until(() => page.FindByName<StackLayout>("st_addedtofavor").IsVisible);
            var profile = (await UserinfoDbServices.GetUserLogindetails()).Single().TypeOfRole;
            var favourites = await CropAdvisoryApiServices.GetCropAdvisoryFavoriteList(new JObject { { "Id", profile }, { "LanguageType", "English" },
                { "RefreshDateTime", "2019-01-01" } }, APIConstants.GetCropAdvisoryFavouriteList);
            // Single holds because this farmer is new on the server and has no other favourites.
            Assert.Equal(advisory.CropAdvisoryID, Assert.Single(favourites.ObjCropAdvisoryFavList).CropAdvisoryID);
        }

        [Fact]
        public async Task A_favourite_the_server_does_not_save_is_alerted_and_the_page_stops_loading()
        {
            var (page, _) = await AdvisoryFromDashboard("9876512353");
            var address = APIConstants.SaveCropAdvisoryFavouriteList;
            // Pointing the save call at an unknown route makes the server fail it. The finally
            // restores the address, because APIConstants is shared by later tests.
            APIConstants.SaveCropAdvisoryFavouriteList = APIConstants.BaseUrl + "api/CropAdvisory/NoSuchCall";
            try
            {
                Tap(page.FindByName<Image>("imv_favorite"));

                await Until(() => Alerted(AppResources.adingfail));
                // After the failed save, IsLoading is back to false rather than left on.
                Assert.False(page.IsLoading);
            }
            finally { APIConstants.SaveCropAdvisoryFavouriteList = address; }
        }

        [Fact]
        public async Task Sharing_an_advisory_hands_its_text_and_place_link_to_the_share_sheet()
        {
            var (page, _) = await AdvisoryFromDashboard("9876512372");
            // The share frame is found by its icon file. The wait lasts until its tap command is
            // bound, since tapping before that would do nothing.
            var share = await Until(() => All(page).OfType<Frame>().SingleOrDefault(f => f.Content is Image i && i.Source is FileImageSource s && s.File == "share_wh"
                && f.GestureRecognizers.OfType<TapGestureRecognizer>().First().Command != null));
            // Printed captures console output only while the tap runs. The expected place link
            // carries the farmer's state 1, district 101 and block 1011.
            var printed = Printed(() => Tap(share));

            // The share sheet stand-in prints the title, the text and the link it is handed.
            Assert.Contains("[Share] " + AppResources.meghdootTxt + ": " + AppResources.shareTxt + " " + APIConstants.DeepLink + "StateID=1/DistrictID=101/BlockID=1011",
                printed);
        }

        [Fact]
        public async Task The_advisory_video_opens_its_own_link_once()
        {
            var (page, nav, advisory, _) = await AdvisoryShown("9876512349", 1);
            var video = page.FindByName<Image>("imv_video");
            Assert.True(video.IsVisible);

            // Back from the image preview, the page is bound again; its bind switches the
            // attachments label on again once the video is set up.
            var images = page.FindByName<ListView>("lv_images");
            await Until(() => images.IsVisible);
            Tap(Item(images));
            Assert.IsType<ImagesPreview>(nav.CurrentPage);
            var attach = page.FindByName<Label>("lbl_attach");
            var rebound = false;
            // With the or-assignment, the flag stays true once the label has been seen becoming
            // visible. It is attached before the back press so the change cannot be missed.
            attach.PropertyChanged += (s, e) => rebound |= e.PropertyName == nameof(Label.IsVisible) && attach.IsVisible;
            Droid.MainActivity.context.OnBackPressed();
            await Until(() => rebound);

            // A tap reaches every tap recognizer of the image.
            foreach (var tap in video.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) tap.SendTapped(video);

            await Until(() => nav.CurrentPage is VideoPreview);
            // Even though every recognizer fired, exactly one VideoPreview may be on the stack.
            var preview = Assert.Single(nav.Navigation.NavigationStack.OfType<VideoPreview>());
            Assert.Equal(advisory.YouTubeLink, ((UrlWebViewSource)preview.FindByName<WebView>("wb_video").Source).Url);
        }


        [Fact]
        public async Task Adding_a_place_after_changing_its_district_asks_for_a_block()
        {
            await SignedInFarmer("9876512350");
            // The empty list gives the places page no saved places to start from.
            var places = new LocationsView(new List<DashboardModel>());
            App.MainPage = new NavigationPage(places);
            Tap(await Until(() => All(places).OfType<Frame>().SingleOrDefault(f => Texts(f).Contains(AppResources.addlocation))));
            var sheet = await Until(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.OfType<PopUpPageFromBottom>().LastOrDefault());
            var pickers = All(sheet).OfType<Picker>().ToList();
            // Each pair is a picker index and its item. The last pair changes the district again
            // after the block was chosen.
            foreach (var (picker, item) in new[] { (0, "Telangana"), (1, "Rangareddy"), (2, "Chevella"), (1, "Medak") })
            {
                await Until(() => pickers[picker].Items.Contains(item));
                pickers[picker].SelectedIndex = pickers[picker].Items.IndexOf(item);
            }

            ((IButtonController)All(sheet).OfType<Button>().Single(b => b.Text == AppResources.add)).SendClicked();

            await Until(() => Alerted(AppResources.plsblockselect));
            // The pop-up stack is shared across tests, so the sheet is cleared before this test
            // ends.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
        }

        [Fact]
        public async Task Forecast_tab_shows_the_place_of_the_card_swiped_to()
        {
            var profile = await SignedInFarmer("9876512351");
            // Two extra saved places give the dashboard three cards, the home place plus these
            // two.
            foreach (var (district, block) in new[] { (101, 1012), (102, 1021) })
                Assert.True((await CropCategoryApiServices.SaveLocationAPI(new JObject { { "UALID", 0 }, { "UserProfileID", profile }, { "StateID", 1 },
                    { "DistrictID", district }, { "Createdby", profile }, { "Updatedby", profile }, { "BlockID", block } }, APIConstants.SaveUserLocations)).IsSuccessful);
            var master = new MasterPage();
            App.MainPage = master;
            var nav = (NavigationPage)master.Detail;
            var page = (DashboardPage)nav.RootPage;
            var carousel = await Until(() => All(page).OfType<CarouselViewControl>().SingleOrDefault());
            // The wait lasts until all three cards exist and the selected one has its advisories.
            await Until(() => (carousel.ItemsSource as IEnumerable<DashboardModel>)?.Count() == 3 && carousel.SelectedItem is DashboardModel m && m.Crops?.Count > 0);

            // Position 2 selects the third card, one of the places saved above.
            carousel.Position = 2;
            var third = (DashboardModel)carousel.SelectedItem;
            var tab = Tab(page, AppResources.forecast);
            // The tap comes as Android brings it, on the main thread.
            Device.BeginInvokeOnMainThread(() => Tap(tab));

            var forecast = await Until(() => nav.CurrentPage as ForecastView);
            var (_, texts) = await DaysShown(forecast);
            Assert.Contains(third.BlockName + " (" + AppResources.block + ")", texts);

            // Back from the search, a swipe to the other district still loads its days.
            forecast.NavItem3Command.Execute(null);
            await Until(() => nav.CurrentPage is SearchView);
            var before = forecast.BindingContext;
            await nav.PopAsync();
            // Returning from search rebinds the forecast, so the wait lasts until a new
            // BindingContext replaces the old one.
            await Until(() => forecast.BindingContext != before);
            var pages = All(forecast).OfType<CarouselViewControl>().Single();
            // Takes a page that has not loaded yet, then selects it by index to check the swipe
            // still loads its days.
            var other = ((IEnumerable<WeatherTemplateCollection>)pages.ItemsSource).First(w => !w.IsLoaded);
            pages.Position = ((IList<WeatherTemplateCollection>)pages.ItemsSource).IndexOf(other);
            await Until(() => other.IsLoaded);
        }

        [Fact]
        public async Task Home_tab_after_back_from_the_places_over_the_forecast_shows_the_dashboard()
        {
            var (page, nav, _) = await DashboardShown("9876512354");
            // Each tab tap goes through the main thread, the same way the forecast test above
            // sends it.
            Device.BeginInvokeOnMainThread(() => Tap(Tab(page, AppResources.forecast)));
            var forecast = await Until(() => nav.CurrentPage as ForecastView);
            Device.BeginInvokeOnMainThread(() => Tap(Tab(forecast, AppResources.locations)));
            await Until(() => nav.CurrentPage is LocationsView);

            // Back pops the places page and returns to the forecast beneath it.
            Droid.MainActivity.context.OnBackPressed();
            await Until(() => nav.CurrentPage == forecast);
            Device.BeginInvokeOnMainThread(() => Tap(Tab(forecast, AppResources.home)));

            // The home tab rebuilds or returns to a MasterPage whose detail shows the dashboard.
            await Until(() => App.MainPage is MasterPage master && ((NavigationPage)master.Detail).CurrentPage is DashboardPage);
        }

        [Fact]
        public async Task Back_on_the_terms_page_returns_to_registration()
        {
            var page = RegistrationFromLogin();
            Tap(page.FindByName<StackLayout>("termsTotalLbl"));
            // The terms page is a second modal pushed over the registration modal.
            await Until(() => App.MainPage.Navigation.ModalStack.Count == 2);

            Droid.MainActivity.context.OnBackPressed();
            await Until(() => App.MainPage.Navigation.ModalStack.Count == 1);
            // Back pops only the terms modal; the activity keeps running.
            Assert.False(Droid.MainActivity.context.IsFinishing);
        }
    }
}
