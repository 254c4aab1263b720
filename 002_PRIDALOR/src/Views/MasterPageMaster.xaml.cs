/*
 * Builds the app's side menu page: it shows the user's name and picture, the app version, and a
 * fixed list of menu entries from a private view model. The constructor reads the stored login
 * record once, fills the header, and subscribes to profile-image messages so the picture can
 * change later. Picking a menu entry or tapping the profile area closes the drawer of the current
 * MasterPage and passes the choice to the DashboardPage at the root of its navigation stack.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using PRIDALOR.Dependencies;
using PRIDALOR.PCLUtils;
using PRIDALOR.Services.DataBase.DBServices;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using Application = Xamarin.Forms.Application;
using ListView = Xamarin.Forms.ListView;
using NavigationPage = Xamarin.Forms.NavigationPage;
using iOS = Xamarin.Forms.PlatformConfiguration.iOS;

namespace PRIDALOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPageMaster : ContentPage
    {
        /// <summary>
        /// Set to the XAML menu list in the constructor so other code can reach it; it stays null
        /// if InitializeComponent throws.
        /// </summary>
        public ListView ListView;

        #region Constructor

        public MasterPageMaster()
        {
            try
            {
                InitializeComponent();

                On<iOS>().SetUseSafeArea(true);

                BindingContext = new MasterPageMasterViewModel();
                ListView = MenuItemsListView;

                #region profile value update

                // Lets the profile screen push a new picture string, which then takes the same
                // Base64-or-name path as the stored one.
                MessagingCenter.Subscribe<Authentication.ProfileView, string>(this, "ProfileImage", async (sender, arg) =>
                 {
                     ProfileMethodIcon(arg);
                 });
                // Waits for the stored login records and uses only the first; with none, the name
                // label and picture keep their XAML defaults.
                var imageSource = UserinfoDbServices.GetUserLogindetails().Result;
                if (imageSource != null && imageSource.Count > 0)
                {
                    // Trim drops the joining space when one part is empty, so "Ana" with an empty
                    // last name shows "Ana".
                    UserName.Text = (imageSource[0].FirstName + " " + imageSource[0].LastName).Trim();
                    ProfileMethodIcon(imageSource[0].ImagePath);
                }

                #endregion

                #region App Version

                versionNumber.Text = "V " + DependencyService.Get<IAppVersion>().GetVersionNumber();

                #endregion
            }
            catch (Exception ex)
            {
                // Any failure above is only logged, so the page still appears and later steps are
                // skipped; for example, if the login lookup throws, the version label is never
                // set.
                PridalorErrorLogging.Write(ex);
            }
        }

        public void ProfileMethodIcon(string image)
        {
            if (string.IsNullOrEmpty(image))
            {
                // Falls back to the default profile image for both null and empty values.
                UserImage.Source = "ic_defaultProfile";
            }
            else
            {
                // A value whose length, ignoring spaces, is a multiple of 4 and that decodes is taken
                // as Base64 image data; anything else is used as a file or resource name. For example,
                // 12 characters are tried as Base64, while 13 are used as a name.
                if (image.Replace(" ", "").Length % 4 == 0 && Utils.TryDecodeBase64(image, out var Base64Stream))
                {
                    UserImage.Source = ImageSource.FromStream(() => new MemoryStream(Base64Stream));
                }
                else
                    UserImage.Source = image;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        #endregion

        void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MasterPageMenuItem;
            if (item != null)
            {
                // Clearing the selection afterwards lets the same entry fire SelectedItemChanged
                // again when it is tapped next.
                HandleSelectedItem(item);
                ((ListView)sender).SelectedItem = null;
            }
        }

        private void HandleSelectedItem(MasterPageMenuItem menuItem)
        {
            // Acts only when the main page is a MasterPage whose detail is a NavigationPage;
            // otherwise the choice is ignored, though the list selection is still cleared.
            if (Application.Current.MainPage is MasterPage mp && mp.Detail is NavigationPage np)
            {
                // Closes the drawer before the dashboard reacts. While APIConstants.IsShare is
                // true, the menu choice is not forwarded.
                mp.IsPresented = false; ;
                if (!APIConstants.IsShare)
                    if (np.RootPage is DashboardPage dp)
                        dp.HandleMenuSelection(menuItem);
            }
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Disabling the grid blocks repeat taps. Task.Yield returns to the UI loop so the
            // disabled state takes effect before the dashboard switches screens.
            profileGrid.IsEnabled = false;
            await Task.Yield();
            if (Application.Current.MainPage is MasterPage mp && mp.Detail is NavigationPage np)
            {
                mp.IsPresented = false; ;
                if (np.RootPage is DashboardPage dp)
                    dp.HandleProfileScreenSelected();
            }
            profileGrid.IsEnabled = true;
        }
    }

    public partial class MasterPageMaster
    {
        /// <summary>
        /// Supplies the page's bindings; only MenuItems is exposed.
        /// </summary>
        private class MasterPageMasterViewModel : INotifyPropertyChanged
        {
            public ObservableCollection<MasterPageMenuItem> MenuItems { get; set; }

            public MasterPageMasterViewModel()
            {
                // Eight fixed entries with Ids 0 to 7 in display order; logout is the only one
                // with IsLineVisible false.
                MenuItems = new ObservableCollection<MasterPageMenuItem>(new[]
                {
                    new MasterPageMenuItem {Id = 0, TitleImage="ic_allCrop",IsLineVisible=true,Title = Resx.AppResources.AllCrops, PageType = ItemType.AllCrops },
                    new MasterPageMenuItem {Id = 1, TitleImage="ic_fav",IsLineVisible=true,Title = Resx.AppResources.myfav, PageType = ItemType.Favourites },
                    new MasterPageMenuItem {Id = 2, TitleImage="ic_nowcast",IsLineVisible=true, Title = Resx.AppResources.NowcastLbl,PageType = ItemType.NowCast },
                    new MasterPageMenuItem {Id = 3, TitleImage="ic_notification",IsLineVisible=true,Title = Resx.AppResources.notifications, PageType = ItemType.Notifications },
                    new MasterPageMenuItem {Id = 4, TitleImage="ic_languageWhite",IsLineVisible=true,Title = Resx.AppResources.changelang, PageType = ItemType.LanguageSelection },
                    new MasterPageMenuItem {Id = 5, TitleImage="ic_disclaimer",IsLineVisible=true,Title = Resx.AppResources.disclaimer, PageType = ItemType.Disclaimer },
                    new MasterPageMenuItem {Id = 6, TitleImage="ic_about",IsLineVisible=true,Title =Resx.AppResources.about, PageType = ItemType.About },
                    new MasterPageMenuItem {Id = 7, TitleImage="ic_logout",IsLineVisible=false,Title =Resx.AppResources.logout, PageType = ItemType.Logout },
                });
            }

            #region INotifyPropertyChanged Implementation
            public event PropertyChangedEventHandler PropertyChanged;
            void OnPropertyChanged([CallerMemberName] string propertyName = "")
            {
                // With no subscribers the event is null, so the method returns instead of invoking
                // it.
                if (PropertyChanged == null)
                    return;

                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            #endregion
        }
    }
}
