// Stands in for AndroidX (AppCompat, Core), Google Play services (Common, Location) and Firebase
// (App, Analytics, Messaging). Play services are present; the location settings are satisfied
// while the device's location is on, else the resolution dialog is answered "OK". Firebase hands
// tokens and messages to the app's messaging service through FirebaseMessagingService.DeliverToken
// and DeliverMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity { }

    public class AlertDialog : Dialog
    {
        string title, positiveText, negativeText;
        EventHandler<DialogClickEventArgs> positive;

        // Printed, then answered as a user tapping the positive button.
        public override void Show()
        {
            Console.WriteLine("[dialog] " + title + " [" + positiveText + "] [" + negativeText + "] -> " + positiveText);
            positive?.Invoke(this, new DialogClickEventArgs(-1));
            base.Show();
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog = new AlertDialog();
            public Builder(Context context) { }
            /// <summary>
            /// The view is ignored in this stub, unlike AppCompat, which shows it as the dialog's
            /// content.
            /// </summary>
            public Builder SetView(Android.Views.View view) => this;
            public Builder SetTitle(string title) { dialog.title = title; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.positiveText = text; dialog.positive = handler; return this; }
            /// <summary>
            /// The handler is dropped in this stub, unlike AppCompat, which runs it when the
            /// negative button is tapped; Show answers with the positive button only, so it would
            /// not run here anyway.
            /// </summary>
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.negativeText = text; return this; }
            public AlertDialog Create() => dialog;
        }
    }
}

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            readonly Notification.Builder builder;
            public Builder(Context context) { builder = new Notification.Builder(context); }
            public Builder SetContentTitle(string title) { builder.SetContentTitle(title); return this; }
            public Builder SetContentText(string text) { builder.SetContentText(text); return this; }
            public Builder SetSmallIcon(int icon) { builder.SetSmallIcon(icon); return this; }
            public Builder SetContentIntent(PendingIntent intent) { builder.SetContentIntent(intent); return this; }
            public Builder SetColor(int argb) { builder.SetColor(argb); return this; }
            public Builder SetAutoCancel(bool autoCancel) { builder.SetAutoCancel(autoCancel); return this; }
            public Notification Build() => builder.Build();
        }
    }
}

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object { public const int Success = 0, ServiceMissing = 1, ServiceVersionUpdateRequired = 2, ServiceDisabled = 3, ServiceInvalid = 9; }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        /// <summary>
        /// Always Success in this stub, unlike Play services, which report a missing, outdated or
        /// disabled service on a device that has one.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        public bool IsUserResolvableError(int errorCode) => errorCode == ConnectionResult.ServiceMissing || errorCode == ConnectionResult.ServiceVersionUpdateRequired
            || errorCode == ConnectionResult.ServiceDisabled || errorCode == ConnectionResult.ServiceInvalid;
    }
}

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object { }

    public class CommonStatusCodes : Java.Lang.Object { public const int Success = 0, ResolutionRequired = 6; }

    public class Statuses : Java.Lang.Object
    {
        internal Statuses(int statusCode) { StatusCode = statusCode; }
        public int StatusCode { get; }
        // The settings dialog is answered "OK": location is turned on and the activity gets the result.
        public void StartResolutionForResult(Activity activity, int requestCode)
        {
            Console.WriteLine("[dialog] Turn on device location -> OK");
            ((Android.Locations.LocationManager)activity.GetSystemService(Context.LocationService)).Enabled.Add(Android.Locations.LocationManager.GpsProvider);
            activity.DeliverResult(requestCode, Result.Ok, null);
        }
    }

    public class GoogleApiClient : Java.Lang.Object
    {
        /// <summary>
        /// Does nothing in this stub, unlike Play services, which start connecting the client to
        /// the service.
        /// </summary>
        public void Connect() { }
        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            public Builder(Context context) { this.context = context ?? throw new ArgumentNullException(nameof(context)); }
            public Builder AddApi(Api api) => this;
            public GoogleApiClient Build() => new GoogleApiClient();
        }
    }
}

namespace Android.Gms.Location
{
    using Android.Gms.Common.Apis;

    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityBalancedPowerAccuracy = 102;
        public static LocationRequest Create() => new LocationRequest();
        /// <summary>
        /// Priority and both intervals are ignored in this stub and not stored, unlike Play
        /// services, where the request keeps them.
        /// </summary>
        public LocationRequest SetPriority(int priority) => this;
        public LocationRequest SetInterval(long millis) => this;
        public LocationRequest SetFastestInterval(long millis) => this;
    }

    public class LocationSettingsRequest : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder AddLocationRequest(LocationRequest r) => this;
            public Builder SetAlwaysShow(bool show) => this;
            public LocationSettingsRequest Build() => new LocationSettingsRequest();
        }
    }

    public class LocationSettingsResult : Java.Lang.Object
    {
        internal LocationSettingsResult(Statuses status) { Status = status; }
        public Statuses Status { get; }
    }

    public interface ISettingsApi
    {
        Task<LocationSettingsResult> CheckLocationSettingsAsync(GoogleApiClient client, LocationSettingsRequest request);
    }

    public static class LocationServices
    {
        public static Api API { get; } = new Api();
        public static ISettingsApi SettingsApi { get; } = new Settings();
        class Settings : ISettingsApi
        {
            public Task<LocationSettingsResult> CheckLocationSettingsAsync(GoogleApiClient client, LocationSettingsRequest request)
            {
                var on = ((Android.Locations.LocationManager)Application.Context.GetSystemService(Context.LocationService)).IsProviderEnabled(Android.Locations.LocationManager.GpsProvider);
                return Task.FromResult(new LocationSettingsResult(new Statuses(on ? CommonStatusCodes.Success : CommonStatusCodes.ResolutionRequired)));
            }
        }
    }
}

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object
    {
        public static FirebaseApp Instance { get; private set; }
        public static FirebaseApp InitializeApp(Context context) => Instance = Instance ?? new FirebaseApp();
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();
        public static FirebaseAnalytics GetInstance(Context context) => instance;
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
        RemoteMessage(string from, IDictionary<string, string> data) { From = from; Data = data; }
        public string From { get; }
        public IDictionary<string, string> Data { get; }

        public class Builder : Java.Lang.Object
        {
            readonly string from;
            readonly Dictionary<string, string> data = new Dictionary<string, string>();
            public Builder(string from) { this.from = from; }
            public Builder AddData(string key, string value) { data[key] = value; return this; }
            public RemoteMessage Build() => new RemoteMessage(from, data);
        }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnNewToken(string token) { }
        public virtual void OnMessageReceived(RemoteMessage message) { }

        // What Firebase does on an incoming message: the app's messaging service
        // (the loaded subclass of this class) is created and called.
        public static void DeliverMessage(RemoteMessage message) => Create().OnMessageReceived(message);
        // What Firebase does when it gives the device a new token.
        public static void DeliverToken(string token) => Create().OnNewToken(token);
        static FirebaseMessagingService Create() => (FirebaseMessagingService)Activator.CreateInstance(AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => !a.IsDynamic).SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
            .First(t => t.IsSubclassOf(typeof(FirebaseMessagingService)) && !t.IsAbstract));
    }
}
