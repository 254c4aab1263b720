using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CarouselView.FormsPlugin.Abstractions;
using Newtonsoft.Json.Linq;
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI.WebApiServices;
using PRIDALOR.ViewModels.MenuView;
using PRIDALOR.CustomControls;
using PRIDALOR.Views;
using PRIDALOR.Views.Authentication;
using PRIDALOR.Views.Controls;
using PRIDALOR.Views.Search;
using PRIDALOR.ViewModels.Search;
using PRIDALOR.ViewModels;
using Xamarin.Forms;
using Xunit;
using static PRIDALOR.Tests.TestApp;

namespace PRIDALOR.Tests
{
    /// <summary>
    /// The login, app-link, language, favourites and nowcast rules of the shared pages, in the app as
    /// the Android stand-in starts it, against the web API stand-in.
    /// </summary>
    [Collection("App")]
    public class ViewsTests : HomeTest, IClassFixture<ServerFixture>
    {
        /// <summary>
        /// Language, picker index and both refresh times are static fields on APIConstants that
        /// other tests in the collection change, so they are reset before Launch starts the app on
        /// them.
        /// </summary>
        public ViewsTests(ServerFixture server)
        {
            APIConstants.CurrentSelectedLang = "English";
            APIConstants.Current_Lang = "en";
            APIConstants.SelectedLanguageIndex = 0;
            APIConstants.RefreshDateTime = APIConstants.RefreshDateTime1 = "";
            Launch();
        }

        /// <summary>
        /// The share ids and IsFromAddDeleteSearchLoc are static and would leak into the next test.
        /// End has to run before base.Dispose removes the database folder.
        /// </summary>
        public override void Dispose()
        {
            APIConstants.IsShare = false;
            APIConstants.ShareStateId = APIConstants.ShareDistrictId = APIConstants.ShareBlockId = 0;
            APIConstants.IsFromAddDeleteSearchLoc = false;
            TestApp.End();
            base.Dispose();
        }

        /// <summary>
        /// The running app as its own type, for its page and language members.
        /// </summary>
        static App App => (App)Application.Current;

        // Registered at Shamshabad block (Rangareddy, Telangana) unless another place is given.
        static async Task<ObjUserList> RegisteredFarmer(string mobile, int state = 1, int district = 101, int place = 1011)
        {
            // The registration body. State 28 takes the place as AsdID; any other state takes it
            // as BlockID.
            var body = new JObject
            {
                { "TitleId", 0 }, { "GenderID", 1 }, { "DOB", "" }, { "FirstName", "Ravi" }, { "MobileNumber", mobile }, { "LanguageID", 2 },
                { "StateID", state }, { "DistrictID", district }, { state == 28 ? "AsdID" : "BlockID", place }, { "VillageName", "" }, { "PanchayatName", "" }, { "UserId", 0 },
                { "Latitude", "" }, { "Longitude", "" }, { "VillageID", 0 }, { "CreatedBy", 0 }, { "UpdatedBy", 0 },
            };
            // Registration must succeed before the login call. The first user in the login reply
            // is returned.
            Assert.True((await UserinfoApiServices.SaveUserDetails(body, APIConstants.SaveFarmer)).IsSuccessful);
            return (await UserinfoApiServices.GettingLoginDetails(new JObject { { "LogInId", mobile }, { "LogInPassword", "1234" },
                { "LanguageType", "English" }, { "Refreshdatetime", "2016-01-01" } }, APIConstants.GetUserLoginDetails)).ObjUserList[0];
        }

        // The farmer as the login page stores a signed-in user.
        static async Task<string> SignedInFarmer(string mobile, int state = 1, int district = 101, int place = 1011)
        {
            // Stores the server's user row through the same service the login page uses. It then
            // returns the role read back from the database, which the tests use as the profile id.
            UserinfoDbServices.InsertUserLoginDetails(new List<ObjUserList> { await RegisteredFarmer(mobile, state, district, place) });
            return (await UserinfoDbServices.GetUserLogindetails())[0].TypeOfRole;
        }

