/*
 * Launcher activity that shows the splash layout and immediately starts MainActivity. It sets
 * APIConstants.IsFromNotificationClick when launched with the notification extra. When the launch
 * intent carries no data URI, it forwards the "data" string extra to MainActivity. NoHistory keeps
 * it off the back stack once MainActivity opens.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using PRIDALOR.PCLUtils;
using Android.Content;

namespace PRIDALOR.Droid
{
    [Activity(Label = "MEGHDOOT", MainLauncher = true, 
        Theme = "@style/Theme.SplashActivity", NoHistory = true,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_splash);

            // Only the presence of the key counts, not its value.
            if (Intent.Extras != null)
            {
                if (Intent.HasExtra("isFromNotification"))
                {
                    APIConstants.IsFromNotificationClick = true;
                }
            }
            StartMainActivity();
        }

        public void StartMainActivity()
        {
            Intent intent = new Intent(this, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.NoAnimation);
            intent.SetFlags(ActivityFlags.ClearTop);
            // When the intent carries data, MainActivity is started inside this branch and the
            // method returns without starting it again below.
            if (Intent.Data != null)
            {
                string _getAccount = Intent.Data.ToString();
                if (_getAccount != null)
                {
                    StartActivity(intent);
                    return;
                }
            }
            else
            {
                // Without a data URI, the "data" extra is copied across, and it may be null.
                intent.PutExtra("data", Intent.GetStringExtra("data"));
            }
            StartActivity(intent);
        }
    }
}
