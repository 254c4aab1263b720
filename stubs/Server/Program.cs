// Stands in for the app's web API (the addresses in APIConstants, under "api/"): an HTTP server on 127.0.0.1
// whose replies Store computes. Start: `dotnet run --project stubs/Server -- <port>` (or PRIDALOR_PORT), then
// run the app with PRIDALOR_BASE_URL=http://127.0.0.1:<port>/.
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PridalorServer
{
    public static class ApiServer
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PRIDALOR_PORT");
            var app = Build(int.TryParse(port, out var p) ? p : 5080, true);
            app.Run();
        }

        /// <summary>Starts the server on 127.0.0.1:port with its own fresh data; disposing the result stops it.</summary>
        public static IDisposable Start(int port)
        {
            var app = Build(port, false);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        static WebApplication Build(int port, bool log)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
            if (!log) builder.Logging.ClearProviders();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            var store = Store.FromEmbeddedData($"http://127.0.0.1:{port}/");

            void Post(string path, Func<JObject, object> reply) => app.MapPost("/api/" + path, async (HttpRequest req) =>
            {
                var text = await new StreamReader(req.Body, Encoding.UTF8).ReadToEndAsync();
                JObject body;
                try { body = string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text); }
                catch (JsonReaderException e) { return Results.BadRequest(e.Message); }
                return Json(reply(body));
            });
            // The notification lists take the profile id in the query string (APIConstants ends them with "?userProfileId=").
            void Query(string path, Func<int, object> reply) => app.MapMethods("/api/" + path, new[] { "GET", "POST" },
                (HttpRequest req) => Json(reply(int.TryParse(req.Query["userProfileId"], out var id) ? id : 0)));

            Post("Users/GetUserLoginDetails", store.Login);
            Post("Users/SaveFarmer", store.SaveFarmer);
            Post("Users/SaveUserLocations", store.SaveLocation);
            Post("Users/RemoveUserLocations", store.RemoveLocation);
            Post("Masters/GetStateMasterList", store.States);
            Post("Masters/GetDistrictMasterList", store.Districts);
            Post("Masters/GetBlockMasterList", store.Blocks);
            Post("Masters/GetASDMasterList", store.Asds);
            Post("Masters/GetGenderMasterList", store.Genders);
            Post("Weather/GetWeatherForecastDetails", store.Forecast);
            Post("Weather/GetObservedWeather", store.Observed);
            Post("Weather/GetWeatherForecastDetailsByLocation", store.ByLocation);
            Post("Weather/GetTodayWeather", store.TodayWeather);
            Post("CropAdvisory/GetCropAdvisoryTopValues", store.TopValues);
            Post("CropAdvisory/GetGPSCropAdvisoryTopValues", store.GpsTopValues);
            Post("CropAdvisory/GetCropAdvisoryFavouriteRatingList", store.CropAdvisories);
            Post("CropAdvisory/GetCropAdvisoryFavouriteList", store.FavouriteList);
            Post("CropAdvisory/GetCrops", store.Crops);
            Post("CropAdvisory/GetCropAdvisoryAttachments", store.Attachments);
            app.MapGet("/files/{name}", (string name) => Store.File(name) is byte[] bytes
                ? Results.File(bytes, name.EndsWith(".wav") ? "audio/wav" : "image/png") : Results.NotFound());
            Post("CropAdvisory/SaveCropAdvisoryFavouriteList", store.SaveFavourite);
            Post("CropAdvisory/SaveCropAdvisoryFeedbackList", store.SaveFeedback);
            Post("CropAdvisory/RemoveCropAdvisoryFavouriteList", store.RemoveFavourite);
            Post("Notifications/GetDistrictNowCast", store.DistrictNowcasts);
            Post("Notifications/GetDistrictWarnings", store.DistrictWarnings);
            Post("Notifications/AddOrUpdateMobileTokens", store.SaveToken);
            Post("Notifications/DeleteMobileTokens", store.DeleteToken);
            Query("Notifications/GetNotificationDetails", store.NotificationDetails);
            Query("Notifications/GetValidNowCastNowDetails", store.ValidNowcasts);
            Query("Notifications/ClearNotificationDetails", store.ClearNotifications);
            if (log) app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine($"PRIDALOR API stand-in on http://127.0.0.1:{port}/"));
            return app;
        }

        static IResult Json(object reply) => Results.Text(JsonConvert.SerializeObject(reply), "application/json", Encoding.UTF8);
    }
}
