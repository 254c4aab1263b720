using Android;
using Android.Content.PM;
using PRIDALOR.Dependencies;

[assembly: Xamarin.Forms.Dependency(typeof(PRIDALOR.Droid.Dependencies.NotificationPermission))]
namespace PRIDALOR.Droid.Dependencies
{
    /// <summary>
    /// From Android 13 on, showing notifications needs the user's leave, asked for from the running
    /// activity; the answer reaches MainActivity.OnRequestPermissionsResult.
    /// </summary>
    public class NotificationPermission : INotificationPermission
    {
        const int RequestCode = 100;

        public void AskForPermission()
        {
            var activity = MainActivity.context;
            if (activity == null || (int)Android.OS.Build.VERSION.SdkInt < 33)
                return;
            if (activity.CheckSelfPermission(Manifest.Permission.PostNotifications) != Permission.Granted)
                activity.RequestPermissions(new[] { Manifest.Permission.PostNotifications }, RequestCode);
        }
    }
}
