/*
 * Firebase Cloud Messaging handling on Android. FCMHelper's register method asks the main activity
 * to create its notification channel only when registration is enabled. The nested service stores
 * each new token in the local database and, when the dashboard is the current root page, registers
 * the token from there. For each incoming data message it builds a notification from the id,
 * title, body and colorCode entries. It posts that notification with a tap intent that reopens
 * MainActivity flagged as coming from a notification.
 */
using Android.Content;
using Xamarin.Forms;
using Android.App;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Firebase.Messaging;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.DataBase.DBServices;
using System.Collections.Generic;
using AndroidX.Core.App;
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Views;

namespace PRIDALOR.Droid
{
    public class FCMHelper
    {
        readonly string CHANNEL_ID = "my_notification_channel";
        readonly int NOTIFICATION_ID = 100;
        public static List<UserLoginDetails> Userlogindetails = new List<UserLoginDetails>();

        public FCMHelper()
        {
        }

        public void FCMRegisterMethod()
        {

            // Registration is compared with the exact string "yes"; any other value skips the
            // channel.
            if (APIConstants.Registration == "yes")
            {
                MainActivity.context.CreateNotificationChannel();
            }
        }


        /// <summary>
        /// The intent filter lets Firebase deliver token and message events to this service.
        /// </summary>
        [Service]
        [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
        public class FirebaseNotificationService : FirebaseMessagingService
        {
            const string TAG = "FirebaseNotificationService";
            public const string CHANNEL_ID = "MY_CHANNEL_ID";

            public override async void OnNewToken(string token)
            {
                base.OnNewToken(token);

                var refreshedToken = token;
                APIConstants.RefreshedToken = refreshedToken;
                // The token is saved locally first. The dashboard registration below runs only
                // when MasterPage's detail is a navigation page whose root is a DashboardPage.
                await UserinfoDbServices.InsertFCMToken(refreshedToken);

                if (Xamarin.Forms.Application.Current?.MainPage is MasterPage)
                {
                    var app = (MasterPage)Xamarin.Forms.Application.Current.MainPage;
                    if (app.Detail is NavigationPage)
                    {
                        var mainpage = (NavigationPage)app.Detail;
                        if (mainpage.RootPage is DashboardPage)
                        {
                            var dashboard = (DashboardPage)mainpage.RootPage;
                            await dashboard.RegisterFCMToken();
                        }
                    }
                }
                // The null-conditional call skips channel creation when MainActivity.context is
                // null.
                MainActivity.context?.CreateNotificationChannel();
            }

            public override void OnMessageReceived(RemoteMessage message)
            {
                Android.Util.Log.Debug(TAG, "From: " + message.From);
                base.OnMessageReceived(message);
                try
                {

                    var notificationManager = (NotificationManager)GetSystemService(NotificationService);
                    Notification notification = null;
                    NotificationMessage mnotification = new NotificationMessage();
                    // Only data payload keys are read; a missing key leaves the matching field
                    // unset.
                    if (message.Data.TryGetValue("id", out string id))
                    {
                        mnotification.UniqueID = id;
                    }
                    if (message.Data.TryGetValue("title", out string title))
                    {
                        mnotification.Title = title;
                    }
                    if (message.Data.TryGetValue("body", out string bodys))
                    {
                        mnotification.Message = bodys;
                    }
                    if (message.Data.TryGetValue("colorCode", out string color))
                    {
                        mnotification.ColorCode = color;
                    }
                    // Without a colorCode, black is used so ParseColor has a value to parse. A
                    // malformed code still throws and is caught below.
                    if (string.IsNullOrEmpty(mnotification.ColorCode))
                    {
                        mnotification.ColorCode = "#000000";
                    }

                    var resultIntent = new Intent(this, typeof(MainActivity));

                    Android.App.TaskStackBuilder stackBuilder = Android.App.TaskStackBuilder.Create(this);
                    stackBuilder.AddNextIntentWithParentStack(resultIntent);

                    resultIntent.SetAction(Intent.ActionMain);
                    resultIntent.AddCategory(Intent.CategoryLauncher);
                    // This extra marks that the app was opened from a notification.
                    resultIntent.PutExtra("isFromNotification", true);

                    // Request code 1 with UpdateCurrent means all notifications share one pending
                    // intent, whose extras are replaced by the newest.
                    var resultPendingIntent = PendingIntent.GetActivity(this, 1, resultIntent, PendingIntentFlags.UpdateCurrent);
                    Notification.BigTextStyle bigTextStyle = new Notification.BigTextStyle();
                    bigTextStyle.BigText(mnotification.Message);

                    // From Android 8.0 a channel is required. Creating "general_id" on every
                    // message does not reset it, because re-creating an existing channel keeps its
                    // importance.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                    {
                        var notificationChannel = new NotificationChannel("general_id", "General", NotificationImportance.Default);
                        notificationManager.CreateNotificationChannel(notificationChannel);
                        notification = new Notification.Builder(this)
                                           .SetContentTitle(mnotification.Title)
                                           .SetSmallIcon(Resource.Drawable.icon)
                                           .SetContentIntent(resultPendingIntent)
                                           .SetChannelId("general_id")
                                           .SetColor(Android.Graphics.Color.ParseColor(mnotification.ColorCode))
                                           .SetStyle(bigTextStyle)
                                           .SetAutoCancel(true)
                                           .Build();

                    }
                    else
                    {
                        // Before Android 8.0 the compat builder shows the body as plain content
                        // text instead of the big-text style.
                        notification = new NotificationCompat.Builder(this)
                        .SetContentTitle(mnotification.Title)
                        .SetContentText(mnotification.Message)
                        .SetSmallIcon(Resource.Drawable.icon)
                        .SetContentIntent(resultPendingIntent)
                        .SetColor(Android.Graphics.Color.ParseColor(mnotification.ColorCode))
                        .SetAutoCancel(true)
                        .Build();
                    }
                    System.Random random = new System.Random();
                    // A random id makes each message its own notification instead of replacing the
                    // previous one; two equal draws would still replace it.
                    notificationManager.Notify(random.Next(), notification);
                }
                catch (System.Exception ex)
                {
                    // Any failure while building or posting is logged, and the message is dropped.
                    PridalorErrorLogging.Write(ex);
                }
            }
        }

    }
}
