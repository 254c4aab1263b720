/*
 * Shows a disclaimer screen: the constructor fills the base page's header settings, hides the
 * bottom tab bar and puts localized disclaimer text in x_area, while the back icon's command pops
 * the page.
 */
using System;
using System.Collections.Generic;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Views.BaseView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisclaimerPage : BasePage
    {
        List<UserLoginDetails> _Userlogindetails = new List<UserLoginDetails>();
        public object tb_logout;

        public DisclaimerPage()
        {

            InitializeComponent();

            TitleLabel = Resx.AppResources.disclaimer.ToUpper();
            LeftIconSource = "back";
            // Tapping the left back icon runs GoToBackPage.
            LeftIconCommand = new Command(() => GoToBackPage());
            IsNavItem1Visible = true;
            NavItem1IconSource = "back";
            IsNavItem1IconVisible = false;
            BottomTabBarVisible = false;
            x_area.Text = Resx.AppResources.DisclaimerText;

        }

        public async void GoToBackPage()
        {
            // Returns to the page below this one on the navigation stack.
            await Navigation.PopAsync();
        }
    }
}
