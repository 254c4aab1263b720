/*
 * Fetches district nowcasts and warnings for the logged-in user, routes side-menu choices to
 * pages, and logs the user out. GetNotifications reads two stored refresh timestamps from the
 * local database and sends each to its own endpoint. It saves the first returned entry's timestamp
 * back to the same row, then shows a popup if either list has items. Its responses pass through
 * the shared NotificationsDetailsApi field and static APIConstants values. Menu handling
 * dispatches on the item type, and several targets first check connectivity. Logout deletes the
 * device token through the API, flags the local login row and swaps the root page to LoginView.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI.WebApiServices;
using PRIDALOR.Views.Authentication;
using PRIDALOR.Views.BaseView;
using PRIDALOR.Views.OnBoard;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views
{
    public partial class DashboardPage : BasePage, INotifyPropertyChanged
    {
        #region Get Notifications
        /// <summary>
        /// Always returns true, because any exception is written to the error log instead of being
        /// passed on. Nothing happens without internet or without at least one stored login row.
        /// </summary>
        public async Task<bool> GetNotifications()
        {
            try
            {
                if (Utils.CheckInternet())
                {
                    if (_Userlogindetails != null && _Userlogindetails.Any())
                    {
                        // The row read with 110 holds the timestamp sent to the nowcast endpoint,
                        // and the row read with 111 holds the one sent to the warnings endpoint.
                        var ObjLastRefresh = await LastRefreshDBServices.SelectWithApiID(110);
                        var ObjLastRefresh1 = await LastRefreshDBServices.SelectWithApiID(111);
                        // Only the nowcast row result is tested here, so a null or empty result
                        // skips both requests and the popup.
                        if (ObjLastRefresh != null && ObjLastRefresh.Any())
                        {
                            // Copies both stored timestamps into static fields, where other code
                            // can read them after this call.
                            APIConstants.RefreshDateTime = ObjLastRefresh[0].RefreshDateTime;
                            APIConstants.RefreshDateTime1 = ObjLastRefresh1[0].RefreshDateTime;
                            if (ObjLastRefresh[0].RefreshDateTime == "2015-01-01")
                            {
                                var URL = APIConstants.GetDistrictNowCast;
                                JObject Params = new JObject();
                                // The UserID key carries the login row's TypeOfRole value, not its
                                // UserId.
                                Params.Add("UserID", _Userlogindetails[0].TypeOfRole);
                                Params.Add("LanguageType", APIConstants.CurrentSelectedLang);
                                // The stored string is sent exactly as read from the database.
                                Params.Add("RefreshDateTime", ObjLastRefresh[0].RefreshDateTime);
                                // NotificationsDetailsApi is a shared field. The warnings call
                                // below overwrites it, so the nowcast response is kept first.
                                NotificationsDetailsApi = await UserinfoApiServices.GettingNotifications(Params, URL);
                                // A null response, null list or empty list leaves the stored
                                // timestamp unchanged, so the next call sends the same value
                                // again.
                                if (NotificationsDetailsApi != null && NotificationsDetailsApi.ObjDistrictwiseNowcastList != null && NotificationsDetailsApi.ObjDistrictwiseNowcastList.Any())
                                {
                                    // The update object reuses the stored row's ID and ApiName, so
                                    // the update targets that row. Only the timestamp changes, and
                                    // it is taken from the first nowcast entry, whatever order the
                                    // server returns.
                                    LastRefreshApi objlastrefreshapi = new LastRefreshApi();
                                    objlastrefreshapi.ID = ObjLastRefresh[0].ID;
                                    objlastrefreshapi.ApiName = ObjLastRefresh[0].ApiName;
                                    if (NotificationsDetailsApi.ObjDistrictwiseNowcastList.Any())
                                    {
                                        objlastrefreshapi.RefreshDateTime = NotificationsDetailsApi.ObjDistrictwiseNowcastList[0].RefreshDateTime;
                                        await LastRefreshDBServices.UpdateLastRefreshapi(objlastrefreshapi);
                                    }
                                }
                            }
                            else
                            {
                                var URL = APIConstants.GetDistrictNowCast;
                                JObject Params = new JObject();
                                Params.Add("UserID", _Userlogindetails[0].TypeOfRole);
                                Params.Add("LanguageType", APIConstants.CurrentSelectedLang);
                                Params.Add("RefreshDateTime", ObjLastRefresh[0].RefreshDateTime);
                                NotificationsDetailsApi = await UserinfoApiServices.GettingNotifications(Params, URL);
                                if (NotificationsDetailsApi != null && NotificationsDetailsApi.ObjDistrictwiseNowcastList != null && NotificationsDetailsApi.ObjDistrictwiseNowcastList.Any())
                                {
                                    LastRefreshApi objlastrefreshapi = new LastRefreshApi();
                                    objlastrefreshapi.ID = ObjLastRefresh[0].ID;
                                    objlastrefreshapi.ApiName = ObjLastRefresh[0].ApiName;
                                    if (NotificationsDetailsApi.ObjDistrictwiseNowcastList.Any())
                                    {
                                        objlastrefreshapi.RefreshDateTime = NotificationsDetailsApi.ObjDistrictwiseNowcastList[0].RefreshDateTime;
                                        await LastRefreshDBServices.UpdateLastRefreshapi(objlastrefreshapi);
                                    }
                                }
                            }

                            var NowcastDetailsApi = NotificationsDetailsApi;
                            if (ObjLastRefresh1[0].RefreshDateTime == "2015-01-01")
                            {

                                // Same steps as the nowcast request, but against the warnings
                                // endpoint and the second refresh row, with the new timestamp
                                // taken from the first warning entry.
                                var URL1 = APIConstants.GetDistrictWarnings;
                                JObject Params1 = new JObject();
                                Params1.Add("UserID", _Userlogindetails[0].TypeOfRole);
                                Params1.Add("LanguageType", APIConstants.CurrentSelectedLang);
                                Params1.Add("RefreshDateTime", ObjLastRefresh1[0].RefreshDateTime);
                                NotificationsDetailsApi = await UserinfoApiServices.GettingNotifications(Params1, URL1);
                                if (NotificationsDetailsApi != null && NotificationsDetailsApi.ObjDistrictWarningsList != null && NotificationsDetailsApi.ObjDistrictWarningsList.Any())
                                {
                                    LastRefreshApi objlastrefreshapi = new LastRefreshApi();
                                    objlastrefreshapi.ID = ObjLastRefresh1[0].ID;
                                    objlastrefreshapi.ApiName = ObjLastRefresh1[0].ApiName;
                                    if (NotificationsDetailsApi.ObjDistrictWarningsList.Any())
                                    {
                                        // Saving this value means the next GetNotifications call
                                        // sends it as the warnings RefreshDateTime.
                                        objlastrefreshapi.RefreshDateTime = NotificationsDetailsApi.ObjDistrictWarningsList[0].RefreshDateTime;
                                        await LastRefreshDBServices.UpdateLastRefreshapi(objlastrefreshapi);
                                    }
                                }
                            }
                            else
                            {
                                var URL1 = APIConstants.GetDistrictWarnings;
                                JObject Params1 = new JObject();
                                Params1.Add("UserID", _Userlogindetails[0].TypeOfRole);
                                Params1.Add("LanguageType", APIConstants.CurrentSelectedLang);
                                Params1.Add("RefreshDateTime", ObjLastRefresh1[0].RefreshDateTime);
                                NotificationsDetailsApi = await UserinfoApiServices.GettingNotifications(Params1, URL1);
                                if (NotificationsDetailsApi != null && NotificationsDetailsApi.ObjDistrictWarningsList != null && NotificationsDetailsApi.ObjDistrictWarningsList.Any())
                                {
                                    LastRefreshApi objlastrefreshapi = new LastRefreshApi();
                                    objlastrefreshapi.ID = ObjLastRefresh1[0].ID;
                                    objlastrefreshapi.ApiName = ObjLastRefresh1[0].ApiName;
                                    if (NotificationsDetailsApi.ObjDistrictWarningsList.Any())
                                    {
                                        objlastrefreshapi.RefreshDateTime = NotificationsDetailsApi.ObjDistrictWarningsList[0].RefreshDateTime;
                                        await LastRefreshDBServices.UpdateLastRefreshapi(objlastrefreshapi);
                                    }
                                }
                            }

                            // The nowcasts are read from the nowcast response, the warnings from the
                            // last one. A null list throws, and the exception is logged by the catch,
                            // so the popup is skipped.
                            if (NowcastDetailsApi.ObjDistrictwiseNowcastList.Any() || NotificationsDetailsApi.ObjDistrictWarningsList.Any())
                            {
                                // A new popup is pushed modally without animation every time
                                // either list has at least one item.
                                await Navigation.PushModalAsync(new NotificationsPopup(), false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Deserializes the JSON payload into a NotificationMessage and shows its title and message
        /// with Open and cancel buttons. Choosing Open opens the notifications list in nowcast
        /// mode. Being async void, it cannot be awaited by its caller.
        /// </summary>
        public async void ShowNotificationOniOS(string serializedData)
        {
            var notificationMessage = JsonConvert.DeserializeObject<NotificationMessage>(serializedData);
            if (await DisplayAlert(notificationMessage.Title, notificationMessage.Message, AppResources.OpenLbl, AppResources.cancel))
            {
                GotoNotificationsList(true);
            }
        }
        #region Menu Navigations
        void ShowMenu()
        {
            // Opens the side menu only when the app's root page is a MasterPage; with any other
            // root page, the call has no effect.
            var mainPage = Application.Current.MainPage as MasterPage;
            if (mainPage != null)
            {
                mainPage.IsPresented = true;
            }
        }

        public void HandleMenuSelection(MasterPageMenuItem menuItem)
        {
            // NowCast and Notifications both lead to the same notifications list and differ only
            // in the flag passed. Item types without a case here do nothing.
            switch (menuItem.PageType)
            {
                case ItemType.Favourites:
                    GotoFavouriteList();
                    break;
                case ItemType.Disclaimer:
                    GotoDisclaimPage();
                    break;
                case ItemType.NowCast:
                    GotoNotificationsList(true);
                    break;
                case ItemType.Notifications:
                    GotoNotificationsList(false);
                    break;
                case ItemType.LanguageSelection:
                    GotoLanguageSelectionView();
                    break;
                case ItemType.About:
                    GotoAboutPage();
                    break;
                case ItemType.AllCrops:
                    GotoCategorypage();
                    break;
                case ItemType.Logout:
                    OnLogoutClicked();
                    break;
            }
        }

        public void HandleProfileScreenSelected()
        {
            GotoProfileView();
        }

        async void GotoProfileView()
        {
            await Navigation.PushAsync(new ProfileView(), false);
        }

        public async void GotoCategorypage()
        {
            // Without internet, an alert is shown and no page is pushed; the same pattern appears
            // in the favourites and notifications handlers.
            if (Utils.CheckInternet())
            {
                await Navigation.PushAsync(new CropCategoryPage(), true);
            }
            else
            {
                await DisplayAlert(
                            "",
                            AppResources.plsconnecttoInternet,
                            AppResources.Okay);
            }
        }

        public async void GotoAdvisorypage()
        {
            // Replaces the shared static advisory list with a new empty one before the page is
            // pushed.
            APIConstants.CropAdvisoryDetailsALLList = new List<ObjCropAdvisoryDetail>();
            await Navigation.PushAsync(new AdvisoryListPage(), true);
        }

        public async void GotoFavouriteList()
        {
            if (Utils.CheckInternet())
            {
                // Resets the shared favourites list to empty, but only on the online path;
                // offline, the old list is left as it was.
                APIConstants.CropAdvisoryFavouriteList = new List<ObjCropAdvisoryFavList>();
                await Navigation.PushAsync(new FavouriteAdvisoryListView(), false);
            }
            else
            {
                await DisplayAlert(
                            "",
                            AppResources.plsconnecttoInternet,
                            AppResources.Okay);
            }
        }

        public async void GotoNotificationsList(bool isNowCast)
        {
            if (Utils.CheckInternet())
            {
                var mainPage = Application.Current.MainPage as MasterPage;
                if (mainPage != null)
                {
                    // When the notifications page is already on top of the master's detail
                    // navigation, it is reloaded through its static instance instead of pushing a
                    // second copy. In that case the isNowCast argument is not used.
                    var navigationPage = mainPage.Detail as NavigationPage;
                    if (navigationPage != null && navigationPage.CurrentPage is NotificationsView)
                    {
                        NotificationsView.notificationInstance.LoadData(true);
                    }
                    else
                    {
                        await Navigation.PushAsync(new NotificationsView(isNowCast), false);
                    }
                }
                else
                {
                    // When the root is not a MasterPage, there is no current page to compare
                    // against, so a new notifications page is always pushed.
                    await Navigation.PushAsync(new NotificationsView(isNowCast), false);
                }
            }
            else
            {
                await DisplayAlert(
                            "",
                            AppResources.plsconnecttoInternet,
                            AppResources.Okay);
            }
        }

        async void GotoLanguageSelectionView()
        {
            await Navigation.PushAsync(new LanguageSelectionView(true), false);
        }

        async void GotoAboutPage()
        {
            await Navigation.PushAsync(new AboutUsView(), false);
        }

        async void GotoDisclaimPage()
        {
            await Navigation.PushAsync(new DisclaimerPage(), false);
        }
        #endregion
        public async void OnLogoutClicked()
        {
            // Logout needs a connection because UpdateUserLoginDetails deletes the device token
            // through the web API; offline, only an alert is shown.
            if (Utils.CheckInternet())
            {
                if (await DisplayAlert(
                        "",
                        AppResources.areusuretologour,
                        AppResources.Okay,
                        AppResources.cancel))
                {
                    // UpdateUserLoginDetails is async void and is not awaited, so this handler
                    // returns before the logout steps finish.
                    UpdateUserLoginDetails();
                }
            }
            else
            {
                await DisplayAlert(
                            "",
                            AppResources.plsconnecttoInternet,
                            AppResources.Okay);
            }

        }

        public async void UpdateUserLoginDetails()
        {
            // The steps run in order: delete the token remotely, flag the local login row, record
            // the info-screen marker, replace the root page, then show the toast. If any step
            // throws, the remaining steps are skipped and the error is only logged, so the user
            // stays on the dashboard.
            try
            {
                NotificationModel notificationModel = new NotificationModel();

                var deviceToken = UserinfoDbServices.GetFCMToken();

                notificationModel.Token = deviceToken;
                // UserProfileId is set only when TypeOfRole parses as an integer; otherwise it
                // keeps its default value. Indexing the first login row throws if the list is
                // empty, and that exception lands in the catch.
                if (int.TryParse(_Userlogindetails[0].TypeOfRole, out int id))
                    notificationModel.UserProfileId = id;

                await NotificationServices.DeleteMobileTokenAPI(notificationModel);

                // The user ID is bound to the placeholder as a query parameter, and every matching
                // row gets IsLogout set to '1'.
                await APIConstants._gbconnection.ExecuteAsync("Update UserLoginDetails set IsLogout = '1' where userid = ?", _Userlogindetails[0].UserId);

                UserinfoDbServices.InseartInfoScreen("GetOnBoard");
                // Assigning a new MainPage replaces the whole current root, including the master
                // page and its navigation stack.
                Application.Current.MainPage = new LoginView();
                // The toast service is resolved through DependencyService at the moment of logout.
                DependencyService.Get<Services.DataBase.DBInterfaces.IAndroidToast>().ShowToast(AppResources.logoutsucc);
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }
    }
}
