/*
 * Acts as a dashboard page: the constructor loads the stored login record and, with internet,
 * fetches a weather forecast for the user's state, district and block, then shows one entry and
 * turns a wind arrow to match. Each time the page appears, unless APIConstants.Navigate is set, it
 * fetches notifications using a stored last-refresh date, writes back the newer date and may open
 * a popup. _Userlogindetails is shared state: Getweatherdetails fills it, and GetNotifications and
 * UpdateUserLoginDetails read its first row. Because the weather load is not awaited, the first
 * appearance can run while that list is still empty, and the notification fetch is then skipped.
 * The back button asks before closing the app, and logout marks the user row logged out in SQLite
 * before popping the modal page.
 */
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase.DBInterfaces;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI.WebApiServices;
using PRIDALOR.Views;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLite;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPageDetail : ContentPage
    {
        /// <summary>
        /// Set by every constructor call, so it refers to the most recently built page.
        /// </summary>
        public static MasterPageDetail Instance;
        /// <summary>
        /// Starts empty rather than null, so the Any() checks fail until the database load
        /// finishes.
        /// </summary>
        private List<UserLoginDetails> _Userlogindetails = new List<UserLoginDetails>();
        WeatherForcastModel weatherforcasedetails = new WeatherForcastModel();
        /// <summary>
        /// Previous-day entries followed by next-day entries; reassigned only when the API returns
        /// at least one next-day entry.
        /// </summary>
        public List<ObjWeatherForecastList> ObjWeatherForecastFinalList = new List<ObjWeatherForecastList>();
        NotificationsDetailsModel NotificationsDetailsApi = new NotificationsDetailsModel();
        public MasterPageDetail()
        {
            InitializeComponent();
            BindingContext = this;
            Instance = this;
            // Tapping imv_demo_2 hands off to the platform service to start the category activity.
            TapGestureRecognizer imgcategories = new TapGestureRecognizer();
            imgcategories.Tapped += delegate
            {
                GotoCategorypage();
            };
            imv_demo_2.GestureRecognizers.Add(imgcategories);
            // This is async void and is not awaited, so the constructor returns before the login
            // row and the forecast are loaded.
            Getweatherdetails();
        }
        /// <summary>
        /// APIConstants.Navigate works as a one-shot skip: when true, it is cleared and this
        /// appearance fetches no notifications.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (APIConstants.Navigate == true)
            {
                APIConstants.Navigate = false;

            }
            else
            {
                await GetNotifications();
            }
        }

        private void ShowAlert()
        {
            // Any language other than "English" uses the AppResources_te strings; every dialog on
            // this page follows the same rule.
            if (APIConstants.CurrentSelectedLang == "English")
                DependencyService.Get<IAndroidToast>().ShowToast(AppResources.workprog);
            else
                DependencyService.Get<IAndroidToast>().ShowToast(AppResources_te.workprog);
        }
        public void GotoAdvisorypage()
        {
            Navigation.PushModalAsync(new AdvisoryListPage(), false);
        }
        public void GotoDashboardpage()
        {
            // Calls the appearance logic directly, so it consumes the Navigate flag or fetches
            // notifications just as a real appearance would.
            OnAppearing();
        }
        public void GotoCategorypage()
        {
            DependencyService.Get<IAndroidToast>().StartCategoryActivity();
        }

        private async void Getweatherdetails()
        {
            // Nothing is fetched or shown without internet or a stored login row, and every
            // exception is caught and dropped, so failures leave the labels unchanged.
            try
            {
                _Userlogindetails = new List<UserLoginDetails>();
                _Userlogindetails = await UserinfoDbServices.GetUserLogindetails();
                if (Utils.CheckInternet() == true && _Userlogindetails != null && _Userlogindetails.Any())
                {
                    weatherforcasedetails = new WeatherForcastModel();
                    
                    var geturl = APIConstants.GetWeatherForecastDetails;
                    // The IDs come from the first login row only, and the date is today formatted
                    // as yyyy-MM-dd.
                    var VM_Data = new JObject
                    {
                        { "StateID",  (Int64)_Userlogindetails[0].StateID },
                        { "DistrictID", (Int64)_Userlogindetails[0].DistrictID },
                        { "BlockID",  (Int64)_Userlogindetails[0].BlockID },
                        { "LanguageType",  APIConstants.CurrentSelectedLang},
                        { "RefreshDateTime",  DateTime.Today.ToString("yyyy-MM-dd")}
                    };
                    var ApiResult = await WeatherApiServices.GetWeatherForastDetails(VM_Data, geturl);
                    weatherforcasedetails = ApiResult;
                    // Only the next-day list is checked; a null result or an empty next list shows
                    // the weather_not message instead.
                    if (weatherforcasedetails != null && weatherforcasedetails.ObjWeatherForecastNextList.Any())
                    {
                        weatherforcasedetails.ObjWeatherForecastFinalList = new List<ObjWeatherForecastList>();
                        weatherforcasedetails.ObjWeatherForecastFinalList.AddRange(weatherforcasedetails.ObjWeatherForecastPrevList);
                        weatherforcasedetails.ObjWeatherForecastFinalList.AddRange(weatherforcasedetails.ObjWeatherForecastNextList);

                        ObjWeatherForecastFinalList = weatherforcasedetails.ObjWeatherForecastFinalList;
                        // The entry at index PrevList.Count is the first next-day entry; for
                        // example, 3 previous and 5 next entries give index 3.
                        BindingTodayData(weatherforcasedetails.ObjWeatherForecastFinalList[weatherforcasedetails.ObjWeatherForecastPrevList.Count]);
                    }
                    else
                    {
                        if (APIConstants.CurrentSelectedLang == "English")
                            await DisplayAlert("", AppResources.weather_not, AppResources.Okay);
                        else
                            await DisplayAlert("", AppResources_te.weather_not, AppResources_te.Okay);
                    }
                }

            }
            catch (Exception ex)
            {
                var ss = ex.Message.ToString();
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // The dialog is queued on the main thread, and the method returns true at once, which
            // cancels the default back navigation whatever the user later answers.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = false;
                if (APIConstants.CurrentSelectedLang == "English")
                    result = await DisplayAlert("", AppResources.appexitmsg, AppResources.yes, AppResources.no);
                else
                    result = await DisplayAlert("", AppResources_te.appexitmsg, AppResources_te.yes, AppResources_te.no);
                // A "yes" closes the app only on Android; on other platforms nothing happens.
                if (result == true && Device.RuntimePlatform == "Android")
                {
                    DependencyService.Get<IAndroidToast>().CloseApp();
                }
            });
            return true;
        }

        public async void OnLogoutClicked()
        {
            var result = false;
            if (APIConstants.CurrentSelectedLang == "English")
                result = await DisplayAlert("", AppResources.areusuretologour, AppResources.Okay, AppResources.cancel);
            else
                result = await DisplayAlert("", AppResources_te.areusuretologour, AppResources_te.Okay, AppResources_te.cancel);
            // Only a confirmed choice logs out; UpdateUserLoginDetails is async void, so this
            // method does not wait for it.
            if (result == true)
            {
                UpdateUserLoginDetails();
            }
        }

        public async void UpdateUserLoginDetails()
        {
            try
            {
                // The row is matched on the first login row's UserId through a parameter. If the
                // list is empty, indexing throws, the exception is swallowed and no navigation
                // happens.
                await APIConstants._gbconnection.ExecuteAsync("Update UserLoginDetails set IsLogout = '1' where userid = ?", _Userlogindetails[0].UserId);
                await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                var ss = ex.Message.ToString();
            }
        }

        private void BindingTodayData(ObjWeatherForecastList objWeatherForecastList)
        {
            try
            {
                // Every failure, including the nullable wind value being empty, ends in the catch
                // below and leaves the remaining labels as they were.
                if (objWeatherForecastList != null)
                {
                    // The block name is preferred; the district name is used when the block name
                    // is null or empty.
                    if (objWeatherForecastList.BlockName != null && objWeatherForecastList.BlockName != "")
                    {
                        x_area.Text = objWeatherForecastList.BlockName;
                    }
                    else
                    {
                        x_area.Text = objWeatherForecastList.DistrictName;
                    }
                    // For example, TempMin 22 and TempMax 31 give "↓ 22  ↑ 31".
                    MinandMaxTemp.Text = "↓ " + objWeatherForecastList.TempMin + "  " + "↑ " + objWeatherForecastList.TempMax;
                    X_Humidity.Text = objWeatherForecastList.HumidityI + " / " + objWeatherForecastList.HumidityII ;
                    X_WindSpeed.Text = objWeatherForecastList.WindSpeed.ToString();
                    X_RailFall.Text = objWeatherForecastList.Rainfall.ToString();
                    x_Date_today.Text = objWeatherForecastList.ForeCastDate_Lang;
                    x_forecastdate.Text = objWeatherForecastList.ForeCastDate;
                    x_cloud.Text = objWeatherForecastList.Cloud;
                    X_direction.Text = objWeatherForecastList.WindDirection.ToString();
                    // Each rotation is 11.25 degrees less than its label's centre heading (0, 45,
                    // 90 and so on), so consecutive labels are 45 degrees apart; N uses 360 −
                    // 11.25 = 348.75.
                    var Direction = GetWindDirection(objWeatherForecastList.WindDirections.Value);
                    if (Direction == "N")
                    {
                        imv_windDirection.Rotation = 348.75;
                    }
                    else if (Direction == "NE")
                    {
                        imv_windDirection.Rotation = 33.75;
                    }
                    else if (Direction == "E")
                    {
                        imv_windDirection.Rotation = 78.75;
                    }
                    else if (Direction == "SE")
                    {
                        imv_windDirection.Rotation = 123.75;
                    }
                    else if (Direction == "S")
                    {
                        imv_windDirection.Rotation = 168.75;
                    }
                    else if (Direction == "SW")
                    {
                        imv_windDirection.Rotation = 213.75;
                    }
                    else if (Direction == "W")
                    {
                        imv_windDirection.Rotation = 258.75;
                    }
                    else if (Direction == "NW")
                    {
                        imv_windDirection.Rotation = 303.75;
                    }
                }
            }
            catch (Exception ex)
            {
                var ss = ex.Message.ToString();
            }
        }

        public string GetWindDirection(decimal WindDegrees)
        {
            // Degrees modulo 360 divided by 45 and rounded give an index from 0 to 8, and index 8
            // maps back to "N". For example, 100 gives 2.22, rounded to 2, which is "E".
            // Math.Round rounds halves to even, so 22.5 gives 0 ("N") and 67.5 gives 2 ("E").
            var val = (int)Math.Round(((double)WindDegrees % 360) / 45);
            string[] arr = new string[] { "N", "NE", "E", "SE", "S", "SW", "W", "NW", "N" };
            return arr[val];
        }

        /// <summary>
        /// Always returns true, even when nothing was fetched or an exception was caught; callers
        /// cannot tell whether it succeeded.
        /// </summary>
        public async Task<bool> GetNotifications()
        {
            try
            {
                if (Utils.CheckInternet() == true && _Userlogindetails != null && _Userlogindetails.Any())
                {
                    // Reads the last-refresh row for this API id and keeps its date in
                    // APIConstants.RefreshDateTime. Element 0 is indexed without a check, so an
                    // empty result throws and is caught.
                    List<LastRefreshApi> ObjLastRefresh = await LastRefreshDBServices.SelectWithApiID(104);
                    APIConstants.RefreshDateTime = ObjLastRefresh[0].RefreshDateTime;
                    // Both branches send the same request. When the stored date equals the literal
                    // compared here, the date is advanced without showing anything; otherwise the
                    // popup also opens.
                    if (ObjLastRefresh[0].RefreshDateTime == "2015-01-01")
                    {
                        var geturl = APIConstants.GetNotifications;
                        var VM_Data = new JObject
                        {
                            { "Id",  Int64.Parse(_Userlogindetails[0].TypeOfRole) },
                            { "LanguageType", APIConstants.CurrentSelectedLang},
                            { "Type",  "Farmer"},
                            { "RefreshDateTime", ObjLastRefresh[0].RefreshDateTime}
                        };
                        var ApiResult = await UserinfoApiServices.GettingNotifications(VM_Data, geturl);
                        NotificationsDetailsApi = ApiResult;
                        if (NotificationsDetailsApi != null && NotificationsDetailsApi.ObjNotificationsDetailsList != null && NotificationsDetailsApi.ObjNotificationsDetailsList.Any())
                        {
                            LastRefreshApi dbmodel = new LastRefreshApi();
                            dbmodel.ID = ObjLastRefresh[0].ID;
                            dbmodel.ApiName = ObjLastRefresh[0].ApiName;
                            if (NotificationsDetailsApi.ObjNotificationsDetailsList.Any())
                            {
                                // The new refresh date is taken from the first notification and
                                // written back to the same row, keeping its ID and ApiName, so the
                                // next call sends this date.
                                dbmodel.RefreshDateTime = NotificationsDetailsApi.ObjNotificationsDetailsList[0].RefreshDateTime;
                                await LastRefreshDBServices.UpdateLastRefreshapi(dbmodel);
                            }
                        }
                    }
                    else
                    {
                        var geturl = APIConstants.GetNotifications;
                        var VM_Data = new JObject
                        {
                            { "Id",  Int64.Parse(_Userlogindetails[0].TypeOfRole) },
                            { "LanguageType", APIConstants.CurrentSelectedLang},
                            { "Type",  "Farmer"},
                            { "RefreshDateTime", ObjLastRefresh[0].RefreshDateTime}
                        };
                        var ApiResult = await UserinfoApiServices.GettingNotifications(VM_Data, geturl);
                        NotificationsDetailsApi = ApiResult;
                        if (NotificationsDetailsApi != null && NotificationsDetailsApi.ObjNotificationsDetailsList != null && NotificationsDetailsApi.ObjNotificationsDetailsList.Any())
                        {
                            LastRefreshApi dbmodel = new LastRefreshApi();
                            dbmodel.ID = ObjLastRefresh[0].ID;
                            dbmodel.ApiName = ObjLastRefresh[0].ApiName;
                            if (NotificationsDetailsApi.ObjNotificationsDetailsList.Any())
                            {
                                dbmodel.RefreshDateTime = NotificationsDetailsApi.ObjNotificationsDetailsList[0].RefreshDateTime;
                                await LastRefreshDBServices.UpdateLastRefreshapi(dbmodel);
                                // The popup opens only after the refresh date has been saved, and
                                // only when at least one notification came back.
                                await Navigation.PushModalAsync(new NotificationsPopup(), false);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                var ss = ex.Message.ToString();
            }
            return true;
        }

    }
}
