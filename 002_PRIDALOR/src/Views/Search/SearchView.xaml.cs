/*
 * Runs a location search page: the user picks a state, then a district, and gets a list of blocks
 * (or ASD areas for Karnataka and Uttarakhand) to open or add as a weather location. The
 * constructor starts the state request without awaiting it. Choosing a state stores its ID and
 * loads districts. Choosing a district stores its ID and loads blocks or ASDs, so each request
 * reads the ID fields set by the step before. A block is marked favourite when
 * APIConstants.LocationWeatherList already holds it; GetUserWeatherLocalDB builds that list from
 * the local database, after GetWeatherLocationDetails has refreshed forecasts. Tapping an entry
 * uses shared APIConstants flags to choose between resetting the root page, going back to a saved
 * location, or running the view model's weather command.
 */
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI.WebApiServices;
using PRIDALOR.ViewModels.Search;
using PRIDALOR.Views.BaseView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PRIDALOR.Resx;
using PRIDALOR.Models.EnumList;

namespace PRIDALOR.Views.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchView : BasePage
    {
        /// <summary>
        /// Names of the current picks. The picker handlers set the state and district names; the
        /// district name is cleared whenever a new state is chosen or no districts come back.
        /// </summary>
        public string SelectedGenderName = "";
        public string SelectedTitleName = "";
        public string SelectedLanguageName = "";
        public string SelectedStateName = "";
        public string SelectedDistrictName = "";
        public string SelectedBlockName = "";
        public string SelectedCountryName = "";
        /// <summary>
        /// Set from the constructor argument; together with APIConstants.IsFromAddDeleteSearchLoc
        /// it decides whether the constructor refreshes forecasts.
        /// </summary>
        public bool IsNotHomeScreen;  public string Latitude = "";
        /// <summary>
        /// Login rows read from the local database; GetWeatherLocationDetails sends the TypeOfRole
        /// of the first row as the request Id.
        /// </summary>
        List<UserLoginDetails> _Userlogindetails = new List<UserLoginDetails>();
        WeatherForcastModel weatherforcasedetails = new WeatherForcastModel();
        public string Longitude = "";
        public JArray JArrPhotoList = new JArray();
        /// <summary>
        /// Source that GetStationStateMasters deep-copies into ObjAllMasters.
        /// </summary>
        private AllMastersDataModel allMastersDataModel;
        /// <summary>
        /// Shared by every master loader; each one replaces it with its own API result, so it only
        /// holds the most recent list fetched.
        /// </summary>
        AllMastersDataModel ObjAllMasters = new AllMastersDataModel();
        /// <summary>
        /// Request parameters for the next loader: GetDistrictMasters reads SelectedStateID and the
        /// block and ASD loaders read SelectedDistrictID, so the picker handlers must set them
        /// before calling.
        /// </summary>
        public int SelectedStateID;
        public int SelectedDistrictID;
        public int SelectedBlockID;
        public int block;
        /// <summary>
        /// Forecast rows read from the local database; it can hold more than one row for the same
        /// state, district and block, and GetUserWeatherLocalDB keeps only the first.
        /// </summary>
        List<WeatherForecastLocation> UserLocationWeatherList = new List<WeatherForecastLocation>();
        /// <summary>
        /// Each master list is kept in step with its picker's Items by name, because the picker
        /// handlers map a selected index back to a list entry by matching the text.
        /// </summary>
        public ObservableCollection<ObjTitleMasterList> TitleMasterList
        {
            get; set;
        }
        public ObservableCollection<objGenderMasterList> GenderMasterList
        {
            get; set;
        }
        public ObservableCollection<ObjLanguageTypeMasterList> LanguageMasterList
        {
            get; set;
        }
        public ObservableCollection<objStateMasterList> StateMasterList
        {
            get; set;
        }
        public ObservableCollection<objDistrictMasterList> DistrictMasterList
        {
            get; set;
        }
        public ObservableCollection<ObjCountryCodeMasterList> CountryMasterList
        {
            get; set;
        }
        /// <summary>
        /// Result rows for the chosen district, holding either blocks or ASDs in the same shape;
        /// the view model receives a copy of it as BlockList.
        /// </summary>
        public ObservableCollection<objBlockMasterList> BlockMasterList
        {
            get; set;
        }
        public ObservableCollection<ObjAsdMasterList> ASDMasterList
        {
            get; set;
        }
        /// <summary>
        /// One card per saved location, built by GetUserWeatherLocalDB and also copied to
        /// APIConstants.LocationWeatherList for other pages and for the favourite checks.
        /// </summary>
        public ObservableCollection<DashboardModel> LocationWeatherList
        {
            get; set;
        }

        WebAPICommonResponse Response = new WebAPICommonResponse();

        /// <summary>
        /// Localised alert and button texts; the constructor fills some of them from AppResources.
        /// </summary>
        public string AlertMsg = "";
        public string LocationAlert = "";

        public string YesMsg = "";
        public string NoMsg = "";
        public string WrongMsg = "";
        public string DouwantCan = "";
        public string StateselAlert = "";
        public string DistrictselAlert = "";
        public string BlockseAlert = "";
        public string GenderAlert = "";
        public string LanguageAlert = "";
        public string MobileNoAlert = "";
        public string MobileNumTenAlert = "";
        public string TitleAlert = "";
        public string FirstNameAlert = "";
        public string SucessMsg = "";
        public string AddLocaSuc = "";
        public string OkayMsg = "";
        public string FailMsg = "";
        public string AddLocaFail = "";
        public string PlsCheIntMsg = "";
        public string RegSucAlert = "";
        public string RegFailAlert = "";
        public string CorrectDoB = "";
        public string FutureDob = "";
        public string SelectDOB = "";

        /// <summary>
        /// Binding context of the page; its BlockList feeds the result list, and its commands fetch
        /// the device location and the weather for a chosen place.
        /// </summary>
        readonly SearchViewModel searchViewModel;

        public SearchView(bool _isNotHomeScreen)
        {
            InitializeComponent();
            BottomTabBarVisible = false;
            NavigationBarVisible = false;
            searchViewModel = new SearchViewModel();
            BindingContext = searchViewModel;
            StateMasterList = new ObservableCollection<objStateMasterList>();
            DistrictMasterList = new ObservableCollection<objDistrictMasterList>();
            BlockMasterList = new ObservableCollection<objBlockMasterList>();
            ASDMasterList = new ObservableCollection<ObjAsdMasterList>();
            IsNotHomeScreen = _isNotHomeScreen;
            PlsCheIntMsg = AppResources.plsconnecttoInternet;
            WrongMsg = AppResources.wentwrngmsg;
            DouwantCan = AppResources.douwantcancel;
            StateselAlert = AppResources.plsstateselect;
            DistrictselAlert = AppResources.plsdistrictselect;
            BlockseAlert = AppResources.plsblockselect;
            TitleAlert = AppResources.plsseltitl;
            GenderAlert = AppResources.plsselgender;
            FirstNameAlert = AppResources.plsentfirsname;
            MobileNoAlert = AppResources.plsentmbnum;
            MobileNumTenAlert = AppResources.plsmbnum;
            LanguageAlert = AppResources.plssellang;                  
            RegSucAlert = AppResources.regdnsucs;

            // Shown at start because BlockMasterList is empty until a district has been chosen.
            nodataLbl.IsVisible = true;

            // Not awaited, so the constructor returns while the state request is still running;
            // GetMasterDataAsync clears IsLoading itself when the request ends.
            GetMasterDataAsync();

            // Forecasts are refreshed only when the page is opened away from the home screen and
            // the add or delete flag is set.
            if (IsNotHomeScreen && APIConstants.IsFromAddDeleteSearchLoc)
            {
                GetWeatherLocationDetails();
            }
        }
        /// <summary>
        /// Asks the web API for forecasts at the device's last known position, stores any rows it
        /// gets in the local database, and then rebuilds the cards from that database whatever the
        /// outcome of the request.
        /// </summary>
        private async Task<bool> GetWeatherLocationDetails()
        {
            IsLoading = true;
            bool res = false;
            try
            {
                _Userlogindetails = await UserinfoDbServices.GetUserLogindetails();
                // With no login rows the user is told weather is unavailable, but the cards are
                // still rebuilt from local data.
                if (_Userlogindetails != null && _Userlogindetails?.Any() == true)
                {
                    // When offline the request is skipped, and the cards below still come from the
                    // forecasts stored earlier.
                    if (Utils.CheckInternet())
                    {
                        weatherforcasedetails = new WeatherForcastModel();

                        string PostUrl = APIConstants.GetWeatherDetailsByLocation;

                        JObject Jweatherdetails = new JObject();

                        // The last known location can be null when the device has no cached fix;
                        // the request is then sent without coordinates.
                        Xamarin.Essentials.Location location = await Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync();
                        if (location != null)
                        {
                            Jweatherdetails.Add("Id", _Userlogindetails[0].TypeOfRole);
                            Jweatherdetails.Add("LanguageType", APIConstants.CurrentSelectedLang);
                            Jweatherdetails.Add("Latitude", location.Latitude);
                            Jweatherdetails.Add("Longitude", location.Longitude);
                            // Today's date goes in year-month-day form, so the request is tied to
                            // the current day.
                            Jweatherdetails.Add("RefreshDateTime", System.DateTime.Today.ToString("yyyy-MM-dd"));
                        }
                        else
                        {
                            Jweatherdetails.Add("Id", _Userlogindetails[0].TypeOfRole);
                            Jweatherdetails.Add("LanguageType", APIConstants.CurrentSelectedLang);
                            Jweatherdetails.Add("RefreshDateTime", System.DateTime.Today.ToString("yyyy-MM-dd"));
                        }
                        weatherforcasedetails = await WeatherApiServices.GetWeatherForastDetails(Jweatherdetails, PostUrl);
                        // Rows are written only when the response holds at least one forecast, so
                        // an empty reply leaves the stored forecasts as they are.
                        if (weatherforcasedetails != null && weatherforcasedetails.ObjWeatherForecastNextList.Any())
                        {
                            await UserinfoDbServices.InsertUserLocationWeather(weatherforcasedetails.ObjWeatherForecastNextList);
                        }
                    }
                }
                else
                {
                    await DisplayAlert("", AppResources.weather_not, AppResources.Okay);
                }

                // GetUserWeatherLocalDB is async void and is not awaited, so IsLoading below turns
                // false before the cards are finished.
                GetUserWeatherLocalDB();
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex, "D:\\Work\\Meghdoot\\Code\\PRIDALOR_APP\\PRIDALOR\\PRIDALOR\\Views\\Search\\SearchView.xaml.cs", "GetWeatherLocationDetails", 149, "");
            }
            IsLoading = false;
            return res;
        }
        /// <summary>
        /// Builds one DashboardModel per distinct state, district and block from the stored
        /// forecasts, choosing icons, colours and alert text for each, and publishes the result to
        /// LocationWeatherList and APIConstants.LocationWeatherList. Any exception, including bad
        /// alert JSON, is logged and leaves both lists as they were.
        /// </summary>
        public async void GetUserWeatherLocalDB()
        {
            try
            {
                UserLocationWeatherList = await UserinfoDbServices.GetUserLocationWeather();
                List<DashboardModel> lstDashBoard = new List<DashboardModel>();
                foreach (var item in UserLocationWeatherList)
                {
                    // The first stored row for a state, district and block wins. For example, two
                    // rows that both have state 1, district 5 and block 9 produce one card, built
                    // from the earlier row.
                    if (lstDashBoard.FirstOrDefault(a => a.StateID == item.StateID && a.DistrictID == item.DistrictID && a.BlockID == item.BlockID) == null)
                    {
                        DashboardModel dashboardModel = new DashboardModel();
                        dashboardModel.StateID = item.StateID;
                        dashboardModel.DistrictID = item.DistrictID;
                        dashboardModel.DistrictName = item.DistrictName;
                        dashboardModel.BlockID = item.BlockID;
                        dashboardModel.AsdID = item.AsdID;
                        dashboardModel.WeatherForecastID = item.WeatherForecastID;
                        dashboardModel.IsGuideVisible = true;
                        // Net effect of these two lines: PlaceName is BlockName when that is
                        // non-empty and DistrictName otherwise. For example, an empty block with
                        // district "X" gives "X".
                        string placeName = string.IsNullOrEmpty(item.BlockName) ? item.AsdName : item.BlockName;
                        dashboardModel.PlaceName = string.IsNullOrEmpty(item.BlockName) ? item.DistrictName : placeName;
                        // The tab label reads ASD for the two states that use ASD areas and block
                        // for all other states.
                        dashboardModel.BlockAsdTab = (item.StateID == (int)StateEnum.Karnataka || item.StateID == (int)StateEnum.UTTRAKHAND) ? AppResources.asd : AppResources.block;
                        dashboardModel.StateName = item.StateName;
                        dashboardModel.BlockName = item.BlockName;
                        dashboardModel.IsCurrentLocation = item.IsCurrentLocation;
                        // TrimEnd strips every trailing 'C' and space, so "32 C" and "32C" both
                        // become "32". An empty or null value shows "--".
                        dashboardModel.MinTemp = !string.IsNullOrEmpty(item.TempMin) ? item.TempMin.TrimEnd('C', ' ') : "--";
                        dashboardModel.MaxTemp = !string.IsNullOrEmpty(item.TempMax) ? item.TempMax.TrimEnd('C', ' ') : "--";
                        string humidityI = !string.IsNullOrEmpty(item.HumidityI) ? item.HumidityI : "--";
                        string humidityII = !string.IsNullOrEmpty(item.HumidityII) ? item.HumidityII : "--";
                        // The second humidity reading is shown first; HumidityI "80" and
                        // HumidityII "45" give "45 | 80".
                        dashboardModel.Humidity = humidityII + " | " + humidityI;
                        dashboardModel.WindSpeed = !string.IsNullOrEmpty(item.WindSpeed) ? item.WindSpeed : "--";
                        dashboardModel.RainFall = !string.IsNullOrEmpty(item.Rainfall) ? item.Rainfall : "--";
                        dashboardModel.Date = !string.IsNullOrEmpty(item.ForeCastDate_Lang) ? item.ForeCastDate_Lang : "--";
                        dashboardModel.WeatherType = !string.IsNullOrEmpty(item.Cloud) ? item.Cloud : "--";

                        // The stored direction value is turned into text first, and the arrow
                        // angle is then derived from that text, not from the raw value.
                        string windDirection = Utils.GetWindDirection(item.WindDirections);
                        dashboardModel.WindDirection = windDirection;
                        dashboardModel.WindDirectionAngle = Utils.GetWindDirectionAngle(windDirection);

                        var cloudCover = item.CloudCover;
                        // Picks the sky image from CloudCover: 0 gives clear, 1–2 mainly clear,
                        // 3–4 partly cloudy, 5–7 generally cloudy, and any other value, negative
                        // ones included, gives cloudy.
                        switch (cloudCover)
                        {
                            case 0:
                                dashboardModel.CloudImage = "Clearsky_new";
                                break;
                            case 1:
                            case 2:
                                dashboardModel.CloudImage = "Mainly_Clear";
                                break;
                            case 3:
                            case 4:
                                dashboardModel.CloudImage = "Partly_Cloudy";
                                break;
                            case 5:
                            case 6:
                            case 7:
                                dashboardModel.CloudImage = "generally_cloudy";
                                break;
                            default:
                                dashboardModel.CloudImage = "Cloudy";
                                break;
                        }

                        // Only a cover of 3 or 4 uses the white icon set and white text; every
                        // other cover uses the other icon set with dark text (RGB 34, 60, 103).
                        if (item.CloudCover == 3 || item.CloudCover == 4)
                        {
                            dashboardModel.RainFallImage = "ic_rainfall";
                            dashboardModel.HumidityImage = "ic_humidity";
                            dashboardModel.WindSpeedImage = "ic_windspeed";
                            dashboardModel.WindDirectionImage = "wind_direction_wh";
                            dashboardModel.TempImage = "temp_wh";
                            dashboardModel.TextColor = Color.FromRgb(255, 255, 255);

                        }
                        else
                        {
                            dashboardModel.RainFallImage = "ic_pastRainfall";
                            dashboardModel.HumidityImage = "ic_pastHumidity";
                            dashboardModel.WindSpeedImage = "ic_pastWindSpeed";
                            dashboardModel.WindDirectionImage = "east";
                            dashboardModel.TempImage = "temp_blue";
                            dashboardModel.TextColor = Color.FromRgb(34, 60, 103);
                        }

                        // AlertObject holds a JSON array of WarningAlert. Malformed JSON throws
                        // here and ends the whole loop in the catch block.
                        if (!string.IsNullOrEmpty(item.AlertObject))
                        {
                            List<WarningAlert> jArrplantprotectionList = JsonConvert.DeserializeObject<List<WarningAlert>>(item.AlertObject);
                            dashboardModel.WarningAlert = jArrplantprotectionList;
                        }

                        // The colour comes from the first alert, and the message joins the first
                        // two alerts with a newline. Three alerts therefore show only the first
                        // two messages, and the null fallback applies only when there is a single
                        // alert.
                        if (dashboardModel.WarningAlert?.Count > 0)
                        {
                            dashboardModel.ColorCode = dashboardModel.WarningAlert[0].ColorCode;
                            dashboardModel.WarningMessage = (dashboardModel.WarningAlert.Count > 1) ?
                                                            (dashboardModel.WarningAlert[0].WarningMessage + "\n" +
                                                            dashboardModel.WarningAlert[1]?.WarningMessage) :
                                                            dashboardModel.WarningAlert[0].WarningMessage ?? "";
                            dashboardModel.AlertStackHeight = new Thickness(5);
                            dashboardModel.IsAlertExist = true;
                        }
                        else
                        {
                            // With no alerts, a zero thickness collapses the alert strip and the
                            // colour falls back to black.
                            dashboardModel.ColorCode = "#000000";
                            dashboardModel.WarningMessage = string.Empty;
                            dashboardModel.AlertStackHeight = new Thickness(0);
                            dashboardModel.IsAlertExist = false;
                        }
                        lstDashBoard.Add(dashboardModel);
                    }
                }
                LocationWeatherList = new ObservableCollection<DashboardModel>(lstDashBoard);
                // Copied to shared state so that GetBlockMasters, GetASDMasters and the tap
                // handler can find saved locations.
                APIConstants.LocationWeatherList = LocationWeatherList.ToList();
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex, "D:\\Work\\Meghdoot\\Code\\PRIDALOR_APP\\PRIDALOR\\PRIDALOR\\Views\\Search\\SearchView.xaml.cs", "GetUserWeatherLocalDB", 292, "");
            }
        }
        /// <summary>
        /// Maps the picked text back to DistrictMasterList by name and uses the first match. That
        /// district's StateID then decides whether ASDs or blocks are loaded. SelectedIndex is -1
        /// after the picker Items are cleared, and nothing is loaded then.
        /// </summary>
        async void cpic_district_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cpic_district.SelectedIndex != -1)
            {
                int selectedIndex = cpic_district.SelectedIndex;
                string selectedDistrictName = cpic_district.Items[selectedIndex];
                foreach (objDistrictMasterList item in DistrictMasterList)
                {
                    if (item.DistrictName == selectedDistrictName)
                    {
                        SelectedDistrictID = item.DistrictID;
                        SelectedDistrictName = item.DistrictName;

                        if (item.StateID == (int)StateEnum.Karnataka || item.StateID == (int)StateEnum.UTTRAKHAND)
                        {
                            await GetASDMasters();
                        }
                        else
                        {
                            await GetBlockMasters();
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// The district choice is reset before any state lookup. The district controls stay hidden
        /// until GetDistrictMasters finds districts and shows them again.
        /// </summary>
        async void cpic_state_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectedDistrictID = 0;
            SelectedDistrictName = "";
            if (cpic_state.SelectedIndex != -1)
            {
                int selectedIndex = cpic_state.SelectedIndex;
                // The state is found by its display name, so the picker Items and StateMasterList
                // must hold the same names.
                string selectedStateName = cpic_state.Items[selectedIndex];
                districtGrid.IsVisible = false;
                cpic_district.IsVisible = false;
                foreach (objStateMasterList item in StateMasterList)
                {
                    if (item.StateName == selectedStateName)
                    {
                        SelectedStateID = item.StateID;
                        SelectedStateName = item.StateName;
                        await GetDistrictMasters();
                        break;
                    }
                }
            }
        }

        // Get All Masters
        private async Task GetMasterDataAsync()
        {
            IsLoading = true;
            bool State = await GetStateMasters();

            if (State || !State)
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Fills the state picker and StateMasterList from a deep copy of allMastersDataModel
        /// rather than from a web call. It returns true only when that copy holds at least one
        /// state, and any exception is logged and gives false.
        /// </summary>
        public async Task<bool> GetStationStateMasters()
        {
            bool result = false;
            try
            {
                ObjAllMasters = new AllMastersDataModel();
                string PostUrl = APIConstants.GetStateMasterList;
                JObject JobjPostList = new JObject();
                JobjPostList.Add("StateID", 0);
                JobjPostList.Add("LanguageType", APIConstants.CurrentSelectedLang);
                JobjPostList.Add("RefreshDateTime", APIConstants.CurrentDateTime);
                Utils.DeepCopy(allMastersDataModel, ref ObjAllMasters);
                if (ObjAllMasters != null && ObjAllMasters.ObjStateMasterList != null && ObjAllMasters.ObjStateMasterList.Any())
                {
                    result = true;
                    cpic_state.Items.Clear();
                    // Entries are removed from a snapshot, because removing items from a
                    // collection while enumerating it throws.
                    var StateList = StateMasterList.ToList();
                    foreach (var Waterdata in StateList)
                    {
                        StateMasterList.Remove(Waterdata);
                    }
                    foreach (var itemStateList in ObjAllMasters.ObjStateMasterList)
                    {
                        cpic_state.IsEnabled = true;
                        cpic_state.Items.Add(itemStateList.StateName);
                        StateMasterList.Add(itemStateList);
                    }
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex, "D:\\Work\\Meghdoot\\Code\\PRIDALOR_APP\\PRIDALOR\\PRIDALOR\\Views\\Search\\SearchView.xaml.cs", "GetStationStateMasters", 400, "");
            }
            return result;
        }
        /// <summary>
        /// Requests every state (ID 0) and refills the picker and StateMasterList in the same
        /// order. It returns true when the response has any state; exceptions are swallowed and
        /// give false.
        /// </summary>
        public async Task<bool> GetStateMasters()
        {
            bool result = false;
            try
            {
                ObjAllMasters = new AllMastersDataModel();
                string PostUrl = APIConstants.GetStateMasterList;
                JObject JobjPostList = new JObject();
                JobjPostList.Add("StateID", 0);
                JobjPostList.Add("LanguageType", APIConstants.CurrentSelectedLang);
                JobjPostList.Add("RefreshDateTime", "2019-01-01");
                JobjPostList.Add("ScientistID", 0);
                var result1 = await UserinfoApiServices.GetStateMastersAPI(JobjPostList, PostUrl);
                ObjAllMasters = result1;
                if (ObjAllMasters != null && ObjAllMasters.ObjStateMasterList != null && ObjAllMasters.ObjStateMasterList.Any())
                {
                    result = true;
                    cpic_state.Items.Clear();
                    var StateList = StateMasterList.ToList();
                    foreach (var Waterdata in StateList)
                    {
                        StateMasterList.Remove(Waterdata);
                    }
                    foreach (var itemStateList in ObjAllMasters.ObjStateMasterList)
                    {
                        // Entries with StateID 37 are left out of both the picker and
                        // StateMasterList, so the two stay aligned by name.
                        if (itemStateList.StateID != 37)
                        {
                            cpic_state.IsEnabled = true;
                            cpic_state.Items.Add(itemStateList.StateName);
                            StateMasterList.Add(itemStateList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message.ToString();
            }

            return result;
        }
        /// <summary>
        /// Loads the districts of SelectedStateID and shows the district controls when at least one
        /// is found. Otherwise it empties the district list and resets the district choice. The
        /// loading indicator is cleared in finally on every path.
        /// </summary>
        public async Task<bool> GetDistrictMasters()
        {
            bool result = false;
            IsLoading = true;
            try
            {
                ObjAllMasters = new AllMastersDataModel();
                string PostUrl = APIConstants.GetDistrictMasterList;
                JObject JobjPostList = new JObject();
                JobjPostList.Add("StateID", SelectedStateID);
                JobjPostList.Add("ScientistID", 0);
                JobjPostList.Add("LanguageType", APIConstants.CurrentSelectedLang);
                JobjPostList.Add("RefreshDateTime", "2019-01-01");
                var result1 = await UserinfoApiServices.GetDistrictMastersAPI(JobjPostList, PostUrl);
                ObjAllMasters = result1;
                // The response is also filtered on the client side. For example, with
                // SelectedStateID 3, rows for states 3 and 4 come down and only those of state 3
                // are kept.
                if (ObjAllMasters != null && ObjAllMasters.ObjDistrictMasterList != null)
                    ObjAllMasters.ObjDistrictMasterList = ObjAllMasters.ObjDistrictMasterList.Where(O => O.StateID == SelectedStateID).ToList();
                if (ObjAllMasters != null && ObjAllMasters.ObjDistrictMasterList != null && ObjAllMasters.ObjDistrictMasterList.Any())
                {
                    result = true;
                    districtGrid.IsVisible = true;
                    cpic_district.IsVisible = true;
                    cpic_district.Items.Clear();
                    // Old block results are dropped so that a new state does not show the previous
                    // district's blocks.
                    searchViewModel.BlockList = null;
                    var StateList = DistrictMasterList.ToList();
                    foreach (var Waterdata in StateList)
                    {
                        DistrictMasterList.Remove(Waterdata);
                    }
                    foreach (var itemDistrictList in ObjAllMasters.ObjDistrictMasterList)
                    {
                        cpic_district.IsEnabled = true;
                        cpic_district.Items.Add(itemDistrictList.DistrictName);
                        DistrictMasterList.Add(itemDistrictList);
                    }
                }
                else
                {
                    cpic_district.Items.Clear();
                    var DistrictLists = DistrictMasterList.ToList();
                    foreach (var Waterdata in DistrictLists)
                    {
                        DistrictMasterList.Remove(Waterdata);
                    }
                    SelectedDistrictID = 0;
                    SelectedDistrictName = "";
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex, "D:\\Work\\Meghdoot\\Code\\PRIDALOR_APP\\PRIDALOR\\PRIDALOR\\Views\\Search\\SearchView.xaml.cs", "GetDistrictMasters", 512, "");
            }
            finally
            {
                IsLoading = false;
            }
            return result;
        }
        /// <summary>
        /// Loads the blocks of SelectedDistrictID and copies each one into a new objBlockMasterList
        /// tagged with the selected state and district. It then hands a copy of the list to the
        /// view model and shows the no-data label when the list is empty.
        /// </summary>
        public async Task<bool> GetBlockMasters()
        {
            bool result = false;
            IsLoading = true;
            try
            {
                ObjAllMasters = new AllMastersDataModel();
                string PostUrl = APIConstants.GetBlockMasterList;
                JObject JobjPostList = new JObject();
                JobjPostList.Add("DistrictID", SelectedDistrictID);
                JobjPostList.Add("ScientistID", 0);
                JobjPostList.Add("LanguageType", APIConstants.CurrentSelectedLang);
                JobjPostList.Add("RefreshDateTime", "2018-01-01");
                var result1 = await UserinfoApiServices.GetBlockMastersAPI(JobjPostList, PostUrl);
                ObjAllMasters = result1;
                // Keeps only rows of the selected district, in case the response holds rows for
                // other districts.
                if (ObjAllMasters != null && ObjAllMasters.ObjBlockMasterList != null)
                    ObjAllMasters.ObjBlockMasterList = ObjAllMasters.ObjBlockMasterList.Where(O => O.DistrictID == SelectedDistrictID).ToList();
                if (ObjAllMasters != null && ObjAllMasters.ObjBlockMasterList != null && ObjAllMasters.ObjBlockMasterList.Any())
                {
                    result = true;                    
                    var BlockList = BlockMasterList.ToList();
                    foreach (var Waterdata in BlockList)
                    {
                        BlockMasterList.Remove(Waterdata);
                    }
                    foreach (var itemblockList in ObjAllMasters.ObjBlockMasterList)
                    {
                        objBlockMasterList ObjBlock = new objBlockMasterList();
                        // A block counts as favourite when any saved card has the same BlockID,
                        // whatever its state or district.
                        bool isContains = APIConstants.LocationWeatherList.Any(a => a.BlockID == itemblockList.BlockID);
                        ObjBlock.Favourite = isContains;
                        ObjBlock.BlockName = itemblockList.BlockName;
                        ObjBlock.StateId = SelectedStateID;
                        ObjBlock.BlockID = itemblockList.BlockID;
                        ObjBlock.DistrictID = SelectedDistrictID;
                        BlockMasterList.Add(ObjBlock);
                    }
                }
                else
                {
                    var BlockList = BlockMasterList.ToList();
                    foreach (var Waterdata in BlockList)
                    {
                        BlockMasterList.Remove(Waterdata);
                    }
                    // When no blocks are found the block choice is reset along with the list.
                    SelectedBlockID = 0;
                    SelectedBlockName = "";
                    var BlockList1 = BlockMasterList.ToList();
                    foreach (var Waterdata in BlockList1)
                    {
                        BlockMasterList.Remove(Waterdata);
                    }
                }
                // The view model gets a new collection each time, so later edits to
                // BlockMasterList do not show until the next load.
                searchViewModel.BlockList = new ObservableCollection<objBlockMasterList>(BlockMasterList);
                nodataLbl.IsVisible = BlockMasterList != null && BlockMasterList != null && BlockMasterList.Any() ? false : true;
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex, "D:\\Work\\Meghdoot\\Code\\PRIDALOR_APP\\PRIDALOR\\PRIDALOR\\Views\\Search\\SearchView.xaml.cs", "GetBlockMasters", 589, "");
            }
            finally
            {
                IsLoading = false;
            }

            return result;
        }
        /// <summary>
        /// Loads the ASD areas of SelectedDistrictID and stores each one in the block row shape,
        /// with AsdID as BlockID and AsdName as BlockName. This lets the same list and tap handler
        /// serve both kinds.
        /// </summary>
        public async Task<bool> GetASDMasters()
        {
            bool result = false;
            IsLoading = true;
            try
            {
                ObjAllMasters = new AllMastersDataModel();
                string PostUrl = APIConstants.GetASDMasterList;
                JObject JobjPostList = new JObject();
                JobjPostList.Add("DistrictID", SelectedDistrictID);
                JobjPostList.Add("ScientistID", 0);
                JobjPostList.Add("LanguageType", APIConstants.CurrentSelectedLang);
                JobjPostList.Add("RefreshDateTime", "2018-01-01");
                var result1 = await UserinfoApiServices.GetASDMastersAPI(JobjPostList, PostUrl);
                ObjAllMasters = result1;
                if (ObjAllMasters != null && ObjAllMasters.ObjAsdMasterList != null)
                    ObjAllMasters.ObjAsdMasterList = ObjAllMasters.ObjAsdMasterList.Where(O => O.DistrictID == SelectedDistrictID).ToList();
                if (ObjAllMasters != null && ObjAllMasters.ObjAsdMasterList != null && ObjAllMasters.ObjAsdMasterList.Any())
                {
                    result = true;
                    var BlockList = BlockMasterList.ToList();
                    foreach (var Waterdata in BlockList)
                    {
                        BlockMasterList.Remove(Waterdata);
                    }
                    foreach (var itemblockList in ObjAllMasters.ObjAsdMasterList)
                    {
                        objBlockMasterList ObjBlock = new objBlockMasterList();
                        // Favourite status for ASDs is matched against the cards' AsdID, not their
                        // BlockID.
                        bool isContains = APIConstants.LocationWeatherList.Any(a => a.AsdID == itemblockList.AsdID);
                        ObjBlock.Favourite = isContains;
                        ObjBlock.BlockName = itemblockList.AsdName;
                        ObjBlock.StateId = SelectedStateID;
                        ObjBlock.BlockID = itemblockList.AsdID;
                        ObjBlock.DistrictID = SelectedDistrictID;
                        BlockMasterList.Add(ObjBlock);
                    }
                }
                else
                {
                    var BlockList = BlockMasterList.ToList();
                    foreach (var Waterdata in BlockList)
                    {
                        BlockMasterList.Remove(Waterdata);
                    }
                    SelectedBlockID = 0;
                    SelectedBlockName = "";
                    BlockMasterList.Clear();
                }
                searchViewModel.BlockList = new ObservableCollection<objBlockMasterList>(BlockMasterList);
                // ASDMasterList is created in the constructor, so the label depends only on
                // whether BlockMasterList is empty.
                nodataLbl.IsVisible = BlockMasterList != null && ASDMasterList != null && BlockMasterList.Any() ? false : true;
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex, "D:\\Work\\Meghdoot\\Code\\PRIDALOR_APP\\PRIDALOR\\PRIDALOR\\Views\\Search\\SearchView.xaml.cs", "GetASDMasters", 660, "");
            }
            finally
            {
                IsLoading = false;
            }
            return result;
        }
        /// <summary>
        /// Tapping the frame focuses the hidden picker, which opens its choice list.
        /// </summary>
        void StateFramClicked(object sender, System.EventArgs e)
        {
            cpic_state.Focus();
        }
        void DistrictFrame_Clicked(object sender, System.EventArgs e)
        {
            cpic_district.Focus();
        }
        async void CurrentLocationStk_Tapped(object sender, System.EventArgs e)
        {
            // IsLoading is reset as soon as Execute returns, whatever the command still has
            // running.
            IsLoading = true;
            searchViewModel.GetUserLocationCommand.Execute(null);
            IsLoading = false;
        }
        /// <summary>
        /// Handles three cases for a tapped row. A saved row opened in add or delete mode stores
        /// the IDs and replaces the root page with MasterPage. Any other saved row records its card
        /// position and goes back. A new row stores the IDs and runs the view model's weather
        /// command.
        /// </summary>
        async void lv_favAdvlist_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var ObjDetails = e.Item as objBlockMasterList;
            
            // The flag is cleared first so that the new root page does not see add or delete mode
            // again.
            if (ObjDetails.Favourite == true && APIConstants.IsFromAddDeleteSearchLoc == true)
            {
                APIConstants.IsFromAddDeleteSearchLoc = false;
                APIConstants.BlockSearchID = ObjDetails.BlockID;
                APIConstants.DistrictSearchID = ObjDetails.DistrictID;
                APIConstants.StateSearchID = ObjDetails.StateId;
                Application.Current.MainPage = new MasterPage();
            }
            else if (ObjDetails.Favourite == true)
            {
                // For ASD states the row's BlockID holds the AsdID, so the card is matched on
                // AsdID. FindIndex gives -1 when no card matches.
                if (ObjDetails.StateId == (int)StateEnum.Karnataka || ObjDetails.StateId == (int)StateEnum.UTTRAKHAND)
                {
                    APIConstants.Position = APIConstants.LocationWeatherList.FindIndex(a => a.AsdID == ObjDetails.BlockID);
                }
                else
                {
                    APIConstants.Position = APIConstants.LocationWeatherList.FindIndex(a => a.BlockID == ObjDetails.BlockID);
                }
                await Navigation.PopAsync();
            }
            else
            {
                // The chosen IDs go into shared state before the command runs, on the main thread,
                // with the row as its parameter.
                APIConstants.BlockSearchID = ObjDetails.BlockID;
                APIConstants.DistrictSearchID = ObjDetails.DistrictID;
                APIConstants.StateSearchID = ObjDetails.StateId;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    searchViewModel.GetWeatherAndCropsDataCommand.Execute(ObjDetails);
                });
                APIConstants.IsFromAddDeleteSearchLoc = false;
            }
        }

        /// <summary>
        /// Goes back to the previous page on the navigation stack.
        /// </summary>
        async void GoBackTapped(object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
        }
    }
}
