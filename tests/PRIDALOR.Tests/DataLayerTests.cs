/*
 * Exercises the SQLite DB services directly against a fresh database in the test's HOME, with no
 * app launched and no server. The constructor opens the connection through TestApp.Tables and puts
 * it in APIConstants._gbconnection, the shared connection the services use. Dispose closes and
 * clears it before HomeTest deletes the folder. The tests cover clearing the tables on a new
 * sign-in, the one-row stores for onboarding state and push token, last-refresh seeding and
 * updates, the weather rows of saved places, and the dashboard advisories with their rating flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI.WebApiServices;
using Xamarin.Forms;
using Xunit;

namespace PRIDALOR.Tests
{
    /// <summary>
    /// The DB services against the app's database file in a fresh HOME of the test's own. The
    /// connection and the tables are made as App.CreateDb makes them.
    /// </summary>
    [Collection("App")]
    public class DataLayerTests : HomeTest
    {
        public DataLayerTests()
        {
            APIConstants._gbconnection = TestApp.Tables();
            // Checks that the connection opened under the HOME that HomeTest set, so each test
            // works on a database of its own.
            Assert.StartsWith(home, APIConstants._gbconnection.DatabasePath);
        }

        public override void Dispose()
        {
            // Closed first so the database file is released before base.Dispose deletes the
            // folder; the field is nulled so no later test reuses this connection.
            APIConstants._gbconnection.CloseAsync().Wait();
            APIConstants._gbconnection = null;
            base.Dispose();
        }

        /// <summary>
        /// A login row with fixed place ids; only the user id and the mobile number vary between
        /// calls.
        /// </summary>
        static ObjUserList User(int userId, string mobile) => new ObjUserList
        {
            UserId = userId, TypeOfRole = "41", RoleId = 1, FirstName = "Ravi", LogInId = mobile,
            StateID = 28, DistrictID = 5, AsdID = 7, StateName = "S", DistrictName = "D", AsdName = "A",
            LanguageID = 2, LanguageName = "English"
        };

        [Fact]
        public async Task Signing_in_anew_empties_the_local_tables_but_keeps_onboarding_and_token()
        {
            // Fills every table the clear-out is checked on, including the onboarding and token
            // tables it has to leave alone.
            UserinfoDbServices.InsertUserLoginDetails(new List<ObjUserList> { User(9, "9876543210") });
            LastRefreshDBServices.Insertapi(LastRefreshDBServices.LastrefreshDefaultList());
            await UserinfoDbServices.InsertUserLocationWeather(new List<ObjWeatherForecastList> { Weather(7, 11, "33") });
            await CropAdvisorydbServices.InsertCropAdvisoryDetails(new List<ObjCropAdvisoryDetail> { Advisory(2, 60, 8, 3, null) });
            await UserinfoDbServices.InseartInfoScreen("GetOnBoard");
            await UserinfoDbServices.InsertFCMToken("tok");

            // DeleteALLTables returns true and empties the login, last-refresh, weather and
            // advisory tables, while the onboarding and FCM token rows survive.
            Assert.True(await UserinfoApiServices.DeleteALLTables());

            Assert.Empty(await UserinfoDbServices.GetUserLogindetails());
            Assert.Empty(await LastRefreshDBServices.GetLastrefreshapi());
            Assert.Empty(await UserinfoDbServices.GetUserLocationWeather());
            Assert.Empty(await CropAdvisorydbServices.GetAdvisoryDetails());
            Assert.Equal("GetOnBoard", UserinfoDbServices.GetInforScreen());
            Assert.Equal("tok", UserinfoDbServices.GetFCMToken());
        }

        [Fact]
        public async Task A_new_login_replaces_the_stored_one()
        {
            UserinfoDbServices.InsertUserLoginDetails(new List<ObjUserList> { User(9, "9876543210") });
            // The second insert leaves a single row, the later login, so the login table holds one
            // user at a time.
            UserinfoDbServices.InsertUserLoginDetails(new List<ObjUserList> { User(12, "9123456780") });
            var rows = await UserinfoDbServices.GetUserLogindetails();
            Assert.Single(rows);
            Assert.Equal("9123456780", rows[0].LogInId);
        }

        [Fact]
        public async Task Last_refresh_rows_are_seeded_read_by_id_and_moved_on()
        {
            Assert.True(LastRefreshDBServices.Insertapi(LastRefreshDBServices.LastrefreshDefaultList()));
            // The default list seeds eleven rows. Id 110 is GetDistrictNowCast, and ids 110 and
            // 104 carry different seeded times.
            Assert.Equal(11, (await LastRefreshDBServices.GetLastrefreshapi()).Count);
            var nowcast = await LastRefreshDBServices.SelectWithApiID(110);
            Assert.Equal("GetDistrictNowCast", nowcast.Single().ApiName);
            Assert.Equal("2019-01-01", nowcast[0].RefreshDateTime);
            Assert.Equal("2015-01-01", (await LastRefreshDBServices.SelectWithApiID(104)).Single().RefreshDateTime);

            // The insert fails on the existing id and the update moves the row on.
            Assert.True(await LastRefreshDBServices.UpdateLastRefreshapi(new LastRefreshApi { ID = 110, ApiName = "GetDistrictNowCast", RefreshDateTime = "2026-12-14 05:00" }));
            // The update's time is read back exactly as the text it was given.
            Assert.Equal("2026-12-14 05:00", (await LastRefreshDBServices.SelectWithApiID(110)).Single().RefreshDateTime);

            // An empty time is not stored.
            Assert.False(await LastRefreshDBServices.UpdateLastRefreshapi(new LastRefreshApi { ID = 111, ApiName = "GetDistrictWarnings", RefreshDateTime = "" }));
            // With an empty time the update returns false, and row 111 keeps its seeded time.
            Assert.Equal("2019-01-01", (await LastRefreshDBServices.SelectWithApiID(111)).Single().RefreshDateTime);
        }

        [Fact]
        public async Task Onboarding_state_is_kept_as_one_row()
        {
            // An empty table reads back as an empty string, not null.
            Assert.Equal("", UserinfoDbServices.GetInforScreen());
            Assert.True(await UserinfoDbServices.InseartInfoScreen("OnBoardOne"));
            Assert.True(await UserinfoDbServices.InseartInfoScreen("GetOnBoard"));
            Assert.Equal("GetOnBoard", UserinfoDbServices.GetInforScreen());
            // Two inserts leave one row holding the second value, so each insert replaces what was
            // stored.
            Assert.Equal(1, await APIConstants._gbconnection.Table<InfoScreenModal>().CountAsync());
            // An empty value is refused with false and leaves the stored state as it was.
            Assert.False(await UserinfoDbServices.InseartInfoScreen(""));
            Assert.Equal("GetOnBoard", UserinfoDbServices.GetInforScreen());
        }

        [Fact]
        public async Task Push_token_is_kept_as_one_row()
        {
            // Reads as an empty string before any token is stored. A second insert replaces the
            // first instead of adding a row.
            Assert.Equal("", UserinfoDbServices.GetFCMToken());
            Assert.True(await UserinfoDbServices.InsertFCMToken("first"));
            Assert.True(await UserinfoDbServices.InsertFCMToken("second"));
            Assert.Equal("second", UserinfoDbServices.GetFCMToken());
        }

        /// <summary>
        /// Block 0 stands for the district itself: IsDistrict is true and the block name empty. The
        /// id is 100 plus the block, so block 11 gives 111 and the district row 100. Each row
        /// carries one warning alert.
        /// </summary>
        static ObjWeatherForecastList Weather(int district, int block, string tempMax, decimal? cloudCover = 3) => new ObjWeatherForecastList
        {
            WeatherForecastID = 100 + block, StateID = 1, DistrictID = district, BlockID = block, DistrictName = "D" + district,
            BlockName = block == 0 ? "" : "B" + block, TempMax = tempMax, TempMin = "21", Rainfall = "0.5", CloudCover = cloudCover,
            WindDirections = 270, WindDirection = "W", Cloud = "Partly cloudy", ForeCastDate = "2026-12-14", IsDistrict = block == 0,
            WarningAlert = new List<WarningAlert> { new WarningAlert { WarningMessage = "Heavy rain", ColorCode = "#FF0000", RecordDate = "2026-12-14" } }
        };

        [Fact]
        public async Task Weather_of_the_saved_places_replaces_the_last_reply_in_its_order()
        {
            await UserinfoDbServices.InsertUserLocationWeather(new List<ObjWeatherForecastList> { Weather(5, 0, "30") });
            // The second reply replaces the first, so district 5's row is gone. The remaining rows
            // come back in insertion order: block 11, then 0.
            await UserinfoDbServices.InsertUserLocationWeather(new List<ObjWeatherForecastList> { Weather(7, 11, "33"), Weather(7, 0, "32") });

            var rows = await UserinfoDbServices.GetUserLocationWeather();
            Assert.Equal(new[] { 11, 0 }, rows.Select(r => r.BlockID));
            Assert.Equal("33", rows[0].TempMax);
            Assert.Equal(3m, rows[0].CloudCover);
            // CloudCover and WindDirections read back as decimals: 3 and 270.
            Assert.Equal(270m, rows[0].WindDirections);
            Assert.True(rows[1].IsDistrict);
            // The warning alerts are stored as JSON in AlertObject and must deserialize back to
            // the one alert with its colour.
            var alerts = Newtonsoft.Json.JsonConvert.DeserializeObject<List<WarningAlert>>(rows[0].AlertObject);
            Assert.Equal("#FF0000", alerts.Single().ColorCode);
            // CheckLocationExists looks up by district id: 7 is stored, and 5 was replaced by the
            // second insert.
            Assert.True(await UserinfoDbServices.CheckLocationExists(7));
            Assert.False(await UserinfoDbServices.CheckLocationExists(5));
        }

        [Fact]
        public async Task Weather_rows_stop_at_a_row_without_cloud_cover()
        {
            // The middle row has no cloud cover; only the row before it comes back, and the
            // district row after it is not read.
            await UserinfoDbServices.InsertUserLocationWeather(new List<ObjWeatherForecastList> { Weather(7, 11, "33"), Weather(7, 12, "34", null), Weather(7, 0, "32") });
            var rows = await UserinfoDbServices.GetUserLocationWeather();
            Assert.Equal(11, rows.Single().BlockID);
        }

        /// <summary>
        /// Built through the constructor with null. A FeedbackID of 0 marks the advisory unrated,
        /// and AvgFeedback picks which star flag is set.
        /// </summary>
        static ObjCropAdvisoryDetail Advisory(int id, int advisoryId, int feedbackId, int avg, string image) => new ObjCropAdvisoryDetail(null)
        {
            Id = id, CropAdvisoryID = advisoryId, Title = "Sow early", CategoryID = 1, StateID = 1, DistrictID = 5, BlockID = 9,
            FeedbackID = feedbackId, AvgFeedback = avg, CropImageURL = image, CreatedDate = "14-12-2026", BriefTextRegional = "regional"
        };

        [Fact]
        public async Task Dashboard_advisories_are_stored_with_their_rating_flags()
        {
            await CropAdvisorydbServices.InsertCropAdvisoryDetails(new List<ObjCropAdvisoryDetail> { Advisory(1, 50, 0, 0, "http://img/1.png") });
            // The second batch replaces the first, so only ids 2 and 3 remain; the batch insert
            // reports true.
            Assert.True(await CropAdvisorydbServices.InsertCropAdvisoryDetails(new List<ObjCropAdvisoryDetail>
            {
                Advisory(2, 60, 8, 3, null), Advisory(3, 60, 0, 4, "http://img/3.png")
            }));

            var rows = await CropAdvisorydbServices.GetAdvisoryDetails();
            Assert.Equal(new[] { 2, 3 }, rows.Select(r => r.Id).OrderBy(i => i));
            // Rated with an average of 3: FeedBackThree is set and NoFeedBack clear. With no image
            // URL, LocalFilePath falls back to the default crop image name.
            var rated = rows.Single(r => r.Id == 2);
            Assert.True(rated.FeedBackThree);
            Assert.False(rated.NoFeedBack);
            Assert.Equal("defult_crop_plane", rated.LocalFilePath);
            // Unrated (FeedbackID 0): NoFeedBack is set and no star flag is, even with an average
            // of 4. Its image URL is exposed as CCImg.
            var unrated = rows.Single(r => r.Id == 3);
            Assert.True(unrated.NoFeedBack);
            Assert.False(unrated.FeedBackFour);
            Assert.Equal("http://img/3.png", unrated.CCImg);

            // The detail page's copy of a stored row.
            var detail = new ObjCropAdvisoryDetail((await CropAdvisorydbServices.GetAdvisoryDetailsbyId(60)).First(r => r.Id == 3));
            // Both stored rows share advisory id 60, so the row with id 3 is picked out. The copy
            // constructor carries over its image URL and regional text.
            Assert.Equal("http://img/3.png", detail.CropImageURL);
            Assert.Equal("regional", detail.BriefTextRegional);
        }
    }
}
