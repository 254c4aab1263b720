/*
 * Drives the location search screen: it finds the device position, saves or removes a user's
 * locations on the server, and loads weather and crop advisory data for a chosen block or ASD
 * before opening the main page. View commands pass an objBlockMasterList item to private methods
 * that build JObject payloads and call the WebApiServices clients. Results are shared through
 * static APIConstants members: coordinates, the saved-location list LocationWeatherList, the
 * search result model, and flags this class sets before replacing Application.Current.MainPage
 * with a new MasterPage. In every request here, Karnataka and Uttarakhand send the item's BlockID
 * under an AsdID key and other states send it under BlockID.
 */
using Newtonsoft.Json.Linq;
using Plugin.Geolocator;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PRIDALOR.Dependencies;
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase;
using PRIDALOR.Services.DataBase.DBInterfaces;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI;
using PRIDALOR.ViewModels.Shared;
using PRIDALOR.Views;
using PRIDALOR.Views.Search;
using Xamarin.Essentials;
using Xamarin.Forms;
using WebApiServices = PRIDALOR.Services.WebAPI.WebApiServices;
using PRIDALOR.Models.EnumList;

namespace PRIDALOR.ViewModels.Search
{
    /// <summary>
    /// View model for the search page. Its work ends either in an alert or in replacing the app's
    /// main page, so callers get no return value beyond the state left in APIConstants.
    /// </summary>
    public class SearchViewModel : BaseViewModel
    {
        #region PrivateProperties
        /// <summary>
        /// Backing flag for the busy indicator. Every method that sets it true also sets it false
        /// on each exit path it reaches, including its catch blocks.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Last GPS state read by the one-second timers in GetUserLocation. It is written only from
        /// those timers.
        /// </summary>
        private bool _isGpsEnable;

        /// <summary>
        /// Bindable busy flag. The setter raises the change notification even when the value does
        /// not change.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        /// <summary>
        /// Bindable copy of the platform GPS state, refreshed by the timers started when permission
        /// or GPS is missing.
        /// </summary>
        public bool IsGpsEnable
        {
            get { return _isGpsEnable; }
            set
            {
                _isGpsEnable = value;
                RaisePropertyChanged(() => IsGpsEnable);
            }
        }

        private DashboardModel _dashboardModel;

        /// <summary>
        /// Bindable dashboard model with change notification.
        /// </summary>
        public DashboardModel DashboardModel
        {
            get { return _dashboardModel; }
            set { _dashboardModel = value; RaisePropertyChanged(() => DashboardModel); }
        }

        ObservableCollection<objBlockMasterList> _blockList;
        /// <summary>
        /// Search result rows shown in the list. Add and delete mark rows favourite or not by
        /// comparing BlockID only, so every row sharing that BlockID is updated, whatever its
        /// state.
        /// </summary>
        public ObservableCollection<objBlockMasterList> BlockList
        {
            get { return _blockList; }
            set
            {
                _blockList = value; RaisePropertyChanged(() => BlockList);
            }
        }

        ObservableCollection<ObjAsdMasterList> _asdList;
        /// <summary>
        /// Bindable list of ASD rows with change notification.
        /// </summary>
        public ObservableCollection<ObjAsdMasterList> ASDList
        {
            get { return _asdList; }
            set
            {
                _asdList = value; RaisePropertyChanged(() => ASDList);
            }
        }

        /// <summary>
        /// Rows read from the local user table. Add and delete reload it on each call and use the
        /// first row's TypeOfRole as the user profile ID in the payload.
        /// </summary>
        List<UserLoginDetails> LoginDetails = new List<UserLoginDetails>();
        /// <summary>
        /// Last weather response for the searched location. It stays a field because the final flag
        /// step in GetWeatherAndCropsData reads its forecast list after the crop advisory request.
        /// </summary>
        WeatherForcastModel weatherdetailsSelectedLocation = new WeatherForcastModel();
        /// <summary>
        /// Last crop advisory response for the searched location, overwritten on each search.
        /// </summary>
        CropAdvisoryDetailsModel CropAdvisorySelectedtLocation = new CropAdvisoryDetailsModel();

        #endregion


        #region Constructor
        /// <summary>
        /// Initialises nothing, so BlockList and ASDList stay null until assigned; the add and
        /// delete loops iterate BlockList.
        /// </summary>
        public SearchViewModel()
        {

        }
        #endregion

        #region commands
        /// <summary>
        /// Each read of this getter builds a new Command. It takes the tapped row as
        /// CommandParameter and awaits the search load.
        /// </summary>
        public ICommand GetWeatherAndCropsDataCommand
        {
            get
            {
                return new Command<objBlockMasterList>(async (weather) =>
                {
                    await GetWeatherAndCropsData(weather);
                });
            }
        }

        /// <summary>
        /// Wraps DeleteLocation. That method is async void, so the command returns right away and
        /// the method handles its own errors and busy flag.
        /// </summary>
        public ICommand DeleteLocationCommand
        {
            get
            {
                return new Command<objBlockMasterList>((deleteModel) =>
                {
                    DeleteLocation(deleteModel);
                });
            }
        }

        /// <summary>
        /// Wraps AddedLocation, which is async void and catches its own exceptions.
        /// </summary>
        public ICommand AddedLocationCommand
        {
            get
            {
                return new Command<objBlockMasterList>((addedModel) =>
                {
                    AddedLocation(addedModel);
                });
            }
        }

        /// <summary>
        /// Expression-bodied, so a new Command is also built on each read.
        /// </summary>
        public ICommand GetUserLocationCommand => new Command(async () => await GetUserLocation());

        #endregion

