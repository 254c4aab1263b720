/*
 * Shows the nowcast notifications for one district on a modal page. The constructor stores the
 * start index and district in static fields, takes the shared notification list from APIConstants
 * and sets a title based on the selected language. When the page appears it shows a loading
 * overlay, reads the user login details from the local database, and then fills the labels from
 * every notification whose State_District equals Location. The next and previous handlers change
 * Position and the arrow visibility before refreshing. The back button and the back tap both close
 * the modal page.
 */
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services;
using PRIDALOR.Services.DataBase;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using Plugin.Geolocator;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotificationViewPage : ContentPage
	{
        /// <summary>
        /// Filled in OnAppearing from UserinfoDbServices, before the labels are populated.
        /// </summary>
        List<UserLoginDetails> _Userlogindetails = new List<UserLoginDetails>();

        List<ObjDistrictwiseNowcast> NotificationsDbList = new List<ObjDistrictwiseNowcast>();

        List<ObjDistrictwiseNowcast> NotificationsAllList = new List<ObjDistrictwiseNowcast>();

        List<ObjDistrictwiseNowcast> NotificationsfilteredList = new List<ObjDistrictwiseNowcast>();

        List<ObjDistrictwiseNowcast> Notifinotlocationist = new List<ObjDistrictwiseNowcast>();

        /// <summary>
        /// These are static, so every instance of this page shares them, and creating a new page
        /// overwrites the values of any earlier one.
        /// </summary>
        public static int NotificationID;

        public static int Position;

        public static string Location;

        public NotificationViewPage(int Id,string location)
        {
            InitializeComponent();
            Position = Id;
            Location = location;
            // This holds the same list instance that APIConstants holds, not a copy, so later
            // changes to APIConstants.NotificationDetailsALLList appear here.
            NotificationsAllList = APIConstants.NotificationDetailsALLList;
            Notifinotlocationist = NotificationsAllList.Where(x => x.State_District != Location).ToList();



            imv_back.Clicked += (s, e) =>
            {
                OnBackButtonPressed();
            };

            // The comparison is an exact string match, so any value other than "English",
            // including null, uses AppResources_te.
            if (APIConstants.CurrentSelectedLang == "English")
            {
                Title = AppResources.alertmsgdet;
                Title.ToUpper();
            }
            else
            {
                Title = AppResources_te.notifydetails;
            }
        }

        private async void OnNextClick()
        {
            try
          {

            // Example: with five notifications and Position 3, Position becomes 4. The right-arrow
            // check below then hides that arrow, because 4 equals 5 - 1.
            if (Position == NotificationsAllList.Count()-1)
            {
                Position = NotificationsAllList.Count();
            }
            else
            {
                Position = Position + 1;
            }

                // The arrows depend only on the new Position: the left arrow is hidden at index 0,
                // and the right arrow is hidden at the last index.
                if (Position == 0)
                {
                    lb_Leftarrow.IsVisible = false;
                }
                else
                {
                    lb_Leftarrow.IsVisible = true;
                }

                if (Position == NotificationsAllList.Count() - 1)
                {
                    lb_Rightarrow.IsVisible = false;
                }
                else
                {
                    lb_Rightarrow.IsVisible = true;
                }
                await GetNotificationsbyId();
            }
          catch (Exception ex)
            {
                ex.Message.ToString();
            }

        }

        private async void OnPrevClick()
        {
            try
            {
            // At index 0 Position stays at 0, so it never goes negative.
            if (Position == 0)
            {
                Position = 0;
            }
            else
            {
                Position -= 1;
            }
                if (Position == 0)
                {
                    lb_Leftarrow.IsVisible = false;
                }
                else
                {
                    lb_Leftarrow.IsVisible = true;
                }

                if (Position == NotificationsAllList.Count() - 1)
                {
                    lb_Rightarrow.IsVisible = false;
                }
                else
                {
                    lb_Rightarrow.IsVisible = true;
                }
                await GetNotificationsbyId();
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // PopModalAsync is not awaited, so this method returns before the close animation
            // ends.
            Navigation.PopModalAsync();
            // Returning true tells Xamarin.Forms that the back press is handled, so the default
            // back navigation does not also run.
            return true;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // The overlay is turned on before the database read, so it stays visible during both
            // awaits that follow.
            ai_loader.IsRunning = true;
            ai_loader.IsVisible = true;
            ai_loader.IsEnabled = true;
            lbl_loatext.IsVisible = true;
            st_layer.IsVisible = true;
            cnt_actBackgnd.IsVisible = true;
            _Userlogindetails = await UserinfoDbServices.GetUserLogindetails();
            await GetNotificationsbyId();
        }

        public async Task<bool> GetNotificationsbyId()
        {
            ai_loader.IsRunning = true;
            ai_loader.IsVisible = true;
            ai_loader.IsEnabled = true;
            lbl_loatext.IsVisible = true;
            cnt_actBackgnd.IsVisible = true;
            st_layer.IsVisible = true;
            var result = false;

            // The filter runs again on every refresh and matches State_District exactly, so what
            // is shown depends on Location and not on Position.
            NotificationsfilteredList = NotificationsAllList.Where(x => x.State_District== Location).ToList();

            try
            {

                // When nothing matches, the labels keep their previous text and only the overlay
                // is hidden.
                if (NotificationsfilteredList.Count > 0)
                {

                // The title, location, date, TOI and VUpTo labels come from the last match, while
                // the message body begins with the first match.
                int count = NotificationsfilteredList.Count - 1;
                    lbl_texttitle.Text = NotificationsfilteredList[count].NotifyType;
                    lbl_location.Text = NotificationsfilteredList[count].State_District;
                    lbl_date.Text = NotificationsfilteredList[count].Date;
                    lbl_cmpltmsge.Text = NotificationsfilteredList[0].WarningsDetails;
                    lbl_TOI.Text = NotificationsfilteredList[count].TOI;
                    lbl_VUpto.Text = NotificationsfilteredList[count].VUpTo;

                // The loop starts at index 1, so with three matches the text reads index 0, then
                // index 1, then index 2, separated by blank lines. With one match, the loop adds
                // nothing.
                for (int i = 1; i < NotificationsfilteredList.Count; i++)
                {
                        lbl_cmpltmsge.Text = lbl_cmpltmsge.Text  + "\n\n"+ NotificationsfilteredList[i].WarningsDetails;
                }
                 // Each exit path turns off the same six overlay properties that were turned on at
                 // the start of this method.
                 st_layer.IsVisible = false;
                    ai_loader.IsRunning = false;
                    ai_loader.IsVisible = false;
                    ai_loader.IsEnabled = false;
                    lbl_loatext.IsVisible = false;
                    cnt_actBackgnd.IsVisible = false;
                }

                else
                {
                    ai_loader.IsRunning = false;
                    ai_loader.IsVisible = false;
                    ai_loader.IsEnabled = false;
                    lbl_loatext.IsVisible = false;
                    cnt_actBackgnd.IsVisible = false;
                    st_layer.IsVisible = false;
                }

             }
            catch (Exception ex)
            {
                ex.Message.ToString();
                result = false;
                ai_loader.IsRunning = false;
                ai_loader.IsVisible = false;
                ai_loader.IsEnabled = false;
                lbl_loatext.IsVisible = false;
                cnt_actBackgnd.IsVisible = false;
                st_layer.IsVisible = false;
            }
            return result;
        }

        /// <summary>
        /// This is the XAML tap handler, and it closes the page the same way imv_back does.
        /// </summary>
        private void OnBackTapped(System.Object s, System.EventArgs e)
        {
            OnBackButtonPressed();
        }

    }
}
