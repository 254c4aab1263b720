/*
 * Reports the installed app's version name and build code. Both are read once from the package
 * manager when the service is created and returned as strings on each call.
 */
using Plugin.CurrentActivity;
using PRIDALOR.Dependencies;

[assembly: Xamarin.Forms.Dependency(typeof(PRIDALOR.Droid.Dependencies.AppVersionAndroid))]
namespace PRIDALOR.Droid.Dependencies
{
    public class AppVersionAndroid : IAppVersion
    {

        Android.Content.PM.PackageInfo _appInfo;

        public AppVersionAndroid()
        {
            var context = Android.App.Application.Context;
            _appInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);

        }
        public string GetBuildNumber()
        {
            return _appInfo.VersionCode.ToString();
        }

        public string GetVersionNumber()
        {
            return _appInfo.VersionName;
        }
    }
}
