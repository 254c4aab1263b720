using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;

namespace PRIDALOR.Tests
{
    /// <summary>What the tests that run the app share: its start, and the wait for what it then shows.</summary>
    static class TestApp
    {
        // Started as the launcher starts it: the activity whose [Activity] says MainLauncher = true.
        internal static void Launch()
        {
            var launcher = typeof(Droid.MainActivity).Assembly.GetTypes().Single(t => t.GetCustomAttribute<Android.App.ActivityAttribute>()?.MainLauncher == true);
            Android.App.Application.Context.StartActivity(new Android.Content.Intent(Android.App.Application.Context, launcher));
        }

        // Ends the app as Android does when its activity finishes, then lets the work the app had
        // started (such as the dashboard's notification fetch, which may push a pop-up) run out
        // before the test's database goes.
        internal static void End()
        {
            Droid.MainActivity.context?.Finish();
            Task.Delay(500).Wait();
        }

        internal static async Task Until(Func<bool> done)
        {
            for (int i = 0; i < 250 && !done(); i++) await Task.Delay(20);
            Assert.True(done());
        }

        internal static async Task<T> Until<T>(Func<T> found) where T : class
        {
            await Until(() => found() != null);
            return found();
        }
    }
}
