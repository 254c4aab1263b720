/*
 * Shows a video page that loads the given link into a web view, with the navigation bar and title
 * shown and the bottom tab bar hidden; the left back icon pops this page off the navigation stack.
 */
using System.Linq;
using PRIDALOR.Resx;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VideoPreview : BaseView.BasePage
	{
        public bool paused;
		public VideoPreview(string Link)
		{
			InitializeComponent();
            NavigationBarVisible = true;
            BottomTabBarVisible = false;
            IsTitleVisible = true;
            TitleLabel = AppResources.video;
            LeftIconSource = "back";
            IsNavItem3Visible = true;
            LeftIconCommand = new Command(() =>
            {
                GoToBackPage();
            });
            // The string converts implicitly to a URL web view source, so the link is loaded as a
            // web address.
            wb_video.Source = Link;
        }

        public void GoToBackPage()
        {
            if (Navigation.NavigationStack.Any())
            {
                // PopAsync is not awaited, so this method returns before the page is actually
                // removed.
                Navigation.PopAsync();
            }
        }

        private void webviewNavigating(object sender, WebNavigatingEventArgs e)
        {
        }

        private void webviewNavigated(object sender, WebNavigatedEventArgs e)
        {

        }
    }
}
