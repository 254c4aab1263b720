// Stands in for the Android halves of the plugins: Plugin.CurrentActivity, Plugin.Permissions'
// result hook, AndHUD, the renderer Inits of CarouselView, FFImageLoading and ImageCircle, and the
// Azure Mobile Services platform Init. Nothing draws here, so the Inits have nothing to set up.
using System;
using Android.App;
using Android.Content;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity { Activity Activity { get; } }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivity();
        // The activity on top of this process's activities.
        class CurrentActivity : ICurrentActivity { public Activity Activity => Activity.Running.Count > 0 ? Activity.Running[Activity.Running.Count - 1] : null; }
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
        // The plugin's requests are answered at once on this host, so no request waits for a result.
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }
}

namespace AndroidHUD
{
    public enum MaskType { None = 1, Clear, Black }

    public class AndHUD
    {
        public static AndHUD Shared { get; } = new AndHUD();
        public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black) => Console.WriteLine("[loader] " + status);
        public void Dismiss(Context context = null) { }
    }
}

namespace CarouselView.FormsPlugin.Droid
{
    public class CarouselViewRenderer { public static void Init() { } }
}

namespace FFImageLoading.Forms.Platform
{
    public class CachedImageRenderer { public static void Init(bool? enableFastRenderer) { } }
}

namespace ImageCircle.Forms.Plugin.Droid
{
    public class ImageCircleRenderer { public static void Init() { } }
}

namespace Microsoft.WindowsAzure.MobileServices
{
    public static class CurrentPlatform { public static void Init() { } }
}
