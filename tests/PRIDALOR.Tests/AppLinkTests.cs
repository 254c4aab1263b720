using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using PRIDALOR.PCLUtils;
using PRIDALOR.Views.Authentication;
using Xamarin.Forms;
using Xunit;

namespace PRIDALOR.Tests
{
    /// <summary>A shared advisory link opening the app, as Android hands it to the activity whose intent filter takes its host.</summary>
    [Collection("App")]
    public class AppLinkTests : HomeTest
    {
        public override void Dispose()
        {
            APIConstants.IsShare = false;
            APIConstants.ShareStateId = APIConstants.ShareDistrictId = APIConstants.ShareBlockId = 0;
            TestApp.End();
            base.Dispose();
        }

        [Fact]
        public void A_shared_link_opens_the_app_on_its_place()
        {
            var shared = APIConstants.DeepLink + "StateID=28/DistrictID=282/ASDID=2822";
            var activity = typeof(Droid.MainActivity).Assembly.GetTypes()
                .Single(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(Intent.ActionView) && f.DataHost == new Uri(shared).Host));

            Android.App.Application.Context.StartActivity(new Intent(Intent.ActionView) { Component = activity, Data = Android.Net.Uri.Parse(shared) });

            Assert.True(APIConstants.IsShare);
            Assert.Equal((28, 282, 2822), (APIConstants.ShareStateId, APIConstants.ShareDistrictId, APIConstants.ShareBlockId));
            // Nobody is signed in on this device, so the app opens on the login page.
            Assert.IsType<LoginView>(Xamarin.Forms.Application.Current.MainPage);
        }
    }
}