        #region Methods
        /// <summary>
        /// Tries to get a current position and, on success, stores it in APIConstants and opens
        /// MasterPage. Order: permission first, then geolocation support, then a fix. A null fix
        /// leads to a GPS prompt and one retry. Every exception is logged and swallowed, so a
        /// failure leaves the current page showing.
        /// </summary>
        public async Task GetUserLocation()
        {
            try
            {
                // Must come before any location call; without a grant the plugin and Essentials
                // calls would fail.
                bool status = await CheckAndRequestLocationPermission();
                if (status)
                {
                    // True only when the geolocator plugin supports the platform and reports
                    // geolocation available; otherwise the else branch asks the platform to turn
                    // GPS on.
                    if (IsLocationAvailable())
                    {
                        LocationHelper objLocationHelper = new LocationHelper();
                        // A null result is treated as GPS being off rather than as an error.
                        Location location = await objLocationHelper.GetCurrentLocation();
                        if (location != null)
                        {
                            // Global coordinates and the current-location flag must be set before
                            // MasterPage is built, because it is created right after.
                            APIConstants.Latitude = location.Latitude;
                            APIConstants.Longitude = location.Longitude;
                            APIConstants.IsCurrentLocation = true;
                            // Page replacement is queued onto the UI thread; the method may return
                            // before the new page is shown.
                            Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = new MasterPage());
                        }
                        else
                        {
                            // Prompts the user (action sheet first on iOS) and returns what the
                            // platform settings service reports.
                            var IsTurnedOn = await TurnOnGPS();
                            if (IsTurnedOn)
                            {
                                LocationHelper objLocationHelpe = new LocationHelper();
                                Location location1 = await objLocationHelpe.GetCurrentLocation();
                                // Sends the "Hide" message with true before checking the second
                                // fix, so subscribers get it whether or not a location was found.
                                MessagingCenter.Send<Object, Boolean>(this, "Hide", true);
                                // A second null fix ends the flow with the GPS error alert and
                                // leaves the page unchanged.
                                if (location1 == null)
                                {
                                    await Application.Current.MainPage.DisplayAlert(AppResources.Label_Alert, AppResources.Message_GPS_Error,
                                        AppResources.Okay);
                                    return;
                                }
                                APIConstants.Latitude = location1.Latitude;
                                APIConstants.Longitude = location1.Longitude;
                                APIConstants.IsCurrentLocation = true;
                                // Set directly here, without BeginInvokeOnMainThread as in the
                                // first success path.
                                Application.Current.MainPage = new MasterPage();
                            }
                            else
                            {
                                // One-shot timer: the callback returns false, so it runs once
                                // after one second. If GPS is still off it opens settings; if GPS
                                // turned on meanwhile it shows the GPS error alert, and no
                                // location is read on this path.
                                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                                {
                                    IsGpsEnable = DependencyService.Get<ILocationSettings>().IsGpsEnable();
                                    if (!IsGpsEnable)
                                    {
                                        DependencyService.Get<ILocationSettings>().OpenSettings();
                                    }
                                    else
                                    {
                                        Application.Current.MainPage.DisplayAlert(AppResources.Label_Alert, AppResources.Message_GPS_Error,
                                            AppResources.Okay);
                                    }
                                    return false;
                                });
                            }
                        }
                    }
                    else
                    {
                        // iOS shows an informational action sheet before the platform call; the
                        // button chosen is not read.
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            await Application.Current.MainPage.DisplayActionSheet(AppResources.Label_Alert,
                                    AppResources.Label_LocationPermissionText, AppResources.Okay, AppResources.cancel);
                        }
                        var dsr = await DependencyService.Get<ILocationSettings>().TurnOnGPS();
                    }
                }
                else
                {
                    // This timer returns false, so it runs only once. It re-reads the GPS state
                    // into IsGpsEnable and opens settings if GPS is off.
                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {
                        IsGpsEnable = DependencyService.Get<ILocationSettings>().IsGpsEnable();
                        if (!IsGpsEnable)
                        {
                            DependencyService.Get<ILocationSettings>().OpenSettings();
                        }
                        return false;
                    });
                }
            }
            catch (Exception er)
            {
                PridalorErrorLogging.Write(er);
            }
        }

        /// <summary>
        /// Returns true only when the when-in-use location permission ends up granted. An existing
        /// grant returns at once with no prompt. Any other state except an iOS denial triggers a
        /// system request. Exceptions are logged, an alert is shown, and false is returned, so
        /// callers never see an exception from this method.
        /// </summary>
        public async Task<bool> CheckAndRequestLocationPermission()
        {
            try
            {
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                if (status == PermissionStatus.Granted)
                    return true;

                if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    // On iOS once a permission has been denied it may not be requested again from the application
                    return false;
                }

                // The request result replaces the checked status; Denied, Restricted or Unknown
                // all map to false.
                status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                return (status == PermissionStatus.Granted);
            }
            catch (Exception er)

            {
                PridalorErrorLogging.Write(er);
                await Application.Current.MainPage.DisplayAlert(AppResources.Label_Alert,
                                    AppResources.Location_Retrive_Error,
                                    AppResources.Okay);
                return false;
            }
        }

        /// <summary>
        /// Checks IsSupported first because CrossGeolocator.Current is not used on platforms the
        /// plugin does not support.
        /// </summary>
        public bool IsLocationAvailable()
        {
            if (!CrossGeolocator.IsSupported)
                return false;
            return CrossGeolocator.Current.IsGeolocationAvailable;
        }

        /// <summary>
        /// Shared by GetUserLocation's null-fix path. The iOS action sheet is awaited only so the
        /// user sees it before the platform call; its answer does not change the result.
        /// </summary>
        private async Task<bool> TurnOnGPS()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                await Application.Current.MainPage.DisplayActionSheet(AppResources.Label_Alert,
                        AppResources.Label_LocationPermissionText, AppResources.Okay, AppResources.cancel);
            }
            return await DependencyService.Get<ILocationSettings>().TurnOnGPS();
        }

        /// <summary>
        /// Removes a saved location on the server, then mirrors the change locally: BlockList rows
        /// lose Favourite and the matching entry leaves APIConstants.LocationWeatherList. It
        /// refuses when only one saved location remains. Being async void, it catches every
        /// exception, logs it and clears the busy flag.
        /// </summary>
        private async void DeleteLocation(objBlockMasterList deleteModel)
        {
            try
            {
                IsLoading = true;
                // Reloaded on each call because the profile ID in the payload comes from the first
                // stored login row.
                LoginDetails = await UserinfoDbServices.GetUserLogindetails();
                if (LoginDetails.Any())
                {
                    // Keeps at least one saved location. Example: with only the user's home
                    // district saved, the message formats as "StateName, DistrictName" of that
                    // entry and no request is sent.
                    if (APIConstants.LocationWeatherList.Count == 1)
                    {
                        IsLoading = false;
                        string noDeleteMessage = string.Format(AppResources.NoDeleteMsg, APIConstants.LocationWeatherList[0].StateName + ", " + APIConstants.LocationWeatherList[0].DistrictName);
                        await Application.Current.MainPage.DisplayAlert("", noDeleteMessage, AppResources.Okay);
                        return;
                    }

                    string _strURL1 = APIConstants.DeleteUserLocations;

                    JObject jsonObject1 = new JObject();
                    // UserProfileID is taken from TypeOfRole of the first login row, the same
                    // source AddedLocation uses.
                    jsonObject1.Add("UserProfileID", LoginDetails[0].TypeOfRole);
                    jsonObject1.Add("DistrictID", deleteModel.DistrictID);
                    // Same ID in both branches; only the key name changes by state.
                    if (deleteModel.StateId == (int)StateEnum.Karnataka || deleteModel.StateId == (int)StateEnum.UTTRAKHAND)
                    {
                        jsonObject1.Add("AsdID", deleteModel.BlockID);
                    }
                    else
                    {
                        jsonObject1.Add("BlockID", deleteModel.BlockID);
                    }
                    // The payload is built before the connectivity check, so offline taps only
                    // cost the local database read and the alert.
                    if (Utils.CheckInternet())
                    {
                        var Response = await WebApiServices.UserinfoApiServices.DeleteUserLocation(jsonObject1, _strURL1);

                        if (Response.IsSuccessful)
                        {

                            // Clears Favourite on every row with the same BlockID so the list's
                            // star state follows the server.
                            foreach (var item in BlockList)
                            {
                                if (item.BlockID == deleteModel.BlockID)
                                {
                                    item.Favourite = false;
                                }
                            }


                            // Flag set before the local list is changed.
                            APIConstants.IsFromAddDeleteSearchLoc = true;
                            var SearchResultPageData = new DashboardModel();
                            // Karnataka and Uttarakhand entries store the ID in AsdID, others in
                            // BlockID, so the lookup key must follow the state. SingleOrDefault
                            // throws if two saved entries share the ID; the outer catch then logs
                            // it and the local list keeps that entry.
                            if (deleteModel.StateId == (int)StateEnum.Karnataka || deleteModel.StateId == (int)StateEnum.UTTRAKHAND)
                            {
                                SearchResultPageData = APIConstants.LocationWeatherList.SingleOrDefault(r => r.AsdID == deleteModel.BlockID);
                            }
                            else
                            {
                                SearchResultPageData = APIConstants.LocationWeatherList.SingleOrDefault(r => r.BlockID == deleteModel.BlockID);
                            }

                            // A null lookup means the deleted location was not in the local list;
                            // only the server copy was removed and the toast still shows.
                            if (SearchResultPageData != null)
                            {
                                APIConstants.LocationWeatherList.Remove(SearchResultPageData);
                            }

                            IsLoading = false;
                            DependencyService.Get<IAndroidToast>().ShowToast(AppResources.Deletelocsucess);
                        }
                        else
                        {
                            IsLoading = false;
                            // Server error text wins; an empty or null message falls back to the
                            // generic delete-failure text.
                            if (!string.IsNullOrEmpty(Response.ErrorMessage))
                            {
                                await Application.Current.MainPage.DisplayAlert("", Response.ErrorMessage, AppResources.Okay);
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("", AppResources.Deletelocfail, AppResources.Okay);
                            }
                        }
                    }
                    else
                    {
                        IsLoading = false;
                        await Application.Current.MainPage.DisplayAlert("", AppResources.plsconnecttoInternet, AppResources.Okay);
                    }
                }
                else
                {
                    // No stored login row: nothing is sent and the generic failure alert is shown.
                    IsLoading = false;
                    await Application.Current.MainPage.DisplayAlert("", AppResources.Deletelocfail, AppResources.Okay);
                }
            }
            catch (Exception er)
            {
                IsLoading = false;
                PridalorErrorLogging.Write(er);
            }
        }

        /// <summary>
        /// Saves the row as a user location on the server and, on success, marks matching BlockList
        /// rows as favourite and appends a minimal DashboardModel to LocationWeatherList if the
        /// location is not already there. State and district must be positive or the user is told
        /// to pick them; BlockID is not checked. Errors are caught at two levels: the request's own
        /// catch shows a failure alert, and the outer catch logs.
        /// </summary>
        private async void AddedLocation(objBlockMasterList addedModel)
        {
            try
            {
                IsLoading = true;
                // Zero or negative StateId means no state chosen; the alert is shown and the
                // request is skipped.
                if (addedModel.StateId > 0)
                {
                    if (addedModel.DistrictID > 0)
                    {
                        LoginDetails = await UserinfoDbServices.GetUserLogindetails();
                        if (LoginDetails != null && LoginDetails.Any())
                        {
                            string _strURL = APIConstants.SaveUserLocations;

                            JObject jsonObject = new JObject();
                            // UALID 0, and Createdby and Updatedby filled from the same TypeOfRole
                            // as the profile ID.
                            jsonObject.Add("UALID", 0);
                            jsonObject.Add("UserProfileID", LoginDetails[0].TypeOfRole);
                            jsonObject.Add("StateID", addedModel.StateId);
                            jsonObject.Add("DistrictID", addedModel.DistrictID);
                            jsonObject.Add("Createdby", LoginDetails[0].TypeOfRole);
                            jsonObject.Add("Updatedby", LoginDetails[0].TypeOfRole);
                            if (addedModel.StateId == (int)StateEnum.Karnataka || addedModel.StateId == (int)StateEnum.UTTRAKHAND)
                            {
                                jsonObject.Add("AsdID", addedModel.BlockID);
                            }
                            else
                            {
                                jsonObject.Add("BlockID", addedModel.BlockID);
                            }

                            if (Utils.CheckInternet())
                            {
                                try
                                {
                                    // Set again because this inner block has its own finally that
                                    // clears the flag whatever the request does.
                                    IsLoading = true;
                                    var Response = await WebApiServices.CropCategoryApiServices.SaveLocationAPI(jsonObject, _strURL);
                                    if (Response.IsSuccessful)
                                    {
                                        APIConstants.IsFromAddDeleteSearchLoc = true;
                                        foreach (var item in BlockList)
                                        {
                                            if (item.BlockID == addedModel.BlockID)
                                            {
                                                item.Favourite = true;
                                            }
                                        }
                                        // Duplicate guard: the entry is added only when no saved
                                        // entry has this ID under the state's key. Example: for a
                                        // Karnataka row with BlockID 12, an entry with AsdID 12
                                        // blocks the add. SingleOrDefault throws if two entries
                                        // already match.
                                        if (addedModel.StateId == (int)StateEnum.Karnataka || addedModel.StateId == (int)StateEnum.UTTRAKHAND)
                                        {
                                            var SearchResultPageData = APIConstants.LocationWeatherList.SingleOrDefault(r => r.AsdID == addedModel.BlockID);
                                            if (SearchResultPageData == null)
                                            {
                                                // The new entry carries only state, district and the
                                                // ASD or block ID; it has no weather fields yet.
                                                APIConstants.LocationWeatherList.Add(new DashboardModel() { StateID = addedModel.StateId, AsdID = addedModel.BlockID, DistrictID = addedModel.DistrictID });
                                            }
                                        }
                                        else
                                        {
                                            var SearchResultPageData = APIConstants.LocationWeatherList.SingleOrDefault(r => r.BlockID == addedModel.BlockID);
                                            if (SearchResultPageData == null)
                                            {
                                                APIConstants.LocationWeatherList.Add(new DashboardModel() { StateID = addedModel.StateId, BlockID = addedModel.BlockID, DistrictID = addedModel.DistrictID });
                                            }
                                        }

                                        DependencyService.Get<IAndroidToast>().ShowToast(AppResources.locsucess);
                                    }
                                    else
                                    {
                                        // Treats null, empty and the literal text "null" as no
                                        // message, and then shows the generic failure text.
                                        if (Response.ErrorMessage != null && Response.ErrorMessage != "" && Response.ErrorMessage != "null")
                                        {
                                            await Application.Current.MainPage.DisplayAlert("", Response.ErrorMessage.ToString(), AppResources.Okay);
                                        }
                                        else
                                        {
                                            await Application.Current.MainPage.DisplayAlert("", AppResources.locfail, AppResources.Okay);
                                        }
                                    }
                                }
                                catch (Exception er)
                                {
                                    er.Message.ToString();
                                    await Application.Current.MainPage.DisplayAlert("", AppResources.locfail, AppResources.Okay);
                                }
                                finally
                                {
                                    IsLoading = false;
                                }
                            }
                            else
                            {
                                IsLoading = false;
                                await Application.Current.MainPage.DisplayAlert("", AppResources.plsconnecttoInternet, AppResources.Okay);
                            }
                        }
                        else
                        {
                            IsLoading = false;
                            await Application.Current.MainPage.DisplayAlert("", AppResources.wentwrngmsg, AppResources.Okay);
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("", AppResources.plsdistrictselect, AppResources.Okay);
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", AppResources.plsstateselect, AppResources.Okay);
                }
                // The state and district validation branches reach here with IsLoading still true,
                // so the spinner stays up until the alert is dismissed and this line clears it.
                IsLoading = false;
            }
            catch (Exception er)
            {
                IsLoading = false;
                PridalorErrorLogging.Write(er);
            }

        }

        /// <summary>
        /// Loads forecast rows and crop advisories for the tapped row, turns them into
        /// DashboardModel and CropAdvisoryDetails objects, stores the picked result in
        /// APIConstants, and replaces the main page with MasterPage. If neither source returns
        /// anything the user gets a no-data alert and stays on the search page. A district-only
        /// result for a location already saved takes a separate path that sets search IDs and opens
        /// MasterPage early.
        /// </summary>
        private async Task GetWeatherAndCropsData(objBlockMasterList _objBlockMasterList)
        {
            // Compared with CloudCover below: a cover of exactly 3 or 4 picks the white icon set
            // and white text.
            int WarningToday = 3;
            int TipNextDay = 4;
            IsLoading = true;
            // Becomes true as soon as one forecast row is processed; the no-data check at the end
            // reads it.
            bool isLocationFrameData = false;
            // Reset before the connectivity check so a previous search's model and advisories
            // never carry over, even offline or after an exception.
            APIConstants.SearchDashBoardModalData = new DashboardModel();
            APIConstants.CropSearchAdvisoryDetailsALLList.Clear();
            try
            {

                if (Utils.CheckInternet())
                {
                    weatherdetailsSelectedLocation = new WeatherForcastModel();
                    #region weatherdetails selected item
                    string _strURL = APIConstants.GetTodayWeather;

                    JObject jsonObject = new JObject();
                    jsonObject.Add("StateID", _objBlockMasterList.StateId);
                    jsonObject.Add("DistrictID", _objBlockMasterList.DistrictID);
                    jsonObject.Add("LanguageType", APIConstants.CurrentSelectedLang);
                    // Today's date as yyyy-MM-dd from the device clock, used as the refresh date.
                    jsonObject.Add("RefreshDateTime", DateTime.Today.ToString("yyyy-MM-dd"));
                    if (_objBlockMasterList.StateId == (int)StateEnum.Karnataka || _objBlockMasterList.StateId == (int)StateEnum.UTTRAKHAND)
                    {
                        jsonObject.Add("AsdID", _objBlockMasterList.BlockID);
                    }
                    else
                    {
                        jsonObject.Add("BlockID", _objBlockMasterList.BlockID);
                    }


                    weatherdetailsSelectedLocation = await WebApiServices.WeatherApiServices.GetWeatherForastDetails(jsonObject, _strURL);

                    // Forecast rows are split by level: rows with both BlockID and AsdID zero go
                    // to districtDashboardList, all others to dashboardList. Only the first of
                    // each list is used afterwards.
                    List<DashboardModel> dashboardList = new List<DashboardModel>();
                    List<DashboardModel> districtDashboardList = new List<DashboardModel>();
                    if (weatherdetailsSelectedLocation.ObjWeatherForecastNextList != null && weatherdetailsSelectedLocation.ObjWeatherForecastNextList.Any())
                    {
                        foreach (var model in weatherdetailsSelectedLocation.ObjWeatherForecastNextList)
                        {
                            DashboardModel objDashboardModel = new DashboardModel();
                            dashboardList.FirstOrDefault(a => a.StateID == model.StateID && a.DistrictID == model.DistrictID && a.BlockID == model.BlockID && a.AsdID == model.AsdID);
                            isLocationFrameData = true;
                            // Each ID is copied to both the live and the Temp property.
                            objDashboardModel.TempStateID = objDashboardModel.StateID = model.StateID;
                            objDashboardModel.TempDistrictID = objDashboardModel.DistrictID = model.DistrictID;
                            objDashboardModel.DistrictName = model.DistrictName;
                            objDashboardModel.TempBlockID = objDashboardModel.BlockID = model.BlockID;
                            objDashboardModel.TempAsdID = objDashboardModel.AsdID = model.AsdID;
                            objDashboardModel.IsDistrict = true;
                            objDashboardModel.WeatherForecastID = model.WeatherForecastID;
                            // TrimEnd removes every trailing 'C' and space. Example: "31 C"
                            // becomes "31"; a null or empty value shows "--".
                            objDashboardModel.MinTemp = !string.IsNullOrEmpty(model.TempMin) ? model.TempMin.TrimEnd('C', ' ') : "--";
                            objDashboardModel.MaxTemp = !string.IsNullOrEmpty(model.TempMax) ? model.TempMax.TrimEnd('C', ' ') : "--";
                            string humidityI = !string.IsNullOrEmpty(model.HumidityI) ? model.HumidityI : "--";
                            string humidityII = !string.IsNullOrEmpty(model.HumidityII) ? model.HumidityII : "--";
                            // Shown as second value then first. Example: HumidityII "85" and an
                            // empty HumidityI give "85 / --".
                            objDashboardModel.Humidity = humidityII + " / " + humidityI;
                            objDashboardModel.WindSpeed = !string.IsNullOrEmpty(model.WindSpeed) ? model.WindSpeed : "--";
                            objDashboardModel.RainFall = !string.IsNullOrEmpty(model.Rainfall) ? model.Rainfall : "--";
                            // WeatherType is left at its default when Cloud is empty.
                            if (!string.IsNullOrEmpty(model.Cloud))
                            {
                                objDashboardModel.WeatherType = model.Cloud;
                            }
                            objDashboardModel.IsGuideVisible = true;
                            // Tab label follows the same state rule as the request keys: ASD for
                            // Karnataka and Uttarakhand, block otherwise.
                            var day = model.StateID == (int)StateEnum.Karnataka || model.StateID == (int)StateEnum.UTTRAKHAND ? AppResources.asd : AppResources.block;
                            // Name falls back from block to ASD to district, then to an empty
                            // string. Example: BlockName "" and AsdName "North" give "North".
                            var placeName = (string.IsNullOrEmpty(model.BlockName)) ? model.AsdName : model.BlockName;
                            objDashboardModel.PlaceName = !string.IsNullOrEmpty(placeName) ? placeName : model.DistrictName ?? "";
                            objDashboardModel.BlockAsdTab = day;
                            objDashboardModel.DistrictTab = AppResources.dist;
                            objDashboardModel.StateName = model.StateName;
                            objDashboardModel.AsdName = model.AsdName;
                            objDashboardModel.BlockName = model.BlockName;
                            objDashboardModel.Date = model.ForeCastDate_Lang;
                            decimal? winddir = model.WindDirections;
                            // The direction comes from Utils.GetWindDirection, and the angle is
                            // derived from that converted direction rather than from the raw
                            // value.
                            var _winddirection = Utils.GetWindDirection(winddir.Value);
                            objDashboardModel.WindDirection = _winddirection;
                            objDashboardModel.WindDirectionAngle = Utils.GetWindDirectionAngle(_winddirection);

                            // Without a cloud cover value the clear-sky image and the blue icon
                            // set are used.
                            var cloud = model.CloudCover;
                            if (cloud.HasValue)
                            {
                                var cover = model.CloudCover;
                                if (cover != null)
                                {
                                    // Cover buckets: 0 clear, 1 to 2 mainly clear, 3 to 4 partly
                                    // cloudy, 5 to 7 generally cloudy, anything else cloudy.
                                    // Example: 6 gives "generally_cloudy", 8 gives "Cloudy".
                                    switch (cover)
                                    {

                                        case 0:
                                            objDashboardModel.CloudImage = "Clearsky_new"; break;

                                        case 1:
                                        case 2:
                                            objDashboardModel.CloudImage = "Mainly_Clear"; break;

                                        case 3:
                                        case 4:
                                            objDashboardModel.CloudImage = "Partly_Cloudy"; break;

                                        case 5:
                                        case 6:
                                        case 7:
                                            objDashboardModel.CloudImage = "generally_cloudy"; break;

                                        default:
                                            objDashboardModel.CloudImage = "Cloudy"; break;


                                    }
                                }
                                // Cover 3 or 4 pairs the partly cloudy image with white icons and
                                // text; all other covers get the blue set with RGB 34, 60, 103
                                // text.
                                if (model.CloudCover == WarningToday || model.CloudCover == TipNextDay)
                                {
                                    objDashboardModel.RainFallImage = "ic_rainfall";
                                    objDashboardModel.HumidityImage = "ic_humidity";
                                    objDashboardModel.WindSpeedImage = "ic_windspeed";
                                    objDashboardModel.WindDirectionImage = "wind_direction_wh";
                                    objDashboardModel.TempImage = "temp_wh";
                                    objDashboardModel.TextColor = Color.FromRgb(255, 255, 255);
                                }
                                else
                                {
                                    objDashboardModel.RainFallImage = "ic_pastRainfall";
                                    objDashboardModel.HumidityImage = "humidity";
                                    objDashboardModel.WindSpeedImage = "ic_pastWindSpeed";
                                    objDashboardModel.WindDirectionImage = "east";
                                    objDashboardModel.TempImage = "temp_blue";
                                    objDashboardModel.TextColor = Color.FromRgb(34, 60, 103);
                                }
                            }
                            else
                            {

                                objDashboardModel.CloudImage = "Clearsky_new";
                                objDashboardModel.RainFallImage = "ic_pastRainfall";
                                objDashboardModel.HumidityImage = "humidity";
                                objDashboardModel.WindSpeedImage = "ic_pastWindSpeed";
                                objDashboardModel.WindDirectionImage = "east";
                                objDashboardModel.TempImage = "temp_blue";
                                objDashboardModel.TextColor = Color.FromRgb(34, 60, 103);

                            }
                            objDashboardModel.WarningAlert = model.WarningAlert;
                            // Null-conditional count: a null alert list counts as none and takes
                            // the white, zero-height branch.
                            if (objDashboardModel.WarningAlert?.Count > 0)
                            {
                                List<string> warningMessages = new List<string>();
                                // Empty messages are skipped, but the colour still comes from the
                                // first alert even if that alert's message is empty.
                                foreach (WarningAlert item in objDashboardModel.WarningAlert)
                                {
                                    if (!string.IsNullOrEmpty(item.WarningMessage))
                                    {
                                        warningMessages.Add(item.WarningMessage);
                                    }
                                }

                                objDashboardModel.ColorCode = objDashboardModel.WarningAlert[0].ColorCode;
                                // Example: alerts "Heavy rain" and "" give a single line "Heavy
                                // rain" with height 5.
                                objDashboardModel.WarningMessage = string.Join("\n", warningMessages);
                                objDashboardModel.AlertStackHeight = new Thickness(5);
                                objDashboardModel.IsAlertExist = true;
                            }
                            else
                            {
                                objDashboardModel.ColorCode = "#ffffff";
                                objDashboardModel.WarningMessage = string.Empty;
                                objDashboardModel.AlertStackHeight = new Thickness(0);
                                objDashboardModel.IsAlertExist = false;
                            }
                            // A district row points to itself as district data and gets a
                            // placeholder block model with IsNoWeatherVisible; a block row is the
                            // reverse and also shows the crops tab.
                            if (objDashboardModel.BlockID == 0 && objDashboardModel.AsdID == 0)
                            {
                                objDashboardModel.DistrictWiseWeatherData = objDashboardModel;
                                objDashboardModel.IsBlockData = false;
                                objDashboardModel.DummyBlockWiseWeatherData = new DashboardModel { IsNoWeatherVisible = true };
                                districtDashboardList.Add(objDashboardModel);
                            }
                            else
                            {

                                objDashboardModel.IsTabCropsVisible = true;
                                objDashboardModel.IsBlockData = true;


                                objDashboardModel.DummyBlockWiseWeatherData = objDashboardModel;
                                objDashboardModel.DistrictWiseWeatherData = new DashboardModel { IsNoWeatherVisible = true };
                                dashboardList.Add(objDashboardModel);

                            }


                        }
                    }
                    #endregion

                    #region Crop Adv selected item

                    // Second request, built with the same state, district, language and ID keys as
                    // the weather request but without a refresh date.
                    string _strURL1 = APIConstants.GetGPSCropAdvisoryTopValues;

                    JObject jsonObject1 = new JObject();
                    jsonObject1.Add("StateID", _objBlockMasterList.StateId);
                    jsonObject1.Add("DistrictID", _objBlockMasterList.DistrictID);
                    jsonObject1.Add("LanguageType", APIConstants.CurrentSelectedLang);
                    if (_objBlockMasterList.StateId == (int)StateEnum.Karnataka || _objBlockMasterList.StateId == (int)StateEnum.UTTRAKHAND)
                    {
                        jsonObject1.Add("AsdID", _objBlockMasterList.BlockID);
                    }
                    else
                    {
                        jsonObject1.Add("BlockID", _objBlockMasterList.BlockID);
                    }


                    CropAdvisorySelectedtLocation = await WebApiServices.CropAdvisoryApiServices.GetCropAdvisoryDetails(jsonObject1, _strURL1);
                    // Any null or empty level skips the advisory block, leaving
                    // CropSearchAdvisoryDetailsALLList as cleared at the start.
                    if (CropAdvisorySelectedtLocation != null && CropAdvisorySelectedtLocation.ObjCropAdvisoryDetailsList != null && CropAdvisorySelectedtLocation.ObjCropAdvisoryDetailsList.Count > 0)
                    {
                        var advisoryall = CropAdvisorySelectedtLocation.ObjCropAdvisoryDetailsList;
                        // The whole response list is kept globally before filtering.
                        APIConstants.SearchCropAdvisoryDetailLocList = CropAdvisorySelectedtLocation.ObjCropAdvisoryDetailsList;
                        // Filters by state and district only, so advisories for other blocks of
                        // the same district are kept.
                        var GPSLocation = (advisoryall.Where(x => x.StateID == _objBlockMasterList.StateId && x.DistrictID == _objBlockMasterList.DistrictID)).ToList();

                        if (GPSLocation != null && GPSLocation.Any())
                        {
                            // Field-by-field copy into the table type. LocalFilePath takes
                            // CropImageURL and StateName takes State, so later code reads the
                            // image path and state name from those properties.
                            List<CropAdvisoryDetails> tableData = GPSLocation.ConvertAll
                                (x => new CropAdvisoryDetails
                                {
                                    CropAdvisoryID = x.CropAdvisoryID,
                                    CategoryID = x.CategoryID,
                                    Title = x.Title,
                                    ScientistID = x.ScientistID,
                                    Id = x.Id,
                                    StateID = x.StateID,
                                    DistrictID = x.DistrictID,
                                    BlockID = x.BlockID,
                                    AsdID = x.AsdID,
                                    CropID = x.CropID,
                                    CropName = x.CropName,
                                    Recommendations = x.Recommendations,
                                    State = x.State,
                                    District = x.District,
                                    Block = x.Block,
                                    Location = x.Location,
                                    Category = x.Category,
                                    Createdby = x.Createdby,
                                    Updatedby = x.Updatedby,
                                    ImageBytes = x.ImageBytes,
                                    LocalFilePath = x.CropImageURL,
                                    LanguageType = x.LanguageType,
                                    RefreshDateTime = x.RefreshDateTime,
                                    CreatedDate = x.CreatedDate,
                                    Type = x.Type,
                                    AvgFeedback = x.AvgFeedback,
                                    NoFeedBack = x.NoFeedBack,
                                    FeedBackOne = x.FeedBackOne,
                                    FeedBackTwo = x.FeedBackTwo,
                                    FeedBackThree = x.FeedBackThree,
                                    FeedBackFour = x.FeedBackFour,
                                    FeedBackFive = x.FeedBackFive,
                                    FeedbackID = x.FeedbackID,
                                    Rating = x.Rating,
                                    PeriodStartDate = x.PeriodStartDate,
                                    PeriodEndDate = x.PeriodEndDate,
                                    BriefText = x.BriefText,
                                    WeatherCondition = x.WeatherCondition,
                                    AgroAdvisoryDetails = x.AgroAdvisoryDetails,
                                    YouTubeLink = x.YouTubeLink,
                                    FavouriteID = x.FavouriteID,
                                    CAMID = x.CAMID,
                                    AgroAdvisoryDetailsRegional = x.AgroAdvisoryDetailsRegional,
                                    RecommendationsRegional = x.RecommendationsRegional,
                                    RegionalLanguage = x.RegionalLanguage,
                                    BriefTextRegional = x.BriefTextRegional,
                                    WeatherConditionRegional = x.WeatherConditionRegional,
                                    CategoryIcon = x.CategoryIcon,
                                    StateName = x.State,
                                    AsdName = x.AsdName
                                });

                            for (int i = 0; i < tableData.Count; i++)
                            {
                                var yesterday = DateTime.Today.AddDays(-1);
                                // CreatedDate is compared as dd-MM-yyyy text against the device's
                                // today and yesterday and replaced by localized labels; other
                                // dates keep their text.
                                if (tableData[i].CreatedDate == DateTime.Today.ToString("dd-MM-yyyy"))
                                {
                                    tableData[i].CreatedDate = AppResources.today;
                                }
                                else if (tableData[i].CreatedDate == yesterday.ToString("dd-MM-yyyy"))
                                {
                                    tableData[i].CreatedDate = AppResources.yesterday;
                                }

                                // An empty image path is replaced by the default crop image
                                // resource name.
                                if (string.IsNullOrEmpty(tableData[i].LocalFilePath))
                                {
                                    tableData[i].LocalFilePath = "defult_crop_plane";
                                }
                                tableData[i].CCImg = Utils.CropImages(tableData[i].CategoryID);

                                // Without a feedback ID every row shows the no-feedback state.
                                // With one, AvgFeedback 0 to 5 sets exactly one of the six flags.
                                // Example: 3 sets only FeedBackThree. A value outside 0 to 5 keeps
                                // the flags copied from the server.
                                if (tableData[i].FeedbackID > 0)
                                {

                                    if (tableData[i].AvgFeedback == 0)
                                    {
                                        tableData[i].NoFeedBack = true;
                                        tableData[i].FeedBackOne = false;
                                        tableData[i].FeedBackTwo = false;
                                        tableData[i].FeedBackThree = false;
                                        tableData[i].FeedBackFour = false;
                                        tableData[i].FeedBackFive = false;

                                    }
                                    if (tableData[i].AvgFeedback == 1)
                                    {
                                        tableData[i].NoFeedBack = false;
                                        tableData[i].FeedBackOne = true;
                                        tableData[i].FeedBackTwo = false;
                                        tableData[i].FeedBackThree = false;
                                        tableData[i].FeedBackFour = false;
                                        tableData[i].FeedBackFive = false;

                                    }
                                    if (tableData[i].AvgFeedback == 2)
                                    {
                                        tableData[i].NoFeedBack = false;
                                        tableData[i].FeedBackOne = false;
                                        tableData[i].FeedBackTwo = true;
                                        tableData[i].FeedBackThree = false;
                                        tableData[i].FeedBackFour = false;
                                        tableData[i].FeedBackFive = false;

                                    }
                                    if (tableData[i].AvgFeedback == 3)
                                    {
                                        tableData[i].NoFeedBack = false;
                                        tableData[i].FeedBackOne = false;
                                        tableData[i].FeedBackTwo = false;
                                        tableData[i].FeedBackThree = true;
                                        tableData[i].FeedBackFour = false;
                                        tableData[i].FeedBackFive = false;
                                    }
                                    if (tableData[i].AvgFeedback == 4)
                                    {
                                        tableData[i].NoFeedBack = false;
                                        tableData[i].FeedBackOne = false;
                                        tableData[i].FeedBackTwo = false;
                                        tableData[i].FeedBackThree = false;
                                        tableData[i].FeedBackFour = true;
                                        tableData[i].FeedBackFive = false;
                                    }
                                    if (tableData[i].AvgFeedback == 5)
                                    {
                                        tableData[i].NoFeedBack = false;
                                        tableData[i].FeedBackOne = false;
                                        tableData[i].FeedBackTwo = false;
                                        tableData[i].FeedBackThree = false;
                                        tableData[i].FeedBackFour = false;
                                        tableData[i].FeedBackFive = true;
                                    }
                                }
                                else
                                {
                                    tableData[i].NoFeedBack = true;
                                    tableData[i].FeedBackOne = false;
                                    tableData[i].FeedBackTwo = false;
                                    tableData[i].FeedBackThree = false;
                                    tableData[i].FeedBackFour = false;
                                    tableData[i].FeedBackFive = false;
                                }
                            }
                            // Replaced with a new collection instead of refilled, so anything
                            // holding the old instance keeps its old contents.
                            APIConstants.CropSearchAdvisoryDetailsALLList = new ObservableCollection<CropAdvisoryDetails>(tableData);
                        }
                    }

                    #endregion
                    // Only the first rows are combined: with both levels present, the first block
                    // row also carries the first district row, and it is the only branch that sets
                    // BothBlockDistrict.
                    if (districtDashboardList.Any() && dashboardList.Any())
                    {

                        dashboardList[0].DummyBlockWiseWeatherData = dashboardList[0];
                        dashboardList[0].DistrictWiseWeatherData = districtDashboardList[0];
                        APIConstants.SearchDashBoardModalData = dashboardList[0];
                        APIConstants.BothBlockDistrict = true;
                    }
                    else if (dashboardList.Any())
                    {

                        dashboardList[0].DistrictWiseWeatherData = new DashboardModel { IsNoWeatherVisible = true };
                        dashboardList[0].DummyBlockWiseWeatherData = dashboardList[0];
                        APIConstants.SearchDashBoardModalData = dashboardList[0];
                    }
                    else if (districtDashboardList.Any())
                    {
                        // District-only result: the district row carries itself and a block
                        // placeholder.
                        districtDashboardList[0].DistrictWiseWeatherData = districtDashboardList[0];
                        districtDashboardList[0].DummyBlockWiseWeatherData = new DashboardModel { IsNoWeatherVisible = true };
                        APIConstants.SearchDashBoardModalData = districtDashboardList[0];

                        // Looks for the searched location among the saved ones using the state's
                        // key. Example: a Karnataka district row with AsdID 0 matches a saved
                        // entry with the same state, district and AsdID 0.
                        int fo;
                        if (districtDashboardList[0].StateID == (int)StateEnum.Karnataka || districtDashboardList[0].StateID == (int)StateEnum.UTTRAKHAND)
                        {
                            fo = APIConstants.LocationWeatherList.FindIndex(a => a.StateID == districtDashboardList[0].StateID && a.DistrictID == districtDashboardList[0].DistrictID && a.AsdID == districtDashboardList[0].AsdID);
                        }
                        else
                        {
                            fo = APIConstants.LocationWeatherList.FindIndex(a => a.StateID == districtDashboardList[0].StateID && a.DistrictID == districtDashboardList[0].DistrictID && a.BlockID == districtDashboardList[0].BlockID);
                        }


                        // A match switches to the saved-location view: search IDs are set, both
                        // not-added flags cleared, MasterPage opened, and the method returns
                        // before the final flag step.
                        if (fo >= 0)
                        {
                            APIConstants.BlockSearchID = districtDashboardList[0].BlockID;
                            APIConstants.DistrictSearchID = districtDashboardList[0].DistrictID;
                            APIConstants.StateSearchID = districtDashboardList[0].StateID;
                            APIConstants.IsNotAddedLocationCropsTapped = APIConstants.IsNotAddedLocationTapped = false;
                            Application.Current.MainPage = new MasterPage();
                            IsLoading = false;
                            return;
                        }

                    }
                }
                else
                {
                    // The offline path also reaches the no-data check below; with no rows and a
                    // cleared list, the no-data alert follows this one.
                    await Application.Current.MainPage.DisplayAlert("", AppResources.plsconnecttoInternet, AppResources.Okay);
                }
                // Nothing from either request: the user stays on the search page with both
                // not-added flags cleared.
                if (!isLocationFrameData && !APIConstants.CropSearchAdvisoryDetailsALLList.Any())
                {
                    await Application.Current.MainPage.DisplayAlert("", AppResources.nodatacur, AppResources.Okay);
                    APIConstants.IsNotAddedLocationCropsTapped = APIConstants.IsNotAddedLocationTapped = false;
                    IsLoading = false;
                    return;
                }
                // The crops flag is true when any advisory survived the filter.
                APIConstants.IsNotAddedLocationCropsTapped = (APIConstants.CropSearchAdvisoryDetailsALLList != null && APIConstants.CropSearchAdvisoryDetailsALLList.Any());
                // && binds tighter than ||, so the location flag is true when forecast rows exist
                // or the crops flag is already true.
                APIConstants.IsNotAddedLocationTapped = (weatherdetailsSelectedLocation.ObjWeatherForecastNextList != null && weatherdetailsSelectedLocation.ObjWeatherForecastNextList.Any() || APIConstants.IsNotAddedLocationCropsTapped);
                Application.Current.MainPage = new MasterPage();
            }
            catch (Exception ex)
            {
                // Any exception, including one from a null response, shows the generic error and
                // is logged; the page is not replaced.
                await Application.Current.MainPage.DisplayAlert("", AppResources.wentwrngmsg, AppResources.Okay);
                PridalorErrorLogging.Write(ex);
            }
            // Reached after the catch and after the normal path; the early returns above clear
            // IsLoading themselves.
            IsLoading = false;
        }
        #endregion
    }
}
