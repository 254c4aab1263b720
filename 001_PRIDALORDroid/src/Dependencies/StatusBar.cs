/*
 * Changes the status bar of the main activity's window on Android 5.0 (API 21) and later. It can
 * set the bar's color, stop drawing system bar backgrounds, or let the layout extend beneath the
 * bar. Show and Hide do nothing on Android.
 */
using Xamarin.Forms;

using PRIDALOR.Dependencies;
using Xamarin.Essentials;
using Plugin.CurrentActivity;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(PRIDALOR.Droid.Dependencies.StatusBar))]
namespace PRIDALOR.Droid.Dependencies
{
    public class StatusBar : IStatusBar
    {
        public void SetStatusBar(Color color)
        {
            var activity = MainActivity.context;

            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                // The window must draw system bar backgrounds for SetStatusBarColor to take
                // effect.
                activity.Window.AddFlags(Android.Views.WindowManagerFlags.DrawsSystemBarBackgrounds);
                activity.Window.SetStatusBarColor(color.ToAndroid());

            }

        }

        public void HideStatusBar(bool value)
        {

            var activity = MainActivity.context;

            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {

                activity.Window.ClearFlags(Android.Views.WindowManagerFlags.DrawsSystemBarBackgrounds);

            }
        }

        public void SetTransperentStatusBar()
        {
            var activity = MainActivity.context;
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                // LayoutNoLimits lets content lay out behind the status bar, so the bar appears
                // transparent.
                activity.Window.AddFlags(Android.Views.WindowManagerFlags.LayoutNoLimits);
                
            }
        }

        public void Show(string title = "")
        {
        }

        public void Hide()
        {
        }
    }
}
