// Stands in for Xamarin.Essentials' Platform, the Android half the head calls. The Android objects come
// from the Android stand-in and are taken as object. Permission requests are answered when made, so
// there is no pending request for a result to complete.
namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(object activity, object bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, object grantResults)
        {
        }
    }
}
