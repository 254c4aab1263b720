/*
 * Builds a page that shows either nowcast entries or the user's notifications, chosen by the
 * constructor flag. The constructor sets up the back button and header, creates the
 * NotificationViewModel, sets the title and the view model's IsUserNotifications flag, and then
 * starts LoadData. LoadData asks the view model for data and switches the page between the list
 * and the no-data state.
 */
using System;
using System.Linq;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsView
    {
        NotificationViewModel vm;
        /// <summary>
        /// Every constructor call overwrites this, so it refers to the most recently created view.
        /// </summary>
        public static NotificationsView notificationInstance;
        public NotificationsView(bool IsNowCast)
        {
            try
            {
                InitializeComponent();
                notificationInstance = this;
                // Setting Render To Page
                LeftIconSource = "back";
                LeftIconCommand = new Command(() =>
                {
                    GotoBackPage();
                });
                IsNavItem1Visible = true;
                BottomTabBarVisible = false;
                IsNavItem1IconVisible = false;

                //Binding ViewModel
                vm = new NotificationViewModel();
                BindingContext = vm;
                // The title and view model flag are set before LoadData runs, so GetData receives
                // the same flag.
                if (IsNowCast)
                {
                    TitleLabel = AppResources.NowcastLbl.ToUpper();
                    vm.IsUserNotifications = false;
                }
                else
                {
                    TitleLabel = AppResources.notifications.ToUpper();
                    vm.IsUserNotifications = true;
                }
                //Loading Data
                LoadData(IsNowCast);
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }

        }
        /// <summary>
        /// Because this is async void, the constructor does not wait for it: the page shows with
        /// IsLoading true until GetData finishes, and on an exception it is logged and IsLoading is
        /// reset so the spinner does not stay.
        /// </summary>
        public async void LoadData(bool IsNowCast)
        {
            try
            {
                IsLoading = true;
                await vm.GetData(IsNowCast);
                // When the list is empty, the list control's visibility is left unchanged and the
                // no-data state is shown instead.
                if (vm.NotificationList.Any())
                {
                    NotificationList.IsVisible = true;
                    vm.IsClearVisible = true;
                }
                else
                {
                    vm.IsNoData = true;
                    vm.IsClearVisible = false;
                }
                // Runs for both outcomes; for example, three items give "3 " followed by the
                // localized NotificationCount text, and an empty list gives 0.
                vm.NotificationsCountLbl = $"{vm.NotificationList.Count} {AppResources.NotificationCount}";
                IsLoading = false;
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
                IsLoading = false;
            }

        }
        public async void GotoBackPage()
        {
            try
            {
                // The page is popped only when the stack holds pages; otherwise the back button
                // does nothing.
                if (Navigation.NavigationStack.Any())
                {
                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }
    }
}
