using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PRIDALOR.PCLUtils;
using PRIDALOR.Services.WebAPI.WebApiServices;
using PridalorServer;
using Xunit;

namespace PRIDALOR.Tests
{
    /// <summary>
    /// One loopback port per test run. APIConstants joins its addresses once, at type init, from
    /// PRIDALOR_BASE_URL, so the variable is set when the test assembly loads, before any test runs.
    /// </summary>
    static class ServerPort
    {
        public static int Port;

        [ModuleInitializer]
        internal static void PointTheAppAtTheServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Environment.SetEnvironmentVariable("PRIDALOR_BASE_URL", $"http://127.0.0.1:{Port}/");
        }
    }

    public sealed class ServerFixture : IDisposable
    {
        readonly IDisposable server = ApiServer.Start(ServerPort.Port);
        public void Dispose() => server.Dispose();
    }

    /// <summary>Jobs' round trips through the app's own service classes against the web API stand-in.</summary>
    [Collection("App")]
    public class ServerRoundTripTests : IClassFixture<ServerFixture>
    {
        public ServerRoundTripTests(ServerFixture fixture) { }

        // The registration screen's body (RegistrationView.2.xaml.cs), with a block or an ASD as the place.
        static JObject Registration(string mobile, int state, int district, int place)
        {
            var body = new JObject
            {
                { "TitleId", 0 }, { "GenderID", 1 }, { "DOB", "" }, { "FirstName", "Lakshmi" }, { "MobileNumber", mobile },
                { "LanguageID", 2 }, { "StateID", state }, { "DistrictID", district }, { "VillageName", "Kothur" },
                { "PanchayatName", "Kothur" }, { "UserId", 0 }, { "Latitude", "" }, { "Longitude", "" }, { "VillageID", 0 },
                { "CreatedBy", 0 }, { "UpdatedBy", 0 }, { "StateName", "" }, { "DistrictName", "" }, { "ThumbNailBytes", null },
            };
            body.Add(state == 28 || state == 36 ? "AsdID" : "BlockID", place);
            return body;
        }

        // The sign-in screen's body (LoginView.xaml.cs).
        static JObject Login(string mobile) => new JObject
        {
            { "LogInId", mobile }, { "LogInPassword", "1234" }, { "LanguageType", "English" }, { "Refreshdatetime", "2016-01-01" },
        };

        static async Task<string> RegisterAndLogIn(string mobile, int state, int district, int place)
        {
            Assert.True((await UserinfoApiServices.SaveUserDetails(Registration(mobile, state, district, place), APIConstants.SaveFarmer)).IsSuccessful);
            return (await UserinfoApiServices.GettingLoginDetails(Login(mobile), APIConstants.GetUserLoginDetails)).ObjUserList[0].TypeOfRole;
        }

        [Fact]
        public async Task RegisteredFarmerLogsInWithTheMobileNumber()
        {
            var saved = await UserinfoApiServices.SaveUserDetails(Registration("9876500001", 1, 101, 1011), APIConstants.SaveFarmer);
            Assert.True(saved.IsSuccessful);

            var login = await UserinfoApiServices.GettingLoginDetails(Login("9876500001"), APIConstants.GetUserLoginDetails);

            Assert.True(login.IsSuccessful);
            var user = Assert.Single(login.ObjUserList);
            Assert.Equal(1, user.RoleId);
            Assert.Equal("9876500001", user.LogInId);
            Assert.True(int.TryParse(user.TypeOfRole, out _));
            Assert.Equal((101, 1011, "Rangareddy", "Shamshabad"), (user.DistrictID, user.BlockID, user.DistrictName, user.BlockName));
        }

        [Fact]
        public async Task MobileNumberRegistersOnlyOnce()
        {
            Assert.True((await UserinfoApiServices.SaveUserDetails(Registration("9876500002", 1, 102, 1021), APIConstants.SaveFarmer)).IsSuccessful);

            var again = await UserinfoApiServices.SaveUserDetails(Registration("9876500002", 28, 281, 2811), APIConstants.SaveFarmer);

            Assert.False(again.IsSuccessful);
            Assert.False(string.IsNullOrEmpty(again.ErrorMessage));
        }

        [Fact]
        public async Task UnknownMobileNumberCannotLogIn()
        {
            var login = await UserinfoApiServices.GettingLoginDetails(Login("9876599999"), APIConstants.GetUserLoginDetails);

            Assert.False(login.IsSuccessful);
            Assert.Empty(login.ObjUserList);
        }

        [Fact]
        public async Task SavedPlaceShowsOnTheDashboardWeather()
        {
            var profile = await RegisterAndLogIn("9876500003", 1, 101, 1012);
            // The Locations tab's body (LocationsView.xaml.cs): an ASD state's place goes as AsdID.
            var place = new JObject
            {
                { "UALID", 0 }, { "UserProfileID", profile }, { "StateID", 28 }, { "DistrictID", 281 },
                { "Createdby", profile }, { "Updatedby", profile }, { "AsdID", 2812 },
            };

            var saved = await CropCategoryApiServices.SaveLocationAPI(place, APIConstants.SaveUserLocations);
            Assert.True(saved.IsSuccessful);
            Assert.True(saved.NewID > 0);
            Assert.False((await CropCategoryApiServices.SaveLocationAPI(place, APIConstants.SaveUserLocations)).IsSuccessful);

            // The dashboard's body (DashboardPage.xaml.cs) without a position fix.
            var weather = await WeatherApiServices.GetWeatherForastDetails(new JObject
            {
                { "Id", profile }, { "LanguageType", "English" }, { "RefreshDateTime", DateTime.Today.ToString("yyyy-MM-dd") },
            }, APIConstants.GetWeatherDetailsByLocation);

            Assert.True(weather.IsSuccessful);
            var rows = weather.ObjWeatherForecastNextList;
            var asd = Assert.Single(rows, r => r.AsdID == 2812);
            Assert.Equal(("Dharwad", "Hubballi", false), (asd.DistrictName, asd.AsdName, asd.IsDistrict));
            Assert.Single(rows, r => r.DistrictID == 281 && r.BlockID == 0 && r.AsdID == 0 && r.IsDistrict);
            Assert.Single(rows, r => r.BlockID == 1012);
            Assert.All(rows, r => Assert.True(r.WindDirections.HasValue && r.CloudCover.HasValue));
            Assert.All(rows, r => Assert.Equal(DateTime.Today.ToString("dd-MM-yyyy"), r.ForeCastDate_Lang));
        }

        [Fact]
        public async Task NowcastsComeOnceThenOnlyNewerOnes()
        {
            var profile = await RegisterAndLogIn("9876500004", 1, 101, 1011);
            // The dashboard's body (DashboardPage.3.xaml.cs), with the stored refresh time.
            JObject Body(string refresh) => new JObject { { "UserID", profile }, { "LanguageType", "English" }, { "RefreshDateTime", refresh } };

            var first = await UserinfoApiServices.GettingNotifications(Body("2019-01-01"), APIConstants.GetDistrictNowCast);
            Assert.True(first.IsSuccessful);
            Assert.NotEmpty(first.ObjDistrictwiseNowcastList);
            Assert.All(first.ObjDistrictwiseNowcastList, n => Assert.EndsWith("Rangareddy", n.State_District));
            Assert.NotNull(first.ObjDistrictWarningsList);

            var next = await UserinfoApiServices.GettingNotifications(Body(first.ObjDistrictwiseNowcastList[0].RefreshDateTime), APIConstants.GetDistrictNowCast);

            Assert.Empty(next.ObjDistrictwiseNowcastList);
        }

        [Fact]
        public async Task DashboardAdvisoryMarkedFavouriteIsInMyFavourites()
        {
            var profile = await RegisterAndLogIn("9876500006", 28, 282, 2822);
            // The dashboard's body (DashboardPage.2.xaml.cs) without a position fix.
            var top = await CropAdvisoryApiServices.GetCropAdvisoryDetails(new JObject
            {
                { "Id", profile }, { "LanguageType", "English" }, { "Type", "Farmer" }, { "RefreshDateTime", APIConstants.CurrentDateTime },
            }, APIConstants.GetCropAdvisoryTopValues);
            Assert.True(top.IsSuccessful);
            Assert.All(top.ObjCropAdvisoryDetailsList, a => Assert.Equal(282, a.DistrictID));
            var advisory = Assert.Single(top.ObjCropAdvisoryDetailsList, a => a.AsdID == 2822 && a.AsdName == "Gokak");
            Assert.Equal(0, advisory.FavouriteID);

            // The advisory page's body (CropAdvisoryPage.2.xaml.cs).
            var saved = await CropCategoryApiServices.SavetoFavoriteListAPI(new JObject
            {
                { "CAFLID", 0 }, { "CropAdvisoryID", advisory.CropAdvisoryID }, { "UserProfileID", profile }, { "Createdby", profile }, { "Updatedby", profile },
            }, APIConstants.SaveCropAdvisoryFavouriteList);
            Assert.True(saved.IsSuccessful);

            var favourites = await CropAdvisoryApiServices.GetCropAdvisoryFavoriteList(new JObject
            {
                { "Id", profile }, { "LanguageType", "English" }, { "RefreshDateTime", "2019-01-01" },
            }, APIConstants.GetCropAdvisoryFavouriteList);
            var favourite = Assert.Single(favourites.ObjCropAdvisoryFavList);
            Assert.Equal((advisory.CropAdvisoryID, saved.NewID), (favourite.CropAdvisoryID, favourite.FavouriteID));
        }

        [Fact]
        public async Task ClearedNotificationsAreGone()
        {
            var profileId = int.Parse(await RegisterAndLogIn("9876500005", 1, 101, 1011));
            Assert.NotEmpty(await NotificationServices.UserNotificationsAPI(profileId));

            Assert.True((await NotificationServices.ClearNotificationsAPI(profileId)).IsSuccessful);

            Assert.Empty(await NotificationServices.UserNotificationsAPI(profileId));
        }
    }
}
