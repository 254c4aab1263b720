/*
 * Activity that shows a single embedded YouTube video in a WebView with JavaScript turned on,
 * using the activity_video layout. It keeps the latest instance and its resources in fields.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using ImageCircle.Forms.Plugin.Droid;
using Plugin.CurrentActivity;
using Xamarin.Forms.Platform.Android;
using Android.Content.Res;
using Android.Content;
using Android.Webkit;

namespace PRIDALOR.Droid.Views
{
    [Activity(Label = "VideoView", Theme = "@style/MainTheme")]
    public class VideoView : Activity
    {
        /// <summary>
        /// A static reference that each new VideoView replaces in OnCreate.
        /// </summary>
        public static VideoView _context;
        Android.Content.Res.Resources res;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            _context = this;
            res = _context.Resources;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_video);

            WebView videoView = FindViewById<WebView>(Resource.Id.videoView);
            // The embedded player needs JavaScript to run.
            videoView.Settings.JavaScriptEnabled = true;
            videoView.SetWebChromeClient(new WebChromeClient());
            videoView.LoadUrl("https://www.youtube.com/embed/DHHY8m3rEzU");
        }

    }
}