        // The dashboard of a shown main page once its card is built: its start-up loads have ended.
        static async Task DashboardBuilt()
        {
            // Assumes MainPage is a MasterPage whose Detail is a NavigationPage rooted at the
            // dashboard.
            var dashboard = (DashboardPage)((NavigationPage)((MasterPage)App.MainPage).Detail).RootPage;
            var carousel = await Until(() => All(dashboard).OfType<CarouselViewControl>().SingleOrDefault());
            // Built means the selected card is a DashboardModel with crops and the carousel's
            // content is bound to it. Until polls up to 250 times, 20 ms apart, so about five
            // seconds, before it fails.
            await Until(() => carousel.SelectedItem is DashboardModel m && m.Crops?.Count > 0 && carousel.Content?.BindingContext == m);
        }

        static void SignIn(LoginView login, string mobile)
        {
            // Types the number into the login field and clicks sign-in as the button's tap would.
            login.FindByName<FloatingLabelInput>("cent_loginid").Text = mobile;
            ((IButtonController)login.FindByName<Button>("btn_signin")).SendClicked();
        }

        [Fact]
        public async Task Login_with_a_registered_mobile_number_opens_the_main_page()
        {
            await RegisteredFarmer("9876520001");
            var login = new LoginView();
            App.MainPage = login;

            // Sign-in completes asynchronously. The wait ends once MainPage becomes a MasterPage,
            // and the one stored login is the number typed.
            SignIn(login, "9876520001");

            await Until(() => App.MainPage is MasterPage);
            Assert.Equal("9876520001", (await UserinfoDbServices.GetUserLogindetails()).Single().LogInId);
            await DashboardBuilt();
        }

        [Fact]
        public async Task A_new_push_token_is_stored_for_the_signed_in_farmer()
        {
            await SignedInFarmer("9876520041");
            App.MainPage = new MasterPage();
            await DashboardBuilt();

            // Delivers a new token as the messaging service would on refresh; the wait ends once
            // it is stored.
            Firebase.Messaging.FirebaseMessagingService.DeliverToken("push-token-41");

            await Until(() => UserinfoDbServices.GetFCMToken() == "push-token-41");
        }

        [Fact]
        public void Login_refuses_a_number_that_is_not_ten_digits()
        {
            var login = new LoginView();
            App.MainPage = login;

            // Nine digits: the refusal toast is captured from console output by Printed, and the
            // login page stays shown.
            var printed = Printed(() => SignIn(login, "987652000"));

            Assert.Contains("[toast] " + AppResources.plsentervaliduserid, printed);
            Assert.Same(login, App.MainPage);
        }

        [Fact]
        public async Task Login_page_keeps_the_stored_language()
        {
            // Language id 2 is stored before the page is made, so the page reads it when
            // constructed.
            UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage { CurrentLanguageId = 2, LanguageName = "Telugu" });

            var login = new LoginView();
            App.MainPage = login;

            // The picker's index 1 and the Telugu button text show the stored language was
            // applied; the stored row is left as it was.
            Assert.Equal(1, login.FindByName<Picker>("PickerCtl").SelectedIndex);
            Assert.Equal("Telugu", APIConstants.CurrentSelectedLang);
            Assert.Equal("సైన్ ఇన్", login.FindByName<Button>("btn_signin").Text);
            Assert.Equal("Telugu", (await UserinfoDbServices.GetCurentLanguage()).Single().LanguageName);
        }

