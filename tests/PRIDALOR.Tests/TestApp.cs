using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PRIDALOR.PCLUtils;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI.WebApiServices;
using Xamarin.Forms;
using Xunit;

namespace PRIDALOR.Tests
{
    /// <summary>What the tests that run the app share: its start, and the wait for what it then shows.</summary>
    static class TestApp
    {
        // The app's tables, in the database the registered ISQLite opens.
        internal static global::SQLite.SQLiteAsyncConnection Tables()
        {
            var c = DependencyService.Get<PRIDALOR.SQLite.ISQLite>().GetConnection();
            Task.WaitAll(c.CreateTableAsync<Weatherforecast_report>(), c.CreateTableAsync<UserLoginDetails>(), c.CreateTableAsync<CurrentLanguage>(),
                c.CreateTableAsync<LastRefreshApi>(), c.CreateTableAsync<CropAdvisoryDetails>(), c.CreateTableAsync<CropAdvisoryImage>(),
                c.CreateTableAsync<CropAdvisoryAudio>(), c.CreateTableAsync<CropAdvisoryCrop>(), c.CreateTableAsync<NotificationsDetails>(),
                c.CreateTableAsync<WeatherForecastLocation>(), c.CreateTableAsync<WeatherCurrentLocation>(), c.CreateTableAsync<CropAdvisoryCurrentDetails>(),
                c.CreateTableAsync<FCMTokenModel>(), c.CreateTableAsync<InfoScreenModal>());
            return c;
        }

        // A farmer registered at Shamshabad block (Rangareddy, Telangana), signed in on this device.
        internal static async Task<string> SignedInFarmer(string mobile)
        {
            var body = new JObject
            {
                { "TitleId", 0 }, { "GenderID", 1 }, { "DOB", "" }, { "FirstName", "Ravi" }, { "MobileNumber", mobile }, { "LanguageID", 2 },
                { "StateID", 1 }, { "DistrictID", 101 }, { "BlockID", 1011 }, { "VillageName", "" }, { "PanchayatName", "" }, { "UserId", 0 },
                { "Latitude", "" }, { "Longitude", "" }, { "VillageID", 0 }, { "CreatedBy", 0 }, { "UpdatedBy", 0 },
            };
            Assert.True((await UserinfoApiServices.SaveUserDetails(body, APIConstants.SaveFarmer)).IsSuccessful);
            var user = (await UserinfoApiServices.GettingLoginDetails(new JObject { { "LogInId", mobile }, { "LogInPassword", "" },
                { "LanguageType", "English" }, { "Refreshdatetime", "2016-01-01" } }, APIConstants.GetUserLoginDetails)).ObjUserList[0];
            await APIConstants._gbconnection.InsertAsync(new UserLoginDetails { UserId = user.UserId, TypeOfRole = user.TypeOfRole, LogInId = mobile,
                FirstName = user.FirstName, StateID = 1, DistrictID = 101, BlockID = 1011, IsLogout = false });
            return user.TypeOfRole;
        }

        // Started as the launcher starts it: the activity whose [Activity] says MainLauncher = true.
        internal static void Launch()
        {
            var launcher = typeof(Droid.MainActivity).Assembly.GetTypes().Single(t => t.GetCustomAttribute<Android.App.ActivityAttribute>()?.MainLauncher == true);
            Android.App.Application.Context.StartActivity(new Android.Content.Intent(Android.App.Application.Context, launcher));
        }

        // Ends the app as Android does when its activity finishes, then lets the work the app had
        // started (such as the dashboard's notification fetch, which may push a pop-up) run out
        // before the test's database goes, and closes the app's connection to it.
        internal static void End()
        {
            Droid.MainActivity.context?.Finish();
            Task.Delay(500).Wait();
            APIConstants._gbconnection.CloseAsync().Wait();
        }

        // What the action prints (toasts, alerts, the share sheet).
        internal static string Printed(Action act)
        {
            var old = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(printed));
            try { act(); } finally { Console.SetOut(old); }
            return printed.ToString();
        }

        internal static async Task Until(Func<bool> done)
        {
            for (int i = 0; i < 250 && !done(); i++) await Task.Delay(20);
            Assert.True(done());
        }

        internal static async Task<T> Until<T>(Func<T> found) where T : class
        {
            await Until(() => found() != null);
            return found();
        }
    }

    /// <summary>
    /// A test with a HOME of its own, where the app keeps its database, and Forms set up for a new
    /// activity on it; the HOME goes with the test.
    /// </summary>
    public abstract class HomeTest : IDisposable
    {
        protected readonly string home = Path.Combine(Path.GetTempPath(), "pridalor-" + Guid.NewGuid().ToString("N"));
        readonly string oldHome = Environment.GetEnvironmentVariable("HOME");

        protected HomeTest()
        {
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
            Forms.Init(new Droid.MainActivity(), null);
        }

        public virtual void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", oldHome);
            try { Directory.Delete(home, true); } catch (IOException) { }
        }
    }
}
