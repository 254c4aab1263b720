/*
 * Builds a swipeable carousel of weather cards, one per saved location, with separate district and
 * block/ASD tabs on each card. DataBinding calls GetWeatherLocationDetails, which posts a forecast
 * request (with the last known coordinates when available) and stores the returned rows through
 * UserinfoDbServices. GetUserWeatherLocalDB then reads the stored rows back, turns each into a
 * DashboardModel, pairs district rows with block/ASD rows and hands the ordered list to the
 * carousel. Other pages steer the page through static APIConstants flags and search IDs, which the
 * page reads and then resets. Carousel selection writes the current district, block and ASD IDs
 * back to APIConstants.
 */
using Xamarin.Forms.Xaml;
using PRIDALOR.PCLUtils;
using System.Threading.Tasks;
using PRIDALOR.Models;
using PRIDALOR.Services.WebAPI.WebApiServices;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.DataBase.DBServices;
using Xamarin.Forms;
using PRIDALOR.Views.Search;
using PRIDALOR.Models.EnumList;
using System.Linq;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Essentials;
using PRIDALOR.Dependencies;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using PRIDALOR.Views.BaseView;
using System.ComponentModel;
using System.Windows.Input;

namespace PRIDALOR.Views
{
    public partial class DashboardPage : BasePage,INotifyPropertyChanged
    {
        /// <summary>
        /// Set by the constructor, so it refers to the most recently constructed dashboard.
        /// </summary>
        public static DashboardPage Instance;
        /// <summary>
        /// Set only after RegisterToken completes, so the token is posted at most once per page
        /// instance; an empty token or a thrown call leaves it false for a retry.
        /// </summary>
        private bool fcmTokenRegistered = false;
        /// <summary>
        /// Incremented just before each DataBinding call; DataBinding fetches from the network only
        /// while this equals 1.
        /// </summary>
        int executionCount;
        int _carouselPosition = 0;

        /// <summary>
        /// Ordered card list; GetUserWeatherLocalDB also assigns it straight to
        /// carousel_view.ItemsSource after rebuilding it.
        /// </summary>
        private ObservableCollection<DashboardModel> LocationWeatherList
        {
            get
            {
                return _locationWeatherList;
            }
            set
            {
                _locationWeatherList = value;
                OnPropertyChanged(nameof(LocationWeatherList));
            }
        }

        private ObservableCollection<DashboardModel> TotalLocationWeatherList
        {
            get
            {
                return _totallocationWeatherList;
            }
            set
            {
                _totallocationWeatherList = value;
                OnPropertyChanged(nameof(TotalLocationWeatherList));
            }
        }

        /// <summary>
        /// District-level rows (no block or ASD), at most one per state and district pair.
        /// </summary>
        private ObservableCollection<DashboardModel> DistrictLocationWeatherList
        {
            get
            {
                return _districtLocationWeatherList;
            }
            set
            {
                _districtLocationWeatherList = value;
                OnPropertyChanged(nameof(DistrictLocationWeatherList));
            }
        }

        public int CarouselPosition
        {
            get
            {
                return _carouselPosition;
            }
            set
            {
                _carouselPosition = value;
                OnPropertyChanged(nameof(CarouselPosition));
            }
        }

        /// <summary>
        /// Each read creates a new Command; the tapped card's DashboardModel arrives as the command
        /// parameter and is passed to DistrictTabTap.
        /// </summary>
        public ICommand DistrictTappedCommand
        {
            get
            {
                return new Command<DashboardModel>(data =>
                {
                    DistrictTabTap(data);
                });
            }
        }

        /// <summary>
        /// Same pattern as DistrictTappedCommand, forwarding the tapped card to BlockTapped.
        /// </summary>
        public ICommand BlockTappedCommand
        {
            get
            {
                return new Command<DashboardModel>(data =>
                {
                    BlockTapped(data);
                });
            }
        }

