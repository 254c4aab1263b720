/*
 * Main Xamarin.Forms host activity. It registers http and https deep links and runs in single-task
 * mode. OnCreate sets up Forms, its renderers and plugins, and Firebase before it loads App. It
 * then records whether the launch came from a notification. Later deep-link intents open the
 * dashboard's notification list. Permission results go to both permission libraries, and a
 * location-settings result is reported to LocationSettings.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Gms = Android.Gms;
using Android.Gms.Common;

using Firebase;
using Firebase.Messaging;
using Object = Java.Lang.Object;
using Firebase.Analytics;
using Environment = System.Environment;
using Plugin.Media;
using Plugin.Permissions;
using Android.Provider;
using Microsoft.WindowsAzure.MobileServices;
using Android.Content.PM;
using PRIDALOR.Views;
using PRIDALOR.PCLUtils;
using Uri = Android.Net.Uri;
using static Android.App.Application;
using Android.Graphics;
using ImageCircle.Forms.Plugin.Droid;
using CarouselView.FormsPlugin.Droid;
using FFImageLoading.Forms.Platform;
using Rg.Plugins.Popup;
using PRIDALOR.Droid.Dependencies;
using Plugin.Permissions.Abstractions;
using Uri1 = Android.Net.Uri;
using PRIDALOR.Droid.Views;
using Plugin.CurrentActivity;
namespace PRIDALOR.Droid
{
    /// <summary>
    /// There is one filter per scheme, both on the APIConstants.DataHostDeep host, and the "/"
    /// prefix matches any path. AutoVerify asks Android to verify the app link so matching URLs
    /// open here without a chooser, and BROWSABLE lets a browser start the activity.
    /// </summary>
    [IntentFilter(new[] { Intent.ActionView },
        DataScheme = "http",
        DataHost = APIConstants.DataHostDeep,
        AutoVerify = true,
        DataPathPrefix = "/",
        Categories = new[] {
        Intent.CategoryDefault,
        Intent.CategoryBrowsable,
    })]
    [IntentFilter(new[] { Intent.ActionView },
       DataScheme = "https",
       DataHost = APIConstants.DataHostDeep,
       AutoVerify = true,
       DataPathPrefix = "/",
       Categories = new[] {
        Intent.CategoryDefault,
        Intent.CategoryBrowsable,
    })]




    [Activity(Label = "Agrimet", Icon = "@mipmap/icon", Theme = "@style/MyTheme", MainLauncher = false, LaunchMode = LaunchMode.SingleTask, WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.SmallestScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        const string TAG = "MainActivity";
        FirebaseAnalytics firebaseAnalytics;
        Android.Content.Res.Resources res;
        internal static readonly string CHANNEL_ID = "my_notification_channel";
        internal static readonly int NOTIFICATION_ID = 100;
        // Set in OnCreate to the most recently created instance, so other code can reach the
        // running activity through it.
        public static MainActivity context = null;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // These must be set before base.OnCreate, which reads them when it builds the tab bar
            // and toolbar.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            context = this;
            res = context.Resources;
            // RGBA 18, 52, 86, 255 is the opaque colour #123456.
            this.Window.SetStatusBarColor(new Android.Graphics.Color(18, 52, 86, 255));
            this.SetTheme(Resource.Style.MyTheme);

            base.OnCreate(savedInstanceState);

#pragma warning disable CS0618 // Type or member is obsolete
            // Forms flags must be set before Forms.Init or they have no effect.
            Xamarin.Forms.Forms.SetFlags(new[] { "SwipeView_Experimental" });
#pragma warning restore CS0618 // Type or member is obsolete
            Forms.Init(this, savedInstanceState);
            // The renderer and plugin set-up runs after Forms.Init and before LoadApplication, so
            // the renderers are registered before any page is drawn.
            CarouselViewRenderer.Init();
            CachedImageRenderer.Init(true);
            ImageCircleRenderer.Init();
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Popup.Init(this);
            
            #region FirebaseInit

            firebaseAnalytics = FirebaseAnalytics.GetInstance(this);
            
            // Firebase Analytics and the Firebase app are set up before App loads, so shared code
            // can use them from its first page.
            Firebase.FirebaseApp.InitializeApp(this);
            #endregion

            Xamarin.Forms.Platform.Android.AppLinks.AndroidAppLinks.Init(this);
            CurrentPlatform.Init();
            LoadApplication(new App());
            // The result is ignored here; the call's effect is that it may finish the activity.
            IsPlayServicesAvailable();
            if (Intent.Extras != null)
            {
                // Only the presence of the extra is checked, not its value; the static flag it
                // sets is what shared code reads.
                if (Intent.HasExtra("isFromNotification"))
                {
                    APIConstants.IsFromNotificationClick = true;
                }
            }
        }

        public override async void OnBackPressed()
        {
            // Base back handling runs only when no popup page handled the press.
            var handled = Rg.Plugins.Popup.Popup.SendBackPressed(null);
            if (!handled)
                base.OnBackPressed();
        }


        // Because the activity is single-task, a deep link or notification tap that arrives while
        // the app is running is delivered here instead of creating a new activity.
        protected override async void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            try
            {
                // Only intents that carry a data Uri are handled, and the Uri's contents are not
                // examined.
                if (intent.Data != null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {

                        // The notification list opens only when the pages are a MasterDetailPage
                        // whose detail is a NavigationPage rooted at DashboardPage; any other page
                        // layout ignores the intent.
                        if (Xamarin.Forms.Application.Current.MainPage is MasterDetailPage masterDetail)
                        {
                            if (masterDetail.Detail is NavigationPage navigationPage)
                            {
                                if (navigationPage.RootPage is DashboardPage siteLinks)
                                {
                                    siteLinks.GotoNotificationsList(true);
                                }
                            }
                        }
                    });
                }
            }
            catch (Exception e)
            {
                PridalorErrorLogging.Write(e);
            }
        }

        // Returns true when Play Services is ready. An error the user cannot resolve finishes the
        // activity; a resolvable error just returns false without prompting.
        public bool IsPlayServicesAvailable()
        {
#pragma warning disable CS0618 // Type or member is obsolete
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
#pragma warning restore CS0618 // Type or member is obsolete
            if (resultCode != ConnectionResult.Success)
            {
                if (!GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                    Finish();
                return false;
            }
            return true;
        }

        public void CreateNotificationChannel()
        {
#pragma warning disable CS0618 // Type or member is obsolete
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
#pragma warning restore CS0618 // Type or member is obsolete
                                            {
                // Notification channels are new in API 26 (and not a part of the
                // support library). There is no need to create a notification
                // channel on older versions of Android.
                return;
            }

            // Android ignores creating a channel whose id already exists apart from updating its
            // name and description, so calling this more than once is harmless.
            var channel = new NotificationChannel("MY_CHANNEL_ID",
                                                  "FCM Notifications",
                                                  NotificationImportance.Default)
            {
                Description = "Firebase Cloud Messages appear in this channel"
            };

            var notificationManager = (NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }

        public void OnSuccess(Object result)
        {
            // Reads the token by calling the Java getToken method on the result through
            // reflection; the string is kept only in a local.
            var val = result.Class.GetMethod("getToken").Invoke(result).ToString();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Each library completes only the requests it started itself, so both get every
            // result, and then the base class handles it.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            try
            {
                // Only request code 99 is handled. Ok reports true to LocationSettings, and any
                // other result, including Canceled, reports false.
                if (requestCode == 99)
                {
                    switch (resultCode)
                    {
                        case Android.App.Result.Ok:
                            LocationSettings.OnLocationAcceptResult(true);
                            break;
                        default:
                            LocationSettings.OnLocationAcceptResult(false);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the location callback are logged instead of thrown, so they cannot
                // crash the activity.
                PridalorErrorLogging.Write(ex);
            }
        }
    }
}
