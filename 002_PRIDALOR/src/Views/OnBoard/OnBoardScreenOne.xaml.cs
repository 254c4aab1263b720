/*
 * Shows the first onboarding page with the navigation and tab bars hidden and the status bar
 * tinted from the OnBoardColor resource. A tap pushes the second page modally without animation.
 * Skip makes the login view the app's main page and stores a "GetOnBoard" entry. The constructor
 * flag chooses how the back button behaves.
 */
using System;
using PRIDALOR.Services.DataBase.DBInterfaces;
using PRIDALOR.TranslateLanguage;
using PRIDALOR.Views.Authentication;
using PRIDALOR.Views.BaseView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views.OnBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnBoardScreenOne : BasePage
    {
        bool IsLanguage;
        public OnBoardScreenOne(bool _isLanguage)
        {
            InitializeComponent();
            NavigationBarVisible = false;
            BottomTabBarVisible = false;
            IsLanguage = _isLanguage;
            DependencyService.Resolve<Dependencies.IStatusBar>().SetStatusBar((Color)Application.Current.Resources["OnBoardColor"]);

        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NavigationPage(new OnBoardScreenTwo()), false);
        }
        private void SkipTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage = new LoginView();
            Services.DataBase.DBServices.UserinfoDbServices.InseartInfoScreen("GetOnBoard");
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the page stays while the exit prompt
        /// shows; returning false leaves it to the default behaviour.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (!IsLanguage)
            {
                // The alert is awaited in a main-thread callback because this override must return
                // synchronously.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var result = await this.DisplayAlert("", Resx.AppResources.appexitmsg, Resx.AppResources.yes, Resx.AppResources.no);

                    // Only Android is closed; elsewhere a yes answer just dismisses the alert.
                    if (result == true)
                    {
                        //Close app    
                        if (Device.RuntimePlatform == "Android")
                        {
                            DependencyService.Get<IAndroidToast>().CloseApp();
                        }
                    }

                });

            }
            else
            {
                return false;
            }
            return true;

        }
    }
}