        [Fact]
        public void Language_names_map_to_cultures_with_mizo_as_ar_EG_and_english_for_any_other()
        {
            try
            {
                // Mizoram maps to ar-EG, set both on Current_Lang and on the resources' culture.
                APIConstants.CurrentSelectedLang = "Mizoram";
                App.GetCurrentLanguage();
                Assert.Equal("ar-EG", APIConstants.Current_Lang);
                Assert.Equal("ar-EG", AppResources.Culture.Name);

                // Matching is exact: a name in other case is not known.
                APIConstants.CurrentSelectedLang = "telugu";
                // An unknown name falls back to en and resets the selected name to English.
                App.GetCurrentLanguage();
                Assert.Equal("en", APIConstants.Current_Lang);
                Assert.Equal("English", APIConstants.CurrentSelectedLang);
            }
            finally
            {
                // Clears the resource culture so later tests get the default text.
                AppResources.Culture = null;
            }
        }

        [Fact]
        public void A_link_of_another_host_is_ignored()
        {
            var before = App.MainPage;

            // Only links of the app's own host are acted on. This one leaves IsShare clear and the
            // page unchanged.
            App.SendOnAppLinkRequestReceived(new Uri("https://www.example.org/StateID=1/DistrictID=101/BlockID=1011"));

            Assert.False(APIConstants.IsShare);
            Assert.Same(before, App.MainPage);
        }

        [Fact]
        public async Task Removing_a_favourite_removes_it_on_the_server_from_the_list_and_on_the_dashboard()
        {
            // The favourite is saved on the server before the dashboard loads, so advisory 1
            // starts out as a favourite.
            var profile = await SignedInFarmer("9876520003");
            Assert.True((await CropCategoryApiServices.SavetoFavoriteListAPI(new JObject { { "CAFLID", 0 }, { "CropAdvisoryID", 1 },
                { "UserProfileID", profile }, { "Createdby", profile }, { "Updatedby", profile } }, APIConstants.SaveCropAdvisoryFavouriteList)).IsSuccessful);
            var master = new MasterPage();
            App.MainPage = master;
            await DashboardBuilt();
            var nav = (NavigationPage)master.Detail;
            // Taken before the push so the same carousel can be checked after the pop.
            var carousel = All(nav.RootPage).OfType<CarouselViewControl>().Single();
            var page = new FavouriteAdvisoryListView();
            await nav.PushAsync(page);
            var vm = (FavouriteAdvisoryListViewModel)page.BindingContext;
            // The list loads the single server favourite asynchronously.
            await Until(() => vm.LocationsList.Count == 1);

            // The swipe's remove item runs the command on the swiped favourite.
            vm.DeleteLocationCommand.Execute(vm.LocationsList[0]);

            // Removal empties the list and shows the no-data state. The server's list is then
            // empty too, with a null reply read as empty.
            await Until(() => vm.LocationsList.Count == 0);
            Assert.True(vm.IsNoData);
            var left = await CropAdvisoryApiServices.GetCropAdvisoryFavoriteList(new JObject { { "Id", profile }, { "LanguageType", "English" },
                { "RefreshDateTime", "2019-01-01" } }, APIConstants.GetCropAdvisoryFavouriteList);
            Assert.Empty(left.ObjCropAdvisoryFavList ?? new List<ObjCropAdvisoryFavList>());

            // Back on the dashboard, the advisory is no longer a favourite.
            await nav.PopAsync();
            // After the pop, the dashboard's selected card lists advisory 1 with FavouriteID 0.
            await Until(() => (carousel.SelectedItem as DashboardModel)?.Crops?.Any(c => c.CropAdvisoryID == 1 && c.FavouriteID == 0) == true);
        }

        [Fact]
        public async Task Notifications_list_the_farmers_nowcasts_and_warnings_and_clear_them()
        {
            var profile = await SignedInFarmer("9876520005");
            var page = new NotificationsView(false);
            App.MainPage = new NavigationPage(page);
            var vm = (NotificationViewModel)page.BindingContext;
            await Until(() => vm.NotificationList?.Count == 2);
            Assert.Contains(vm.NotificationList, n => n.NotificationTitle == "Nowcast: Rangareddy");

            var clear = page.FindByName<Label>("clearLbl");
            // The clear label's tap command is run directly. The list then empties and the server
            // has no notifications left for the profile.
            clear.GestureRecognizers.OfType<TapGestureRecognizer>().Single().Command.Execute(null);

            await Until(() => vm.NotificationList.Count == 0);
            Assert.Empty(await NotificationServices.UserNotificationsAPI(int.Parse(profile)));
        }

