/*
 * Android location helper behind ILocationSettings. It can open the system location settings
 * screen, check whether the GPS provider is on, and ask Google Play services to turn location on
 * in place. TurnOnGPS checks the settings for a balanced-power request. When the check reports
 * that a resolution is needed, it shows the system dialog and waits on a task that completes only
 * when the activity result is passed to the static OnLocationAcceptResult callback. That callback
 * also records the answer in APIConstants.NearestDataChecking.
 */
using Android.App;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Locations;
using Android.Widget;
using PRIDALOR.Dependencies;
using PRIDALOR.PCLUtils;
using Plugin.CurrentActivity;
using System;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(PRIDALOR.Droid.Dependencies.LocationSettings))]
namespace PRIDALOR.Droid.Dependencies
{
    public class LocationSettings : ILocationSettings
    {
        /// <summary>
        /// Set by TurnOnGPS before the system dialog is shown. The result handling for
        /// LocationRequestCode has to invoke it, or the awaiting task never finishes.
        /// </summary>
        public static Action<bool> OnLocationAcceptResult;

        public const int LocationRequestCode = 99;
        private TaskCompletionSource<bool> locationResultTask;

        public void OpenSettings()
        {
            var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
            // NewTask is needed because the activity is started from the application context
            // rather than from an activity.
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
            try
            {
                Application.Context.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                Toast.MakeText(Application.Context, "Error: Gps Activity", ToastLength.Short).Show();
            }
        }
        public bool IsGpsEnable()
        {
            LocationManager manager = (LocationManager)Application.Context.GetSystemService(Context.LocationService);
            // Only the "gps" provider is checked; network location is not considered.
            return manager.IsProviderEnabled("gps");
        }
        void StartRequestingLocationUpdates()
        {
        }
        public async Task<bool> TurnOnGPS()
        {
            try
            {
                var googleApiClient = new GoogleApiClient.Builder(CrossCurrentActivity.Current.Activity)
                                    .AddApi(LocationServices.API)
                                    .Build();

                googleApiClient.Connect();

                var locationRequest = LocationRequest.Create();
                locationRequest.SetPriority(LocationRequest.PriorityBalancedPowerAccuracy);
                // Intervals are in milliseconds: updates every 10 seconds, and no faster than
                // every 5.
                locationRequest.SetInterval(10 * 1000);
                locationRequest.SetFastestInterval(5 * 1000);

                var builder = new LocationSettingsRequest.Builder().AddLocationRequest(locationRequest);

                builder.SetAlwaysShow(true); //this is the key ingredient. This will show the below dialog.

                LocationSettingsResult result = await LocationServices.SettingsApi.CheckLocationSettingsAsync(googleApiClient, builder.Build());
                if (result != null)
                {
                    if (result.Status.StatusCode == Android.Gms.Common.Apis.CommonStatusCodes.ResolutionRequired)
                    {
                        OnLocationAcceptResult = OnLocationResult;
                        locationResultTask = new TaskCompletionSource<bool>();
                        result.Status.StartResolutionForResult(CrossCurrentActivity.Current.Activity, LocationRequestCode);
                        var LocationResult = await locationResultTask.Task;
                        return LocationResult;
                    }
                }
                // Any other status, or a null result, is treated as location already being
                // available.
                return true;
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
                // Any failure, including a missing current activity, is logged and reported as
                // false.
                return false;
            }
        }

        void OnLocationResult(bool isLocationAccepted)
        {
            APIConstants.NearestDataChecking = isLocationAccepted;
            locationResultTask.TrySetResult(isLocationAccepted);
        }
    }
}
