/*
 * Second onboarding page with its navigation and tab bars hidden and the status bar tinted from
 * the app's OnBoardColor resource; tapping opens the next page modally, while skipping jumps
 * straight to login.
 */
using PRIDALOR.Dependencies;
using System;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Views.Authentication;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views.OnBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnBoardScreenTwo : Views.BaseView.BasePage
    {
        public OnBoardScreenTwo()
        {
            NavigationBarVisible = false;
            BottomTabBarVisible = false;
            InitializeComponent();
            DependencyService.Resolve<IStatusBar>(DependencyFetchTarget.GlobalInstance).SetStatusBar((Color)Application.Current.Resources["OnBoardColor"]);
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The next page gets its own NavigationPage, and the false argument turns off the
            // animation.
            await Navigation.PushModalAsync(new NavigationPage(new OnBoardScreenThress()), false);
        }

        void SkipTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Replacing MainPage discards the whole onboarding modal stack before the "GetOnBoard"
            // entry is stored.
            Application.Current.MainPage = new LoginView();
            UserinfoDbServices.InseartInfoScreen("GetOnBoard");
        }
    }
}
