// Does the Android launcher's part: starts the activity whose [Activity] says MainLauncher = true
// through the Android stand-in, with an empty intent, and prints the page the app then shows. The
// app reads the server's address from PRIDALOR_BASE_URL.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Xamarin.Forms;

var launcher = Assembly.Load("PRIDALOR.Droid").GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
Android.App.Application.Context.StartActivity(new Intent(Android.App.Application.Context, launcher));

var main = Xamarin.Forms.Application.Current?.MainPage;
var shown = main?.Navigation.ModalStack.LastOrDefault() ?? main;
Console.WriteLine("Page: " + Describe(shown));

// A container page is named with the page it shows on top.
static string Describe(Page page) => page switch
{
    null => "(none)",
    MasterDetailPage md => md.GetType().Name + " > " + Describe(md.Detail),
    NavigationPage nav => nav.GetType().Name + " > " + Describe(nav.CurrentPage),
    MultiPage<Page> tabs => tabs.GetType().Name + " > " + Describe(tabs.CurrentPage),
    _ => page.GetType().Name,
};