        public DashboardPage()
        {
            try
            {
                InitializeComponent();
                // Makes XAML bindings resolve against this page's own properties and commands.
                BindingContext = this;
                Instance = this;

                // Header title, icons and commands are set before any data loads.
                IntializeCommanData();
                // When returning from an add/delete/search flow, OnAppearing checks the same flag
                // and runs DataBinding, so the constructor skips it to avoid a second load.
                if (!APIConstants.IsFromAddDeleteSearchLoc)
                {
                    // Raises the count to 1, so this first DataBinding call performs the network
                    // fetch.
                    executionCount += 1;
                    DataBinding();
                }

                // The discarded task runs without being awaited, so exceptions raised inside
                // GetNotifications after its first await do not reach the catch below.
                _ = Task.WhenAll(GetNotifications());

                DependencyService.Get<INotificationPermission>()?.AskForPermission();
				// Also not awaited; registration finishes after the constructor returns.
				_ = RegisterFCMToken();
            }
            catch (Exception ex)
            {
                // Clears the loading indicator so a failed construction does not leave it showing.
                IsLoading = false;
                PridalorErrorLogging.Write(ex);
            }
        }          

        /// <summary>
        /// Login rows from the local database; the first row's TypeOfRole is sent as the request
        /// Id.
        /// </summary>
        List<UserLoginDetails> _Userlogindetails = new List<UserLoginDetails>();

        WeatherForcastModel weatherforcasedetails = new WeatherForcastModel();
        public List<ObjWeatherForecastList> ObjWeatherForecastFinalList = new List<ObjWeatherForecastList>();
        NotificationsDetailsModel NotificationsDetailsApi = new NotificationsDetailsModel();

        /// <summary>
        /// Rows read back from the local database; their count is published as
        /// APIConstants.weatherLocationCount.
        /// </summary>
        List<WeatherForecastLocation> UserLocationWeatherList = new List<WeatherForecastLocation>();

        CropAdvisoryDetailsModel CropAdvisoryDetailsApi = new CropAdvisoryDetailsModel();
        List<CropAdvisoryDetails> CropAdvisoryList = new List<CropAdvisoryDetails>();

        ObservableCollection<DashboardModel> _locationWeatherList = new ObservableCollection<DashboardModel>();
        ObservableCollection<DashboardModel> _totallocationWeatherList = new ObservableCollection<DashboardModel>();
        ObservableCollection<DashboardModel> _districtLocationWeatherList = new ObservableCollection<DashboardModel>();