        [Fact]
        public async Task All_crops_from_the_menu_lead_to_the_advisories_of_the_tapped_crop()
        {
            await SignedInFarmer("9876520006");
            var master = new MasterPage();
            App.MainPage = master;
            await DashboardBuilt();
            var menu = ((MasterPageMaster)master.Master).ListView;
            var nav = (NavigationPage)master.Detail;

            // Selecting the menu item navigates; the wait finds the crop category page on top of
            // the detail stack.
            menu.SelectedItem = ((IEnumerable<MasterPageMenuItem>)menu.ItemsSource).Single(m => m.PageType == ItemType.AllCrops);

            var crops = await Until(() => nav.CurrentPage as CropCategoryPage);
            var grid = crops.FindByName<ListView>("lv_CropsList");
            // Each list row is a Grid of crop tiles. The first tile of the first row is tapped,
            // and its bound crop is kept for the check.
            var row = await Until(() => grid.TemplatedItems.Cast<ViewCell>().FirstOrDefault()?.View as Grid);
            var cropTile = row.Children[0];
            var crop = (objPopListByCropCategoryId)cropTile.BindingContext;
            cropTile.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(cropTile);

            var advisories = await Until(() => nav.CurrentPage as AdvisoryListPage);
            var list = advisories.FindByName<ListView>("lv_AdvisoryList");
            await Until(() => (list.ItemsSource as IEnumerable<ObjCropAdvisoryDetail>)?.Any() == true);
            // Every advisory listed belongs to the tapped crop.
            Assert.All((IEnumerable<ObjCropAdvisoryDetail>)list.ItemsSource, a => Assert.Equal(crop.CropID, a.CropID));
        }

