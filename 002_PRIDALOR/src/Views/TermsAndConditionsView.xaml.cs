/*
 * Shows the terms page in a WebView with the bottom tab bar hidden. The back icon closes the modal
 * page. A progress bar animates when the page appears, is shown whenever the WebView starts
 * navigating and is hidden once navigation ends.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static PRIDALOR.PCLUtils.APIConstants;
namespace PRIDALOR.Views
{
    public partial class TermsAndConditionsView : BaseView.BasePage
    {
        public TermsAndConditionsView()
        {
            InitializeComponent();
            TitleLabel = Resx.AppResources.TermsLbl;
            LeftIconSource = "back";
            // Pops the page from the modal stack, so this page must have been pushed with a modal
            // push.
            LeftIconCommand = new Command(() =>
            {
                GotoBackPage();
            });
            BottomTabBarVisible = false;
            IsNavItem1Visible = true;
            NavItem1IconSource = "back";
            IsNavItem1IconVisible = false;
            TermsWebView.Source = "https://sites.example/view/terms-and-conditions/home";
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The bar moves to 0.9 over 900 ms and never reaches full. Webview_Navigated hides it
            // when loading ends.
            await progress.ProgressTo(0.9, 900, Easing.SpringIn);
        }

        public async void GotoBackPage()
        {
            // The false argument closes the page without an animation.
            await Navigation.PopModalAsync(false);
        }

        void Webview_Navigating(System.Object sender, Xamarin.Forms.WebNavigatingEventArgs e)
        {
            progress.IsVisible = true;
        }

        void Webview_Navigated(System.Object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {
            progress.IsVisible = false;
        }
    }
}