        /// <summary>
        /// Publishes the newly shown card's index and its district, block and ASD IDs to
        /// APIConstants; when SelectedItem is null only the index is updated.
        /// </summary>
        void Carousel_PositionSelected(object sender, PositionSelectedEventArgs e)
        {
            APIConstants.CurrenLocationPosition = e.NewValue;
            if (carousel_view.SelectedItem != null)
            {
                var obj = carousel_view.SelectedItem as DashboardModel;
                APIConstants.PositionDistrictID = obj.DistrictID;
                APIConstants.PositionBlockID = obj.BlockID;
                APIConstants.PositionAsdId = obj.AsdID;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // Widths of 180 or less skip the custom carousel layout and go straight to the base
            // layout.
            if (width > 180)
            {
                double carouselHeight;

                if (Device.RuntimePlatform == Device.iOS)
                {
                    if (height > 800)
                    {
                        // On iOS the carousel gives up a share of the height that grows with
                        // screen height, e.g. height 896 gives 896 * 23 / 100 = 206.08, so the
                        // carousel is 689.92 tall.
                        var percentageOfHeight = (Math.Round(height) * 23) / 100;
                        carouselHeight = height - percentageOfHeight;
                    }
                    else if (height > 700)
                    {
                        // For example, height 736 gives 736 * 18 / 100 = 132.48 and a carousel
                        // 603.52 tall.
                        var percentageOfHeight = (Math.Round(height) * 18) / 100;
                        carouselHeight = height - percentageOfHeight;
                    }
                    else
                    {
                        // For example, height 667 gives 667 * 11 / 100 = 73.37 and a carousel
                        // 593.63 tall.
                        var percentageOfHeight = (Math.Round(height) * 11) / 100;
                        carouselHeight = height - percentageOfHeight;
                    }
                }
                else
                {
                    // Other platforms subtract a fixed 110, e.g. height 800 gives a carousel 690
                    // tall.
                    carouselHeight = height - 110;
                }

                // Places the carousel at the top-left at full width before the base layout runs.
                carousel_view.Layout(new Rectangle(0, 0, width, carouselHeight));
            }
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// Reruns the sizing logic whenever any carousel property changes, taking the size from
        /// Application.Current.MainPage rather than from the event.
        /// </summary>
        private void ProductCarouselView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var width = Application.Current.MainPage.Width;
            var height = Application.Current.MainPage.Height;

            OnSizeAllocated(width, height);
        }

        protected override async void OnAppearing()
        {
            try
            {
                TabIndexValue = 0;
                base.OnAppearing();
                ChangeGesture(true);
                // Position is a one-shot request from another page; resetting it to -1 stops it
                // from being applied again on the next appearance.
                if (APIConstants.Position >= 0)
                {
                    carousel_view.Position = APIConstants.Position;
                    APIConstants.Position = -1;
                }

                // The "AdviFavFeed" marker reloads advisories from the local database; clearing it
                // makes the reload happen only once per request.
                if (APIConstants.FromAdvisory == "AdviFavFeed")
                {
                    IsLoading = true;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        GetAdvisoryLocalDB();
                    });
                    APIConstants.FromAdvisory = "";
                    IsLoading = false;
                }

                // Returning from an add/delete/search flow rebuilds the cards. If the constructor
                // already ran DataBinding, the count becomes 2 and the network fetch is skipped;
                // if the constructor skipped it, the count becomes 1 and the fetch runs.
                if (APIConstants.IsFromAddLoc || APIConstants.IsFromAddDeleteSearchLoc)
                {
                    executionCount += 1;
                    // DataBinding is async void and isn't awaited, so the lines below run as soon
                    // as it reaches its first await.
                    DataBinding();
                    if (APIConstants.IsFromAddLoc)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            var newdata = LocationWeatherList.LastOrDefault();
                            if (newdata != null)
                            {
                                // A newly added location is expected to be the last card; if that
                                // last card is the current location, the index steps back one
                                // more. With 5 cards that gives 3 in that case and 4 otherwise.
                                SetCarouselIndex(LocationWeatherList.Count - (newdata.IsCurrentLocation ? 2 : 1));
                            }

                        });
                    }
                    // Both flags are cleared so the next appearance does not rebuild again.
                    APIConstants.IsFromAddLoc = false;
                    APIConstants.IsFromAddDeleteSearchLoc = false;
                }

                // A set Navigate flag skips the notification refresh once and is consumed here.
                if (APIConstants.Navigate)
                {
                    APIConstants.Navigate = false;
                }
                else
                {
                    await GetNotifications();
                }

                // Hooks the size handler so carousel property changes relayout the carousel.
                carousel_view.PropertyChanged += ProductCarouselView_PropertyChanged;

            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }

        }

        /// <summary>
        /// Fills the BasePage header: title, a menu icon on the left that opens the menu, and a
        /// search icon as the third nav item.
        /// </summary>
        void IntializeCommanData()
        {
            TitleLabel = Resx.AppResources.meghdootTxt;
            LeftIconSource = "Menu";
            NavItem3IconSource = "ic_search";
            IsNavItem3Visible = true;

            LeftIconCommand = new Command(() =>
            {
                ShowMenu();
            });

            NavItem3Command = new Command(() =>
            {
                SearchViewNav();
            });
        }

        async void SearchViewNav()
        {
            // The second argument turns off the push animation.
            await Navigation.PushAsync(new SearchView(false), false);
        }

        public async Task RegisterFCMToken()
        {
			// The token comes from local storage; nothing is sent while it is null or empty.
			var fcmToken = UserinfoDbServices.GetFCMToken();
            if (!string.IsNullOrEmpty(fcmToken) && !fcmTokenRegistered)
            {
                await UserinfoDbServices.RegisterToken(fcmToken);
                fcmTokenRegistered = true;
            }
        }

        /// <summary>
        /// Only acts when the main page is a MasterPage; otherwise the call does nothing.
        /// </summary>
        void ChangeGesture(bool value)
        {
            var presentedOn = (Application.Current.MainPage as MasterPage);
            if (presentedOn != null)
            {
                presentedOn.IsGestureEnabled = value;
            }
        }

        public void SetCarouselIndex(int index)
        {
            // Moves the carousel directly; the CarouselPosition property is not updated by this.
            carousel_view.Position = index;
        }

        async void DataBinding()
        {
            IsLoading = true;
            // IsHomeDataLoading is cleared at the start of every call.
            APIConstants.IsHomeDataLoading = false;
            if (Utils.CheckInternet())
            {
                // Only the first call on this instance (count 1) fetches; later calls leave the
                // existing cards as they are.
                if (executionCount == 1)
                {
                    await GetWeatherLocationDetails();
                    await GetRecCropAdvisoryList();
                }

            }
            else
            {
                // Offline, an alert is shown instead, and the notification-click handling below
                // still runs.
                await DisplayAlert("", Resx.AppResources.plsconnecttoInternet, Resx.AppResources.Okay);
            }
            // A pending notification tap opens the notifications list after the fetch has been
            // awaited, and the flag is consumed.
            if (APIConstants.IsFromNotificationClick)
            {
                APIConstants.IsFromNotificationClick = false;
                GotoNotificationsList(true);
            }
            // GetUserWeatherLocalDB is started but not awaited inside the fetch, so the carousel
            // can still be filling after the indicator turns off.
            IsLoading = false;
        }

        /// <summary>
        /// Requests today's forecast for the user's locations, saves it locally, then rebuilds the
        /// cards from the local database; a failure is logged and shown as a generic alert.
        /// </summary>
        async Task<bool> GetWeatherLocationDetails()
        {
            bool res = false;
            try
            {
                _Userlogindetails = await UserinfoDbServices.GetUserLogindetails();
                // With no login rows, the user gets the weather_not alert and no request is sent.
                if (_Userlogindetails != null && _Userlogindetails.Any())
                {
                    if (Utils.CheckInternet())
                    {
                        weatherforcasedetails = new WeatherForcastModel();
                        string PostUrl = APIConstants.GetWeatherDetailsByLocation;
                        var Jweatherdetails = new JObject();
                        // Returns null when the device has no cached fix; the request then goes
                        // without coordinates.
                        var location = await Geolocation.GetLastKnownLocationAsync();
                        if (location != null)
                        {
                            Jweatherdetails.Add("Id", _Userlogindetails[0].TypeOfRole);
                            Jweatherdetails.Add("LanguageType", APIConstants.CurrentSelectedLang);
                            // Reached only with a last known fix, so location is set here.
                            Jweatherdetails.Add("Latitude", location.Latitude);
                            Jweatherdetails.Add("Longitude", location.Longitude);
                            // Only the date part is sent, formatted year-month-day.
                            Jweatherdetails.Add("RefreshDateTime", DateTime.Today.ToString("yyyy-MM-dd"));
                        }
                        else
                        {
                            Jweatherdetails.Add("Id", _Userlogindetails[0].TypeOfRole);
                            Jweatherdetails.Add("LanguageType", APIConstants.CurrentSelectedLang);
                            Jweatherdetails.Add("RefreshDateTime", DateTime.Today.ToString("yyyy-MM-dd"));
                        }
                        weatherforcasedetails = await WeatherApiServices.GetWeatherForastDetails(Jweatherdetails, PostUrl);
                        // A successful call with at least one row replaces the stored weather and
                        // hides the no-data label.
                        if (weatherforcasedetails.IsSuccessful && weatherforcasedetails.ObjWeatherForecastNextList != null && weatherforcasedetails.ObjWeatherForecastNextList.Any())
                        {
                            await UserinfoDbServices.InsertUserLocationWeather(weatherforcasedetails.ObjWeatherForecastNextList);
                            noDataLbl.IsVisible = false;
                        }
                        else
                        {
                            // The label shows only when the call failed; a successful but empty
                            // answer keeps it hidden, so stored rows are still displayed.
                            noDataLbl.IsVisible = !weatherforcasedetails.IsSuccessful;
                        }
                    }
                }
                else
                {
                    await DisplayAlert("", Resx.AppResources.weather_not, Resx.AppResources.Okay);
                }
                // The local read also runs offline or without login rows as long as the label is
                // hidden, so cached weather is still shown.
                if (!noDataLbl.IsVisible)
                {
                    GetUserWeatherLocalDB();
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
                await DisplayAlert("", Resx.AppResources.wentwrngmsg, Resx.AppResources.Okay);
            }
            return res;
        }

        /// <summary>
        /// Turns stored forecast rows into cards. Rows with a block or ASD become cards,
        /// district-only rows are kept apart and then paired into those cards. Search and
        /// add-location requests from APIConstants are applied last.
        /// </summary>
        public async void GetUserWeatherLocalDB()
        {
            try
            {
                UserLocationWeatherList = await UserinfoDbServices.GetUserLocationWeather();
                APIConstants.weatherLocationCount = UserLocationWeatherList.Count;
                var locList = new List<DashboardModel>();
                var districtlocList = new List<DashboardModel>();

                foreach (var forecastLocation in UserLocationWeatherList)
                {
                    // A row whose state, district, block and ASD IDs match a card already in
                    // locList is skipped entirely. District rows are checked against
                    // districtlocList further down instead.
                    var existingData = locList.FirstOrDefault(a => a.StateID == forecastLocation.StateID &&
                    a.DistrictID == forecastLocation.DistrictID &&
                    a.BlockID == forecastLocation.BlockID && a.AsdID == forecastLocation.AsdID);
                    if (existingData == null)
                    {
                        var data = new DashboardModel()
                        {
                            TempStateID = forecastLocation.StateID,
                            StateID = forecastLocation.StateID,

                            TempDistrictID = forecastLocation.DistrictID,
                            DistrictID = forecastLocation.DistrictID,

                            TempAsdID = forecastLocation.AsdID,
                            AsdID = forecastLocation.AsdID,

                            DistrictName = forecastLocation.DistrictName,

                            TempBlockID = forecastLocation.BlockID,
                            BlockID = forecastLocation.BlockID,

                            WeatherForecastID = forecastLocation.WeatherForecastID,
                            IsGuideVisible = true,

                        };

                        // Karnataka and UTTRAKHAND label the sub-district tab with the ASD text;
                        // all other states use the block text.
                        var BlockAsdTitle = forecastLocation.StateID == (int)StateEnum.Karnataka || forecastLocation.StateID == (int)StateEnum.UTTRAKHAND ? Resx.AppResources.asd : Resx.AppResources.block;
                        // Name falls back from BlockName to AsdName, then to DistrictName when
                        // both are empty.
                        var PlaceName = string.IsNullOrEmpty(forecastLocation.BlockName) ? forecastLocation.AsdName : forecastLocation.BlockName;
                        data.PlaceName = !string.IsNullOrEmpty(PlaceName) ? PlaceName : forecastLocation.DistrictName;
                        // Stores the negation of the row's IsDistrict flag.
                        data.IsDistrict = !forecastLocation.IsDistrict;
                        data.BlockAsdTab = BlockAsdTitle;
                        data.DistrictTab = Resx.AppResources.dist;
                        data.StateName = forecastLocation.StateName;
                        data.BlockName = forecastLocation.BlockName;
                        data.AsdName = forecastLocation.AsdName;
                        data.IsCurrentLocation = forecastLocation.IsCurrentLocation;
                        // TrimEnd strips any trailing run of 'C' and space characters, so "32 C"
                        // and "32C " both become "32"; an empty value shows "--".
                        data.MinTemp = !string.IsNullOrEmpty(forecastLocation.TempMin) ? forecastLocation.TempMin.TrimEnd(new Char[] { 'C', ' ' }) : "--";
                        data.MaxTemp = !string.IsNullOrEmpty(forecastLocation.TempMax) ? forecastLocation.TempMax.TrimEnd(new Char[] { 'C', ' ' }) : "--";
                        var humi1 = !string.IsNullOrEmpty(forecastLocation.HumidityI) ? forecastLocation.HumidityI : "--";
                        var humi2 = !string.IsNullOrEmpty(forecastLocation.HumidityII) ? forecastLocation.HumidityII : "--";
                        // The second reading is shown first: HumidityII "70" with an empty
                        // HumidityI gives "70 | --".
                        data.Humidity = humi2 + " | " + humi1;
                        data.WindSpeed = !string.IsNullOrEmpty(forecastLocation.WindSpeed) ? forecastLocation.WindSpeed : "--";
                        data.RainFall = !string.IsNullOrEmpty(forecastLocation.Rainfall) ? forecastLocation.Rainfall : "--";
                        data.Date = !string.IsNullOrEmpty(forecastLocation.ForeCastDate_Lang) ? forecastLocation.ForeCastDate_Lang : "--";
                        data.WeatherType = !string.IsNullOrEmpty(forecastLocation.Cloud) ? forecastLocation.Cloud : "--";

                        var winddirection = Utils.GetWindDirection(forecastLocation.WindDirections);
                        data.WindDirection = winddirection;
                        data.WindDirectionAngle = Utils.GetWindDirectionAngle(winddirection);

                        // Decimal cases match exact values only, so 8, a fraction such as 2.5, or
                        // a negative value all fall to the default image.
                        switch (forecastLocation.CloudCover)
                        {
                            case 0m:
                                data.CloudImage = "Clearsky_new";
                                break;
                            case 1m:
                            case 2m:
                                data.CloudImage = "Mainly_Clear";
                                break;
                            case 3m:
                            case 4m:
                                data.CloudImage = "Partly_Cloudy";
                                break;
                            case 5m:
                            case 6m:
                            case 7m:
                                data.CloudImage = "generally_cloudy";
                                break;
                            default:
                                data.CloudImage = "Cloudy";
                                break;
                        }

                        // Covers 3 and 4 use the white icon set with white text; every other cover
                        // uses the alternate icons with text colour RGB 34, 60, 103.
                        if (forecastLocation.CloudCover == 3m || forecastLocation.CloudCover == 4m)
                        {
                            data.RainFallImage = "ic_rainfall";
                            data.HumidityImage = "ic_humidity";
                            data.WindSpeedImage = "ic_windspeed";
                            data.WindDirectionImage = "wind_direction_wh";
                            data.TempImage = "temp_wh";
                            data.TextColor = Color.FromRgb(255, 255, 255);
                        }
                        else
                        {
                            data.RainFallImage = "ic_pastRainfall";
                            data.HumidityImage = "ic_pastHumidity";
                            data.WindSpeedImage = "ic_pastWindSpeed";
                            data.WindDirectionImage = "east";
                            data.TempImage = "temp_blue";
                            data.TextColor = Color.FromRgb(34, 60, 103);
                        }

                        if (!string.IsNullOrEmpty(forecastLocation.AlertObject))
                        {
                            // Malformed alert JSON throws into the outer catch, which abandons the
                            // whole rebuild and leaves the carousel as it was.
                            List<WarningAlert> Items = JsonConvert.DeserializeObject<List<WarningAlert>>(forecastLocation.AlertObject);
                            data.WarningAlert = Items;
                        }

                        // A null alert list makes the lifted comparison false and takes the
                        // no-alert branch.
                        if (data.WarningAlert?.Count > 0)
                        {
                            var warning = new List<string>();
                            foreach (var warningalert in data.WarningAlert)
                            {
                                if (!string.IsNullOrEmpty(warningalert.WarningMessage))
                                {
                                    warning.Add(warningalert.WarningMessage);
                                }
                            }
                            // The colour always comes from the first alert, even if that alert's
                            // message was empty and was dropped from the text. Messages "A" and
                            // "B" give "A\nB".
                            data.ColorCode = data.WarningAlert[0].ColorCode;
                            data.WarningMessage = string.Join("\n", warning);
                            data.AlertStackHeight = new Thickness(5);
                            data.IsAlertExist = true;
                        }
                        else
                        {
                            data.ColorCode = "#000000";
                            data.WarningMessage = string.Empty;
                            data.AlertStackHeight = new Thickness(0);
                            data.IsAlertExist = false;
                        }
                        // Zero IDs and empty names mark a district-level row; only the first such
                        // row per state and district is kept.
                        if (data.BlockID == 0 && data.AsdID == 0 && string.IsNullOrEmpty(data.BlockName) && string.IsNullOrEmpty(data.AsdName))
                        {
                            var existingloc = districtlocList.FirstOrDefault(a => a.StateID == forecastLocation.StateID &&
                    a.DistrictID == forecastLocation.DistrictID &&
                    a.BlockID == 0 && a.AsdID == 0);
                            if (existingloc == null)
                            {
                                // A district row's district tab shows its own data, and the block
                                // tab gets a placeholder that shows the no-weather view.
                                data.DistrictWiseWeatherData = data;
                                data.IsBlockData = false;
                                data.DummyBlockWiseWeatherData = new DashboardModel
                                {
                                    IsNoWeatherVisible = true
                                };
                                districtlocList.Add(data);
                            }
                        }
                        else
                        {
                            // A block/ASD card shows its own data on the block tab and a
                            // no-weather placeholder on the district tab until pairing below
                            // replaces it.
                            data.IsTabCropsVisible = true;
                            data.IsBlockData = true;
                            data.DummyBlockWiseWeatherData = data;
                            data.DistrictWiseWeatherData = new DashboardModel
                            {
                                IsNoWeatherVisible = true
                            };
                            locList.Add(data);
                        }
                    }


                }


                // Both lists are replaced wholesale; with no district rows the cards keep the
                // order in which the stored rows were read.
                LocationWeatherList = new ObservableCollection<DashboardModel>(locList);
                DistrictLocationWeatherList = new ObservableCollection<DashboardModel>(districtlocList);

                var sortedLoc = new ObservableCollection<DashboardModel>();
                // Pairing runs whenever there are district rows, so district-only places get a
                // card of their own.
                if (DistrictLocationWeatherList.Count > 0)
                {
                    foreach (var data in DistrictLocationWeatherList)
                    {
                        if (data != null)
                        {
                            // Each district row is paired with the first block/ASD card in the
                            // same state and district; each card is paired at most once.
                            var newdata = locList.FirstOrDefault(a => a.StateID == data.StateID &&
                                a.DistrictID == data.DistrictID &&
                                (a.BlockID > 0 || a.AsdID > 0));
                            if (newdata != null)
                            {
                                // For example, district row D (state 1, district 10) with cards B1
                                // (block 5) and B2 (block 6) in that district gives B1 carrying D
                                // on its district tab, while B2 is appended later with its
                                // placeholder.
                                newdata.DummyBlockWiseWeatherData = newdata;
                                newdata.DistrictWiseWeatherData = data;
                                sortedLoc.Add(newdata);
                                // The paired card leaves locList so it is not added again below.
                                locList.Remove(newdata);
                            }
                            else
                            {
                                // A district row with no matching card becomes a card itself, with
                                // a no-weather placeholder on its block tab.
                                data.DummyBlockWiseWeatherData = new DashboardModel
                                {
                                    IsNoWeatherVisible = true
                                };
                                data.DistrictWiseWeatherData = data;
                                sortedLoc.Add(data);
                            }
                        }
                    }

                    // Block cards whose district has no district row are added after the paired
                    // and district-only cards.
                    foreach (var rest in locList)
                    {
                        sortedLoc.Add(rest);
                    }
                    LocationWeatherList = sortedLoc;
                }

                // This snapshot is taken before the searched card is inserted and the search swap
                // is done; ForeCastWeatherList below is taken after both.
                APIConstants.LocationWeatherList = LocationWeatherList.ToList();
                // A searched location that is not saved is shown as the first card; when
                // BothBlockDistrict is set its district data is also added to the district list.
                // The flags are reset so this happens once.
                if (APIConstants.IsNotAddedLocationTapped)
                {
                    LocationWeatherList.Insert(0, APIConstants.SearchDashBoardModalData);
                    if (APIConstants.BothBlockDistrict)
                    {
                        DistrictLocationWeatherList.Add(APIConstants.SearchDashBoardModalData.DistrictWiseWeatherData);
                        APIConstants.BothBlockDistrict = false;
                    }
                    APIConstants.IsNotAddedLocationTapped = false;
                }

                // -1 means no pending search. For Karnataka and UTTRAKHAND the block search ID is
                // matched against AsdID.
                if (APIConstants.BlockSearchID != -1 || APIConstants.DistrictSearchID != -1)
                {
                    var index = 0;
                    if (APIConstants.StateSearchID == (int)StateEnum.Karnataka || APIConstants.StateSearchID == (int)StateEnum.UTTRAKHAND)
                    {
                        index = LocationWeatherList.ToList().FindIndex(a =>
                    (a.AsdID == APIConstants.BlockSearchID && a.DistrictID == APIConstants.DistrictSearchID));

                    }
                    else
                    {
                        index = LocationWeatherList.ToList().FindIndex(a =>
                    (a.BlockID == APIConstants.BlockSearchID && a.DistrictID == APIConstants.DistrictSearchID));
                    }

                    // The found card swaps places with the first card, e.g. [A, B, C] with a match
                    // at 2 becomes [C, B, A]; with no match the order is kept. The search IDs are
                    // reset either way.
                    if (index >= 0)
                    {
                        var dumpData = LocationWeatherList[0];
                        LocationWeatherList[0] = LocationWeatherList[index];
                        LocationWeatherList[index] = dumpData;
                    }
                    APIConstants.StateSearchID = -1;
                    APIConstants.BlockSearchID = -1;
                    APIConstants.DistrictSearchID = -1;
                }
                
                 APIConstants.ForeCastWeatherList = LocationWeatherList.ToList(); 
                 // Assigned only after every step has succeeded; an exception anywhere above skips
                 // it and leaves the previous cards showing.
                 carousel_view.ItemsSource = LocationWeatherList;

            }
            catch (Exception e)
            {
                // Failures here are only logged, with no alert to the user.
                PridalorErrorLogging.Write(e);
            }
        }
    }
}
