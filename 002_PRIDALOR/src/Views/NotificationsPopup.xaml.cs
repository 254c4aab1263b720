/*
 * Shows a modal list of district notifications that merges nowcasts and warnings from two web API
 * calls into one list of ObjDistrictwiseNowcast rows. Each time the page appears it loads the
 * stored user login, fetches nowcasts and then warnings, and each fetch keeps only the first item
 * per district. The full responses are kept in APIConstants, and the shared
 * ObjDistrictwiseNowcastList is bound to the list view once the warnings are appended. Tapping a
 * row opens a warnings or nowcast detail page, chosen by its NotifyType. Closing deletes the
 * NotificationsDetails table and pops the modal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Services;
using PRIDALOR.Services.DataBase;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI;
using PRIDALOR.Services.WebAPI.WebApiServices;
using Newtonsoft.Json.Linq;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPopup : ContentPage
    {
        /// <summary>
        /// Loaded in OnAppearing; both fetches need at least one row and send the first row's
        /// TypeOfRole as UserID.
        /// </summary>
        List<UserLoginDetails> _Userlogindetails = new List<UserLoginDetails>();
        List<NotificationsDetails> NotificationsDbList = new List<NotificationsDetails>();
        NotificationsDetailsModel NotificationsDetailsApi = new NotificationsDetailsModel();
        /// <summary>
        /// The connection is resolved through DependencyService when the page is constructed and is
        /// copied into APIConstants._gbconnection on appearing and on close.
        /// </summary>
        SQLiteAsyncConnection _sqLiteConnection = DependencyService.Get<PRIDALOR.SQLite.ISQLite>().GetConnection();
        /// <summary>
        /// The list that is bound to lv_NotifiList: deduplicated nowcast rows first, followed by
        /// warning rows converted to the same type.
        /// </summary>
        List<ObjDistrictwiseNowcast> ObjDistrictwiseNowcastList = new List<ObjDistrictwiseNowcast>();

        /// <summary>
        /// Warnings deduplicated by District; they are copied into ObjDistrictwiseNowcastList
        /// rather than being bound directly.
        /// </summary>
        List<ObjDistrictWarnings> ObjDistrictwiseWarningList = new List<ObjDistrictWarnings>();
        public NotificationsPopup()
        {
            InitializeComponent();
            if (APIConstants.CurrentSelectedLang == "English")
            {
                lbl_Notifications.Text = lbl_Notifications.Text?.ToUpper();
            }
            // Cleared on every construction, so a nowcast response that is empty, failed or
            // skipped leaves it empty instead of holding an earlier page's data.
            APIConstants.NotificationDetailsALLList = new List<ObjDistrictwiseNowcast>();
        }
        /// <summary>
        /// async void: exceptions escaping here cannot be awaited by the caller. The nowcast fetch
        /// must finish first, because the warnings fetch appends to ObjDistrictwiseNowcastList and
        /// then binds the list to the view.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Publishes this page's connection globally before the database reads that follow.
            APIConstants._gbconnection = _sqLiteConnection;
            _Userlogindetails = new List<UserLoginDetails>();
            // Must complete before the fetches, whose guards check _Userlogindetails.Count > 0.
            _Userlogindetails = await UserinfoDbServices.GetUserLogindetails();

            await GetNotificationsListNowcast();

            await GetNotifsListDistrictWarnings();
        }
        private void lv_NotifiList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            // Clearing SelectedItem further down raises this event again with a null item, and the
            // null check stops that second call from navigating.
            var selectednotificationitem = e.SelectedItem as ObjDistrictwiseNowcast;
            if (e.SelectedItem != null)
            {
                if (selectednotificationitem.NotifyType == "Warnings")
                {
                    string state_district_name = selectednotificationitem.State_District;
                    
                    // The index is the row's position in the combined list. For example, with 3
                    // nowcast districts followed by 2 warning districts, tapping the first warning
                    // gives 3.
                    int totalindex = (lv_NotifiList.ItemsSource as List<ObjDistrictwiseNowcast>).IndexOf(selectednotificationitem);
                    // PushModalAsync is not awaited, so the selection is cleared while the detail
                    // page is still opening.
                    Navigation.PushModalAsync(new NavigationPage(new NotifyWarningsViewPage(totalindex, state_district_name)), false);
                    try
                    {
                        (sender as ListView).SelectedItem = null;
                    }
                    catch (System.Exception ex)
                    {
                        // Any failure while clearing the selection is swallowed and its message
                        // discarded.
                        ex.Message.ToString();
                    }
                }
                else
                {
                    string state_district_name = selectednotificationitem.State_District;

                    // Nowcast rows always come before warning rows, so a nowcast's index falls
                    // within the deduplicated nowcast entries at the start of the list.
                    int totalindex = (lv_NotifiList.ItemsSource as List<ObjDistrictwiseNowcast>).IndexOf(selectednotificationitem);
                    Navigation.PushModalAsync(new NavigationPage(new NotificationViewPage(totalindex, state_district_name)), false);
                    try
                    {
                        (sender as ListView).SelectedItem = null;
                    }
                    catch (System.Exception ex)
                    {
                        ex.Message.ToString();
                    }
                }                
            }
        }
        /// <summary>
        /// Only fills ObjDistrictwiseNowcastList, anew on each call, so the warning rows are not
        /// appended twice when the page appears again; it does not bind the list view. Every path
        /// hides the loader, and the result is always false, so callers cannot use it as a success
        /// flag.
        /// </summary>
        public async Task<bool> GetNotificationsListNowcast()
        {
            // This reset is the only place the combined list is cleared; the warnings fetch
            // appends to it without resetting.
            ObjDistrictwiseNowcastList = new List<ObjDistrictwiseNowcast>();
            ai_loader.IsRunning = true;
            ai_loader.IsVisible = true;
            ai_loader.IsEnabled = true;
            lbl_loatext.IsVisible = true;
            cnt_actBackgndful.IsVisible = true;
            st_Layer.IsVisible = true;
            // Never set to true on any path, so the returned value is always false.
            var InsertStatus = false;
            try
            {
                // Without internet or a stored user, the loader is hidden and nothing is fetched
                // or shown.
                if (Utils.CheckInternet() && _Userlogindetails.Count > 0)
                {
                    // Refresh state for API id 110. Its first row is read only when
                    // APIConstants.RefreshDateTime is null or empty; if no row exists, the
                    // indexing throws and the catch below hides the loader.
                    List<LastRefreshApi> Lastrefreshdetails = await LastRefreshDBServices.SelectWithApiID(110);
                    var request = APIConstants.GetDistrictNowCast;
                    JObject obj = new JObject();
                    obj.Add("UserID", _Userlogindetails[0].TypeOfRole);
                    obj.Add("LanguageType", APIConstants.CurrentSelectedLang);
                    if (APIConstants.RefreshDateTime != null && APIConstants.RefreshDateTime != "")
                    {
                        obj.Add("RefreshDateTime", APIConstants.RefreshDateTime);
                    }
                    else
                    {
                        obj.Add("RefreshDateTime", Lastrefreshdetails[0].RefreshDateTime);
                    }
                    NotificationsDetailsApi = await UserinfoApiServices.GettingNotifications(obj, request);
                    if (NotificationsDetailsApi != null)
                    {
                        if (NotificationsDetailsApi.ObjDistrictwiseNowcastList != null && NotificationsDetailsApi.ObjDistrictwiseNowcastList.Count > 0)
                        {
                            // The full nowcast list is kept for NotificationViewPage, which shows
                            // every nowcast of the tapped district.
                            APIConstants.NotificationDetailsALLList = NotificationsDetailsApi.ObjDistrictwiseNowcastList;
                            // GroupBy keeps groups in order of first appearance, so nowcasts for
                            // districts A, A, B become two rows: the first A, then B.
                            ObjDistrictwiseNowcastList = NotificationsDetailsApi.ObjDistrictwiseNowcastList.GroupBy(o =>
                            o.State_District).Select(g => g.First()).ToList();
                            ai_loader.IsRunning = false;
                            ai_loader.IsVisible = false;
                            ai_loader.IsEnabled = false;
                            lbl_loatext.IsVisible = false;
                            cnt_actBackgndful.IsVisible = false;
                            st_Layer.IsVisible = false;
                        }
                        else
                        {
                            // lbl_nodata is set visible here, and later steps on this page do not
                            // hide it again.
                            lbl_nodata.IsVisible = true;
                            ai_loader.IsRunning = false;
                            ai_loader.IsVisible = false;
                            ai_loader.IsEnabled = false;
                            lbl_loatext.IsVisible = false;
                            cnt_actBackgndful.IsVisible = false;
                            st_Layer.IsVisible = false;
                        }
                    }
                    else
                    {
                        lbl_nodata.IsVisible = true;
                        ai_loader.IsRunning = false;
                        ai_loader.IsVisible = false;
                        ai_loader.IsEnabled = false;
                        lbl_loatext.IsVisible = false;
                        cnt_actBackgndful.IsVisible = false;
                        st_Layer.IsVisible = false;
                    }
                }
                else
                {
                    ai_loader.IsRunning = false;
                    ai_loader.IsVisible = false;
                    ai_loader.IsEnabled = false;
                    lbl_loatext.IsVisible = false;
                    cnt_actBackgndful.IsVisible = false;
                    st_Layer.IsVisible = false;
                    
                }
            }
            catch (System.Exception ex)
            {
                
                // The exception is swallowed: its message is read and discarded, and the only
                // visible effect is that the loader disappears.
                var InsertedMsg = ex.Message.ToString();
                InsertStatus = false;
                ai_loader.IsRunning = false;
                ai_loader.IsVisible = false;
                ai_loader.IsEnabled = false;
                lbl_loatext.IsVisible = false;
                cnt_actBackgndful.IsVisible = false;
                st_Layer.IsVisible = false;
            }
            return InsertStatus;
        }
        private void OnCloseClick(object sender, EventArgs e)
        {
            // Reassigned because the global may have been changed elsewhere since OnAppearing.
            APIConstants._gbconnection = _sqLiteConnection;
            // ExecuteAsync is not awaited, so the delete of every NotificationsDetails row may
            // still be running when the modal closes.
            APIConstants._gbconnection.ExecuteAsync("delete from NotificationsDetails");
            Navigation.PopModalAsync();
            // Set after the pop is requested, for code outside this page that reads
            // APIConstants.Navigate.
            APIConstants.Navigate = true;
        }

        /// <summary>
        /// Appends deduplicated warnings to the nowcast rows and binds the combined list. It relies
        /// on GetNotificationsListNowcast having reset the list first, and it always returns false.
        /// </summary>
        public async Task<bool> GetNotifsListDistrictWarnings()
        {
            ai_loader.IsRunning = true;
            ai_loader.IsVisible = true;
            ai_loader.IsEnabled = true;
            lbl_loatext.IsVisible = true;
            cnt_actBackgndful.IsVisible = true;
            st_Layer.IsVisible = true;
            var InsertStatus = false;
            try
            {
                if (Utils.CheckInternet() && _Userlogindetails.Count > 0)
                {
                    // Refresh state for API id 111, paired with APIConstants.RefreshDateTime1 in
                    // the same way that id 110 is paired with RefreshDateTime for nowcasts.
                    List<LastRefreshApi> Lastrefreshdetails = await LastRefreshDBServices.SelectWithApiID(111);
                    var request = APIConstants.GetDistrictWarnings;
                    JObject obj = new JObject();
                    obj.Add("UserID", _Userlogindetails[0].TypeOfRole);
                    obj.Add("LanguageType", APIConstants.CurrentSelectedLang);
                    if (APIConstants.RefreshDateTime1 != null && APIConstants.RefreshDateTime1 != "")
                    {
                        obj.Add("RefreshDateTime", APIConstants.RefreshDateTime1);
                    }
                    else
                    {
                        obj.Add("RefreshDateTime", Lastrefreshdetails[0].RefreshDateTime);
                    }
                    NotificationsDetailsApi = await UserinfoApiServices.GettingNotifications(obj, request);
                    if (NotificationsDetailsApi != null)
                    {
                        if (NotificationsDetailsApi.ObjDistrictWarningsList != null && NotificationsDetailsApi.ObjDistrictWarningsList.Count > 0)
                        {
                            // The undeduplicated warnings list is stored globally, next to the
                            // one-row-per-district list built below.
                            APIConstants.NotifyDetailswarningsList = NotificationsDetailsApi.ObjDistrictWarningsList;
                            // One warning per District, keeping the first. For example, warnings
                            // for X, Y, X give two rows: X, then Y.
                            ObjDistrictwiseWarningList = NotificationsDetailsApi.ObjDistrictWarningsList.GroupBy(o =>
                            o.District).Select(g => g.First()).ToList();
                            if (ObjDistrictwiseWarningList.Count > 0)
                            {
                                foreach (var val in ObjDistrictwiseWarningList)
                                {
                                    // Only Date, NotifyType and State_District are copied.
                                    // NotifyType is what routes a tap on this row to
                                    // NotifyWarningsViewPage.
                                    ObjDistrictwiseNowcast _obj = new ObjDistrictwiseNowcast();
                                    _obj.Date = val.Date;
                                    _obj.NotifyType = val.NotifyType;
                                    _obj.State_District = val.District;
                                    ObjDistrictwiseNowcastList.Add(_obj);
                                }
                            }
                        // The list view is bound only here and in the no-warnings branch, so the
                        // null-response, offline and exception paths leave its ItemsSource
                        // unchanged.
                        lv_NotifiList.ItemsSource = ObjDistrictwiseNowcastList;
                        // Unsubscribing before subscribing keeps a single handler attached when
                        // the page reappears; otherwise each tap would open one page per
                        // appearance.
                        lv_NotifiList.ItemSelected -= lv_NotifiList_ItemSelected;
                        lv_NotifiList.ItemSelected += lv_NotifiList_ItemSelected;

                            ai_loader.IsRunning = false;
                            ai_loader.IsVisible = false;
                            ai_loader.IsEnabled = false;
                            lbl_loatext.IsVisible = false;
                            cnt_actBackgndful.IsVisible = false;
                            st_Layer.IsVisible = false;
                        }
                        else
                        {
                            // With no warnings the nowcasts alone are listed.
                            lv_NotifiList.ItemsSource = ObjDistrictwiseNowcastList;
                            lv_NotifiList.ItemSelected -= lv_NotifiList_ItemSelected;
                            lv_NotifiList.ItemSelected += lv_NotifiList_ItemSelected;
                            // lbl_nodata is shown only when there are no nowcasts either, for
                            // example with 0 nowcasts and 0 warnings.
                            lbl_nodata.IsVisible = !ObjDistrictwiseNowcastList.Any();
                            ai_loader.IsRunning = false;
                            ai_loader.IsVisible = false;
                            ai_loader.IsEnabled = false;
                            lbl_loatext.IsVisible = false;
                            cnt_actBackgndful.IsVisible = false;
                            st_Layer.IsVisible = false;
                        }
                    }
                    else
                    {
                        // A null response shows the no-data label even if nowcast rows were loaded
                        // earlier, because the list is not bound on this path.
                        lbl_nodata.IsVisible = true;
                        ai_loader.IsRunning = false;
                        ai_loader.IsVisible = false;
                        ai_loader.IsEnabled = false;
                        lbl_loatext.IsVisible = false;
                        cnt_actBackgndful.IsVisible = false;
                        st_Layer.IsVisible = false;
                    }                
            }
            else
            {
                // Offline or no stored user: the loader is hidden and the list is neither bound
                // nor cleared.
                ai_loader.IsRunning = false;
                ai_loader.IsVisible = false;
                ai_loader.IsEnabled = false;
                lbl_loatext.IsVisible = false;
                cnt_actBackgndful.IsVisible = false;
                st_Layer.IsVisible = false;
            }
        }
            catch (System.Exception ex)
            {

                // The exception is swallowed in the same way as in the nowcast fetch, so
                // OnAppearing always continues normally.
                var InsertedMsg = ex.Message.ToString();
                InsertStatus = false;
                ai_loader.IsRunning = false;
                ai_loader.IsVisible = false;
                ai_loader.IsEnabled = false;
                lbl_loatext.IsVisible = false;
                cnt_actBackgndful.IsVisible = false;
                st_Layer.IsVisible = false;
            }
            return InsertStatus;
        }
    }
}