        /// <summary>
        /// Walks the logical tree depth first, root included, so controls nested in layouts and
        /// popups are found.
        /// </summary>
        static IEnumerable<Element> All(Element root) =>
            new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(All));

        static async Task Choose(Picker picker, string item)
        {
            // Pickers fill from the server asynchronously, so the item is waited for before it is
            // selected by index.
            await Until(() => picker.Items.Contains(item));
            picker.SelectedIndex = picker.Items.IndexOf(item);
        }

        [Fact]
        public async Task A_place_added_on_the_locations_page_is_saved_for_the_farmer()
        {
            var profile = await SignedInFarmer("9876520007");
            var places = new LocationsView(new List<DashboardModel>());
            App.MainPage = new NavigationPage(places);
            // The add tile is the one Frame holding a label with the add-location text.
            var add = await Until(() => All(places).OfType<Frame>().SingleOrDefault(f => All(f).OfType<Label>().Any(l => l.Text == AppResources.addlocation)));

            add.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(add);

            // The tap opens a bottom sheet on the popup stack. Its three pickers are state,
            // district and block, in that order.
            var sheet = await Until(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.OfType<PopUpPageFromBottom>().LastOrDefault());
            var pickers = All(sheet).OfType<Picker>().ToList();
            await Choose(pickers[0], "Telangana");
            await Choose(pickers[1], "Rangareddy");
            await Choose(pickers[2], "Chevella");
            ((IButtonController)All(sheet).OfType<Button>().Single(b => b.Text == AppResources.add)).SendClicked();

            // Adding returns to a new MasterPage. The server's weather for the profile then
            // includes block 1012, Chevella.
            await Until(() => App.MainPage is MasterPage);
            await DashboardBuilt();
            var weather = await WeatherApiServices.GetWeatherForastDetails(new JObject { { "Id", profile }, { "LanguageType", "English" },
                { "RefreshDateTime", DateTime.Today.ToString("yyyy-MM-dd") } }, APIConstants.GetWeatherDetailsByLocation);
            Assert.Contains(weather.ObjWeatherForecastNextList, r => r.BlockID == 1012);
        }

        [Fact]
        public async Task Nowcast_detail_page_shows_the_nowcasts_the_popup_lists()
        {
            await SignedInFarmer("9876520004");
            // Seeds the last-refresh rows the popup reads before it fetches nowcasts and warnings.
            LastRefreshDBServices.Insertapi(LastRefreshDBServices.LastrefreshDefaultList());
            var popup = new NotificationsPopup();
            App.MainPage = new NavigationPage(popup);
            var list = popup.FindByName<ListView>("lv_NotifiList");
            await Until(() => (list.ItemsSource as List<ObjDistrictwiseNowcast>)?.Any() == true);

            // Selecting a nowcast opens the detail page modally, inside a NavigationPage.
            list.SelectedItem = ((List<ObjDistrictwiseNowcast>)list.ItemsSource).First(n => n.NotifyType == "Nowcast");

            var detail = (NotificationViewPage)((NavigationPage)App.MainPage.Navigation.ModalStack.Last()).CurrentPage;
            await Until(() => !string.IsNullOrEmpty(detail.FindByName<Label>("lbl_cmpltmsge").Text));
            Assert.Contains("thunderstorm", detail.FindByName<Label>("lbl_cmpltmsge").Text);
            // The location label joins state and district with " - ".
            Assert.Equal("Telangana - Rangareddy", detail.FindByName<Label>("lbl_location").Text);
        }

        [Fact]
        public async Task Nowcast_popup_lists_the_nowcasts_of_a_district_without_warnings()
        {
            // Dharwad (Karnataka) has a nowcast and no warning.
            await SignedInFarmer("9876520008", 28, 281, 2811);
            LastRefreshDBServices.Insertapi(LastRefreshDBServices.LastrefreshDefaultList());
            var popup = new NotificationsPopup();
            App.MainPage = new NavigationPage(popup);
            var list = popup.FindByName<ListView>("lv_NotifiList");

            // With no warning for Dharwad, the list holds the nowcast alone, with state and
            // district in State_District, and the no-data label stays hidden.
            await Until(() => (list.ItemsSource as List<ObjDistrictwiseNowcast>)?.Any() == true);
            Assert.Equal("Karnataka - Dharwad", Assert.Single((List<ObjDistrictwiseNowcast>)list.ItemsSource).State_District);
            Assert.False(popup.FindByName<Label>("lbl_nodata").IsVisible);
        }

        [Fact]
        public async Task Deleting_a_saved_place_on_the_locations_page_removes_it_for_the_farmer()
        {
            var profile = await SignedInFarmer("9876520009");
            // A second saved place, Chevella (1012), alongside the registered Shamshabad (1011).
            Assert.True((await CropCategoryApiServices.SaveLocationAPI(new JObject { { "UALID", 0 }, { "UserProfileID", profile }, { "StateID", 1 },
                { "DistrictID", 101 }, { "Createdby", profile }, { "Updatedby", profile }, { "BlockID", 1012 } }, APIConstants.SaveUserLocations)).IsSuccessful);
            var master = new MasterPage();
            App.MainPage = master;
            await DashboardBuilt();
            // The Locations tab's page, on the places the dashboard loaded.
            var places = new LocationsView(APIConstants.LocationWeatherList);
            await ((NavigationPage)master.Detail).PushAsync(places);
            var vm = (LocationsViewModel)places.BindingContext;
            var chevella = vm.LocationsList.Single(l => l.BlockId == 1012);

            // The swipe's delete item runs the command on the swiped place.
            vm.DeleteLocationCommand.Execute(chevella);

            // After the delete, the server still has Shamshabad but no longer Chevella.
            await Until(() => !vm.LocationsList.Contains(chevella));
            var weather = await WeatherApiServices.GetWeatherForastDetails(new JObject { { "Id", profile }, { "LanguageType", "English" },
                { "RefreshDateTime", DateTime.Today.ToString("yyyy-MM-dd") } }, APIConstants.GetWeatherDetailsByLocation);
            Assert.DoesNotContain(weather.ObjWeatherForecastNextList, r => r.BlockID == 1012);
            Assert.Contains(weather.ObjWeatherForecastNextList, r => r.BlockID == 1011);
        }

        [Fact]
        public async Task The_menu_header_opens_the_profile_where_a_new_photo_is_kept()
        {
            await SignedInFarmer("9876520010");
            var master = new MasterPage();
            App.MainPage = master;
            await DashboardBuilt();
            // The header is the Grid named profileGrid in the menu page.
            var header = ((MasterPageMaster)master.Master).FindByName<Grid>("profileGrid");

            header.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(header);

            var profile = await Until(() => ((NavigationPage)master.Detail).CurrentPage as ProfileView);
            // The profile loads asynchronously. Mobile, name and the three place names come from
            // the registration on the server.
            await Until(() => profile.FindByName<Label>("number").Text == "9876520010");
            Assert.Equal("Ravi", profile.FindByName<Label>("name").Text);
            Assert.Equal(("Telangana", "Rangareddy", "Shamshabad"),
                (profile.FindByName<Label>("stateLbl").Text, profile.FindByName<Label>("districtLbl").Text, profile.FindByName<Label>("blockLbl").Text));

            // The camera hands back this photo; the sheet is answered with its first choice, "take photo".
            var photo = Path.Combine(home, "photo.jpg");
            File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 0xFF, 0xD9 });
            // PRIDALOR_PHOTO names the file the camera hands back. It is cleared in finally so
            // later tests take no photo.
            Environment.SetEnvironmentVariable("PRIDALOR_PHOTO", photo);
            try
            {
                // The camera control is the only Grid in the profile with a tap gesture.
                var camera = await Until(() => All(profile).OfType<Grid>().SingleOrDefault(g => g.GestureRecognizers.OfType<TapGestureRecognizer>().Any()));
                camera.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(camera);

                // The photo is kept on the login row as the Base64 of the file's bytes.
                await Until(() => UserinfoDbServices.GetUserLogindetails().Result.Single().ImagePath == Convert.ToBase64String(File.ReadAllBytes(photo)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PRIDALOR_PHOTO", null);
            }
        }

        [Fact]
        public async Task A_block_added_from_the_search_is_saved_for_the_farmer()
        {
            var profile = await SignedInFarmer("9876520011");
            var master = new MasterPage();
            App.MainPage = master;
            await DashboardBuilt();
            var search = new SearchView(true);
            await ((NavigationPage)master.Detail).PushAsync(search);
            await Choose(search.FindByName<Picker>("cpic_state"), "Telangana");
            await Choose(search.FindByName<Picker>("cpic_district"), "Rangareddy");
            var vm = (SearchViewModel)search.BindingContext;
            // Choosing state then district loads that district's blocks into the view model.
            var chevella = await Until(() => vm.BlockList?.SingleOrDefault(b => b.BlockName == "Chevella"));

            // The row's "Add" runs the command on its block.
            vm.AddedLocationCommand.Execute(chevella);

            // Adding marks the block as Favourite and saves it on the server as a place of the
            // profile.
            await Until(() => chevella.Favourite);
            var weather = await WeatherApiServices.GetWeatherForastDetails(new JObject { { "Id", profile }, { "LanguageType", "English" },
                { "RefreshDateTime", DateTime.Today.ToString("yyyy-MM-dd") } }, APIConstants.GetWeatherDetailsByLocation);
            Assert.Contains(weather.ObjWeatherForecastNextList, r => r.BlockID == 1012);
        }

        [Fact]
        public async Task About_and_disclaimer_from_the_menu_show_their_texts()
        {
            await SignedInFarmer("9876520012");
            var master = new MasterPage();
            App.MainPage = master;
            await DashboardBuilt();
            var menu = ((MasterPageMaster)master.Master).ListView;
            var nav = (NavigationPage)master.Detail;

            menu.SelectedItem = ((IEnumerable<MasterPageMenuItem>)menu.ItemsSource).Single(m => m.PageType == ItemType.About);
            var about = await Until(() => nav.CurrentPage as AboutUsView);
            // RawText holds the about text, and the Android renderer has to show the same text in
            // its native control.
            Assert.Equal(AppResources.AboutUsText, about.FindByName<HyperlinkLabel>("x_area").RawText);
            // Android shows the text its renderer sets.
            var shown = await Until(() => Xamarin.Forms.Platform.Android.Platform.GetRenderer(about.FindByName<HyperlinkLabel>("x_area")) as Droid.CustomRenderers.HyperlinkLabelRenderer);
            Assert.Equal(AppResources.AboutUsText, shown.Control.Text);
            // The partners' logos move on every two seconds.
            var logos = about.FindByName<Xamarin.Forms.CarouselView>("Carousel");
            // Position 1 is only reached if the carousel advances on its own.
            await Until(() => logos.Position == 1);

            // Pops back to the root before the next menu choice.
            await nav.PopAsync();
            menu.SelectedItem = ((IEnumerable<MasterPageMenuItem>)menu.ItemsSource).Single(m => m.PageType == ItemType.Disclaimer);
            var disclaimer = await Until(() => nav.CurrentPage as DisclaimerPage);
            Assert.Equal(AppResources.DisclaimerText, disclaimer.FindByName<Label>("x_area").Text);
        }

        [Fact]
        public async Task Logout_from_the_menu_returns_to_the_login_page()
        {
            await SignedInFarmer("9876520013");
            var master = new MasterPage();
            App.MainPage = master;
            await DashboardBuilt();
            var menu = ((MasterPageMaster)master.Master).ListView;

            // The confirmation is answered with "yes".
            menu.SelectedItem = ((IEnumerable<MasterPageMenuItem>)menu.ItemsSource).Single(m => m.PageType == ItemType.Logout);

            // Logout keeps the login row and sets IsLogout instead of deleting it.
            await Until(() => App.MainPage is LoginView);
            Assert.True((await UserinfoDbServices.GetUserLogindetails()).Single().IsLogout);
        }

        [Fact]
        public async Task Nowcast_popup_lists_a_warning_issued_since_the_stored_warnings_mark()
        {
            // Nowcasts were last fetched two hours ago, warnings four: Rangareddy's warning, three hours old, is new.
            await SignedInFarmer("9876520014");
            // The marks are stored as local time in this text format. The warning fetch starts
            // from its older mark, so a warning issued three hours ago counts as new.
            LastRefreshDBServices.Insertapi(new List<LastRefreshApi> {
                new LastRefreshApi { ID = 110, ApiName = "GetDistrictNowCast", RefreshDateTime = DateTime.Now.AddHours(-2).ToString("yyyy-MM-dd HH:mm:ss") },
                new LastRefreshApi { ID = 111, ApiName = "GetDistrictWarnings", RefreshDateTime = DateTime.Now.AddHours(-4).ToString("yyyy-MM-dd HH:mm:ss") } });

            App.MainPage = new MasterPage();

            // The dashboard opens the popup modally on its own; the wait finds it on the modal
            // stack.
            var popup = await Until(() => App.MainPage.Navigation.ModalStack.OfType<NotificationsPopup>().FirstOrDefault());
            var list = popup.FindByName<ListView>("lv_NotifiList");
            // The warning row's State_District holds the district name alone.
            await Until(() => (list.ItemsSource as List<ObjDistrictwiseNowcast>)?.Any(n => n.NotifyType == "Warnings" && n.State_District == "Rangareddy") == true);
        }
    }
}
