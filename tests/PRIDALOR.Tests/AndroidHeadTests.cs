using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Firebase.Messaging;
using PRIDALOR.DI;
using PRIDALOR.PCLUtils;
using PRIDALOR.Services.DataBase.Tables;
using Xamarin.Forms;
using Xunit;

namespace PRIDALOR.Tests
{
    /// <summary>
    /// The Android head as the shared code and Android reach it: its DependencyService
    /// implementations, its Firebase messaging service, and the start through the launcher.
    /// </summary>
    [Collection("App")]
    public class AndroidHeadTests : HomeTest
    {
        public override void Dispose()
        {
            base.Dispose();
        }

        [Fact]
        public void Localize_falls_back_to_the_language_part_then_to_english()
        {
            var localize = DependencyService.Get<ILocalize>();
            var old = APIConstants.Current_Lang;
            try
            {
                APIConstants.Current_Lang = "te-IN@x";
                Assert.Equal("te", localize.GetCurrentCultureInfo().Name);
                APIConstants.Current_Lang = "@@-IN";
                Assert.Equal("en", localize.GetCurrentCultureInfo().Name);
            }
            finally { APIConstants.Current_Lang = old; }
        }

        [Fact]
        public void A_pushed_message_posts_a_notification_with_its_title_and_body()
        {
            FirebaseMessagingService.DeliverMessage(new RemoteMessage.Builder("sender")
                .AddData("id", "7").AddData("title", "Heavy rain today").AddData("body", "Delay spraying the cotton crop.").Build());

            var manager = (NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
            var notification = manager.GetActiveNotifications().Select(n => n.Notification)
                .Single(n => n.Extras.GetString(Notification.ExtraTitle) == "Heavy rain today");
            Assert.Equal("Delay spraying the cotton crop.", notification.Extras.GetString(Notification.ExtraBigText));
            // No colorCode in the message: the notification is tinted black.
            Assert.Equal(unchecked((int)0xFF000000), notification.Color);
        }

        [Fact]
        public async Task Launcher_starts_on_language_selection_then_onboarding_then_the_dashboard()
        {
            Assert.Contains("Page: LanguageSelectionView", Launch());
            Assert.Contains("Page: OnBoardScreenOne", Launch());

            // Onboarded and logged in, as the onboarding and login pages store it.
            var db = new global::SQLite.SQLiteAsyncConnection(Path.Combine(home, "Documents", "Pridalorsql.db3"), true);
            await db.InsertAsync(new InfoScreenModal { OnBoard = "GetOnBoard" });
            await db.InsertAsync(new UserLoginDetails { UserId = 5, FirstName = "Ravi", LogInId = "9000000001", IsLogout = false });
            await db.CloseAsync();
            Assert.Contains("Page: MasterPage > NavigationPage > DashboardPage", Launch());
        }

        // The launcher in a process of its own, as a start of the app, on this test's HOME; no
        // server listens at the address it is given.
        string Launch()
        {
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Launcher.dll") + "\"")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = home,
            };
            start.Environment["HOME"] = home;
            start.Environment["PRIDALOR_BASE_URL"] = "http://127.0.0.1:9/";
            Directory.CreateDirectory(home);
            using (var process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                process.StandardError.ReadToEndAsync();
                Assert.True(process.WaitForExit(60000), "the launcher did not end");
                return output.Result;
            }
        }
    }
}
