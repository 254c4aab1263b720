/*
 * Shows the warnings for one district on a modal page. The constructor stores the district and
 * item position in static fields, takes the shared warnings list from APIConstants and sets a
 * title that depends on the language. Each time the page appears, OnAppearing shows the loading
 * overlay, reads the user login details from the local database and then calls
 * GetNotificationsbyId. That method filters the shared list to entries whose District equals the
 * stored location, binds them to the list view and hides the overlay.
 */
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotifyWarningsViewPage : ContentPage
    {
        public static int NotificationID;
        /// <summary>
        /// These fields are static, so each new page instance overwrites the values left by the
        /// previous one.
        /// </summary>
        public static int Position;
        public static string Location;
        List<UserLoginDetails> _Userlogindetails = new List<UserLoginDetails>();

        List<ObjDistrictWarnings> NotificationsDbList = new List<ObjDistrictWarnings>();
        List<ObjDistrictWarnings> NotificationsAllList = new List<ObjDistrictWarnings>();
        List<ObjDistrictWarnings> NotificationsfilteredList = new List<ObjDistrictWarnings>();
        List<ObjDistrictWarnings> Notifinotlocationist = new List<ObjDistrictWarnings>();
        public NotifyWarningsViewPage(int Id,string location)
        {
            InitializeComponent();
            Position = Id;
            Location = location;
            // The page keeps a reference to the shared list and fetches nothing itself, so it
            // shows whatever APIConstants holds when the page is built.
            NotificationsAllList = APIConstants.NotifyDetailswarningsList;
            // The District comparison is exact and case-sensitive, so a location differing only in
            // letter case counts as a different district.
            Notifinotlocationist = NotificationsAllList.Where(x => x.District != Location).ToList();
            imv_back.Clicked += (s, e) =>
            {
                OnBackButtonPressed();
            };
            // Only the exact value "English" selects the uppercased English title; any other
            // language value uses AppResources_te.
            if (APIConstants.CurrentSelectedLang == "English")
            {
                this.Title = AppResources.alertmsgdet;
                this.Title = this.Title.ToUpper();
            }
            else
            {
                this.Title = AppResources_te.notifydetails;
            }
        }

        /// <summary>
        /// Returning true stops the platform's default back handling, and the modal pop is started
        /// without being awaited.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopModalAsync();
            return true;
        }
  
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            ai_loader.IsRunning = true;
            ai_loader.IsVisible = true;
            ai_loader.IsEnabled = true;
            lbl_loatext.IsVisible = true;
            st_layer.IsVisible = true;
            cnt_actBackgnd.IsVisible = true;
            // Both calls are awaited in order, so the overlay stays up until the login details are
            // read and the list is bound.
            _Userlogindetails = await UserinfoDbServices.GetUserLogindetails();
            await GetNotificationsbyId();
        }
        public async System.Threading.Tasks.Task<bool> GetNotificationsbyId()
        {
            ai_loader.IsRunning = true;
            ai_loader.IsVisible = true;
            ai_loader.IsEnabled = true;
            lbl_loatext.IsVisible = true;
            cnt_actBackgnd.IsVisible = true;
            st_layer.IsVisible = true;
            bool ret = false;
            // The filter runs on every appearance, so a page coming back into view re-reads the
            // shared list.
            NotificationsfilteredList = NotificationsAllList.Where(x => x.District == Location).ToList();
            try
            {
                if (NotificationsfilteredList.Count > 0)
                {
                    this.lv_Notifiwarningslist.ItemsSource = NotificationsfilteredList;
                    // Each row is given 200 units plus 20 for spacing, so 3 warnings request a
                    // height of 3*200 + 3*20 = 660.
                    this.lv_Notifiwarningslist.HeightRequest = (NotificationsfilteredList.Count) * 200 + (NotificationsfilteredList.Count) * 20;
                    // Removing the handler before adding it keeps a single subscription when the
                    // page appears more than once.
                    lv_Notifiwarningslist.ItemSelected -= Lv_Notifiwarningslist_ItemSelected;
                    lv_Notifiwarningslist.ItemSelected += Lv_Notifiwarningslist_ItemSelected;
                    st_layer.IsVisible = false;
                    ai_loader.IsRunning = false;
                    ai_loader.IsVisible = false;
                    ai_loader.IsEnabled = false;
                    lbl_loatext.IsVisible = false;
                    cnt_actBackgnd.IsVisible = false;
                }
                // The overlay is hidden whether or not any warning matched, so a district with no
                // warnings leaves the list view without a new ItemsSource.
                ai_loader.IsRunning = false;
                ai_loader.IsVisible = false;
                ai_loader.IsEnabled = false;
                lbl_loatext.IsVisible = false;
                cnt_actBackgnd.IsVisible = false;
                st_layer.IsVisible = false;
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                ret = false;
                ai_loader.IsRunning = false;
                ai_loader.IsVisible = false;
                ai_loader.IsEnabled = false;
                lbl_loatext.IsVisible = false;
                cnt_actBackgnd.IsVisible = false;
                st_layer.IsVisible = false;
            }
            return ret;
        }
  
        private void Lv_Notifiwarningslist_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null raises ItemSelected again with a null item, which this
            // check ignores, so a tapped row keeps no highlight.
            if (e.SelectedItem != null)
            {
                try
                {
                    var listView = (ListView)sender;
                    listView.SelectedItem = null;
                }
                catch (Exception e2)
                {
                    e2.Message.ToString();
                }
              
            }
        }
    }
}
