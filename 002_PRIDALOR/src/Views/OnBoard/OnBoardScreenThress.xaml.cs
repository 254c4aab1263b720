/*
 * Final onboarding page: on construction it hides the navigation and tab bars, tints the status
 * bar from the app's OnBoardColor resource and records the GetOnBoard marker; either tap handler
 * then replaces the whole main page with the login view.
 */
using PRIDALOR.Dependencies;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Views.BaseView;
using PRIDALOR.Views.Authentication;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views.OnBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnBoardScreenThress : BasePage
    {
        public OnBoardScreenThress()
        {
            InitializeComponent();

            this.NavigationBarVisible = false;
            this.BottomTabBarVisible = false;

            // The cast fails if the OnBoardColor resource is missing or is not a Color.
            DependencyService.Resolve<IStatusBar>().SetStatusBar((Color)Application.Current.Resources["OnBoardColor"]);

            UserinfoDbServices.InseartInfoScreen("GetOnBoard");
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Assigning MainPage replaces the root rather than pushing a page, so there is no back
            // navigation into onboarding.
            Application.Current.MainPage = new LoginView();
        }

        void SkipTapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // Records the same marker the constructor already recorded, then leaves for login.
            UserinfoDbServices.InseartInfoScreen("GetOnBoard");
            Application.Current.MainPage = new LoginView();
        }
    }
}
