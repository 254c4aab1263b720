/*
 * Shows weather for one or more locations in a swipeable carousel, with one
 * WeatherTemplateCollection page per location, and fills each page from a web API call. The page
 * opens in one of two ways. With a list of dashboard locations, GetLocations removes duplicates
 * and turns the rest into carousel pages. With one state, district and block, GetQuickViewWeather
 * builds a single page. IsPastWeather chooses the endpoint stored in PostUrl and whether LoadData
 * shows the observed list or the next-days list. LoadData posts a page's location IDs and writes
 * labels, the weather list and the selected entry into that page, or a no-data label when nothing
 * usable comes back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.WebAPI.WebApiServices;
using WebApiServices = PRIDALOR.Services.WebAPI.WebApiServices;
using PRIDALOR.Views.BaseView;
using PRIDALOR.Views.Search;
using CarouselView.FormsPlugin.Abstractions;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PRIDALOR.Models.EnumList;

namespace PRIDALOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForecastView : BasePage
    {
        /// <summary>
        /// Decides the PostUrl endpoint and which returned list LoadData shows: true shows
        /// ObjWeatherForecastNextList, false shows ObjObservedWeatherList sorted newest first.
        /// </summary>
        internal bool IsPastWeather;
        /// <summary>
        /// Becomes true after the first GetLocations, so later appearances reuse the pages already
        /// built instead of fetching again.
        /// </summary>
        bool IsViewLoaded;
        /// <summary>
        /// Passed in by the caller; GetLocations only checks whether it is 0, and in that case it
        /// loads the first page itself.
        /// </summary>
        int selectedIndex;
        /// <summary>
        /// Dashboard locations to show; it stays null on the quick-view path, so GetLocations does
        /// nothing there.
        /// </summary>
        List<DashboardModel> LocationWeatherList;
        /// <summary>
        /// Holds the most recent service response; LoadData replaces it at the start of each call.
        /// </summary>
        WeatherForcastModel weatherforcasedetails = new WeatherForcastModel();
        /// <summary>
        /// Endpoint used by LoadData; both entry paths set it before any LoadData call.
        /// </summary>
        string PostUrl;
        /// <summary>
        /// These location IDs are stored by ParticularLocationApiCall and read by
        /// GetQuickViewWeather.
        /// </summary>
        int selectedStateID;
        int selectedDistrictID;
        int selectedBlockID;
        int selectedAsdID;
        /// <summary>
        /// Used as the BindingContext; InitializeData replaces it with a new instance every time it
        /// runs.
        /// </summary>
        ViewModels.ForecastViewModel forecastViewModel;

        /// <summary>
        /// Opens the carousel over the dashboard locations; no data is loaded until OnAppearing.
        /// </summary>
        public ForecastView(bool IsPast, int index, List<DashboardModel> dashboardModels)
        {
            InitializeComponent();
            // Sets the base page's tab value: 2 when IsPast is true, 1 otherwise.
            TabIndexValue = IsPast ? 2 : 1;
            selectedIndex = index;
            LocationWeatherList = dashboardModels;
            // Page dots show only on this multi-location path; the quick-view constructor hides
            // them.
            forecastCarousel.ShowIndicators = true;
            IsPastWeather = IsPast;
        }
        protected async override void OnAppearing()
        {
            try
            {
                // Rebuilds the nav bar commands and a new view model with an empty page collection
                // on every appearance, which is why later visits must hand the carousel's existing
                // pages back to the new view model.
                InitializeData(IsPastWeather);
                // When IsPastWeather is true the page posts to the forecast-details endpoint; when
                // false it posts to the observed-weather endpoint.
                if (IsPastWeather)
                {
                    PostUrl = APIConstants.GetWeatherForecastDetails;
                }
                else
                {
                    PostUrl = APIConstants.GetObservedWeatherDetails;
                }
                // The handler is attached on every appearance because OnDisappearing removes it.
                // The locations are built only on the first appearance, so coming back to the
                // page does not start a second fetch.
                forecastCarousel.PositionSelected += ForecastCarousel_PositionSelected;
                if (!IsViewLoaded)
                {
                    await GetLocations();
                    IsViewLoaded = true;
                }
                else if (forecastCarousel.ItemsSource is System.Collections.ObjectModel.ObservableCollection<WeatherTemplateCollection> shown)
                {
                    // The new view model takes over the pages the carousel already shows, so a
                    // swipe after coming back still loads them.
                    forecastViewModel.WeatherTemplateCollections = shown;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so base.OnAppearing still runs.
                PridalorErrorLogging.Write(ex);
            }
            base.OnAppearing();
        }

        /// <summary>
        /// Each read returns a new Command that passes the tapped ObjWeatherForecastList straight
        /// to WeatherRecognizer_Tapped.
        /// </summary>
        public ICommand WeatherTappedCommand
        {
            get
            {
                return new Command<ObjWeatherForecastList>(data =>
                {
                    WeatherRecognizer_Tapped(data);
                });
            }
        }
        /// <summary>
        /// Sets up the nav bar and binding for either mode. It must run before any page is added,
        /// because it resets WeatherTemplateCollections to an empty collection.
        /// </summary>
        private void InitializeData(bool IsPast)
        {
            LeftIconSource = "Menu";
            // A true IsPast shows the weathe_foreca title; false shows pastweth_title.
            TitleLabel = IsPast ? AppResources.weathe_foreca : AppResources.pastweth_title;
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
            forecastViewModel = new ViewModels.ForecastViewModel();
            BindingContext = forecastViewModel;
            forecastViewModel.WeatherTemplateCollections = new System.Collections.ObjectModel.ObservableCollection<WeatherTemplateCollection>();
        }
        private async void SearchViewNav()
        {
            // Pushes the search page without animation.
            await Navigation.PushAsync(new SearchView(true), false);
        }
        /// <summary>
        /// Quick-view entry for a single location. Loading starts here but is not awaited, because
        /// ParticularLocationApiCall is async void.
        /// </summary>
        public ForecastView(int selectedStateID, int selectedDistrictID, int selectedBlockID, bool IsPast)
        {
            InitializeComponent();
            forecastCarousel.ShowIndicators = false;
            ParticularLocationApiCall(selectedStateID, selectedDistrictID, selectedBlockID, IsPast);
        }
        /// <summary>
        /// Runs synchronously until GetQuickViewWeather first awaits, so the mode, IDs and PostUrl
        /// are set before the constructor returns. Errors are logged and not rethrown.
        /// </summary>
        public async void ParticularLocationApiCall(int selectedStateID, int selectedDistrictID, int selectedBlockID, bool IsPast)
        {
            try
            {
                InitializeData(IsPast);
                this.selectedStateID = selectedStateID;
                this.selectedDistrictID = selectedDistrictID;
                this.selectedBlockID = selectedBlockID;
                forecastCarousel.ShowIndicators = false;
                IsPastWeather = IsPast;
                if (IsPastWeather)
                {
                    PostUrl = APIConstants.GetWeatherForecastDetails;
                }
                else
                {
                    PostUrl = APIConstants.GetObservedWeatherDetails;
                }
                await GetQuickViewWeather();
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }
        /// <summary>
        /// Builds one page from the stored IDs, makes it the carousel's only item and loads its
        /// weather right away. IsQuickWeather marks the page as coming from this path.
        /// </summary>
        private async System.Threading.Tasks.Task GetQuickViewWeather()
        {
            WeatherTemplateCollection weatherTemplate = new WeatherTemplateCollection();
            weatherTemplate.LocationObject = new WeatherLocationObject()
            {
                DistrictID= selectedDistrictID,
                StateID = selectedStateID,
                BlockID = selectedBlockID,
                AsdID = selectedBlockID,
                IsQuickWeather =true,
            };
            // Stays false until LoadData finds data for this page.
            weatherTemplate.IsLoaded = false;
            forecastViewModel.WeatherTemplateCollections.Add(weatherTemplate);
            forecastCarousel.ItemsSource = forecastViewModel.WeatherTemplateCollections;
            if (!forecastViewModel.WeatherTemplateCollections.Any())
            {
                await Application.Current.MainPage.DisplayAlert("", AppResources.weather_not, AppResources.Okay);
                await Navigation.PopAsync(false);
            }
            // LoadData writes into this same template object, so the page bound to the carousel
            // updates in place.
            await LoadData(weatherTemplate);
        }
        public void ShowMenu()
        {
            // Opens the side menu only when the main page is a MasterPage; otherwise nothing
            // happens.
            var mp = Application.Current.MainPage as MasterPage;
            if (mp != null)
            {
                mp.IsPresented = true;
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Detaching here balances the attach in OnAppearing, so the handler is never
            // registered twice.
            forecastCarousel.PositionSelected -= ForecastCarousel_PositionSelected;
        }
        /// <summary>
        /// Turns LocationWeatherList into carousel pages. It removes duplicate locations, queues
        /// the carousel jump to the stored position, adds one unloaded page per remaining location,
        /// and loads the first page only when selectedIndex is 0. With an empty result it shows an
        /// alert and leaves the page.
        /// </summary>
        public async System.Threading.Tasks.Task GetLocations()
        {
            try
            {
                if (LocationWeatherList != null)
                {
                    List<DashboardModel> data = new List<DashboardModel>();
                    foreach (var item in LocationWeatherList)
                    {
                        // In past mode an item is skipped when a kept entry's StateID, DistrictID,
                        // BlockID and AsdID equal this item's Temp IDs, so the first item of each
                        // match wins.
                        if (IsPastWeather)
                        {
                            if (data.FirstOrDefault(a => a.StateID == item.TempStateID && a.DistrictID == item.TempDistrictID
                                    && a.BlockID == item.TempBlockID && item.TempAsdID == a.AsdID) == null)
                            {
                                data.Add(item);
                            }
                        }
                        else
                        {
                            // In forecast mode only state and district count. For example, items
                            // (state 1, district 5), (1, 5) and (1, 6) keep the first and third.
                            if (data.FirstOrDefault(a => a.StateID == item.StateID && a.DistrictID == item.DistrictID) == null)
                            {
                                data.Add(item);
                            }
                        }
                    }
                    if (IsPastWeather)
                    {
                        // FindIndex searches the deduplicated list, whose order matches the pages
                        // added below, so the index points at the same location's page; it is -1
                        // when no entry matches the APIConstants position IDs.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            forecastCarousel.Position = data.FindIndex(a => a.TempDistrictID == APIConstants.PositionDistrictID
                            && a.TempBlockID == APIConstants.PositionBlockID && a.TempAsdID == APIConstants.PositionAsdId);
                        });
                    }
                    else
                    {
                        // Forecast mode matches on district alone, so the first kept entry for
                        // that district is chosen.
                        Device.BeginInvokeOnMainThread(() =>
                       {
                           forecastCarousel.Position = data.FindIndex(a => a.DistrictID == APIConstants.PositionDistrictID);
                       });
                    }
                    foreach (var item in data)
                    {
                        // The page label prefers BlockName, then AsdName, then DistrictName. For
                        // example, an empty BlockName with AsdName "X" gives "X".
                        var block = string.IsNullOrEmpty(item.BlockName) ? item.AsdName : item.BlockName;
                        // Pages are built from the Temp IDs, not from StateID or DistrictID, and
                        // start unloaded. RefreshDateTime records when the page was created.
                        forecastViewModel.WeatherTemplateCollections.Add(new WeatherTemplateCollection()
                        {
                            LocationObject = new WeatherLocationObject()
                            {
                                BlockID = item.TempBlockID,
                                AsdID = item.TempAsdID,
                                DistrictID = item.TempDistrictID,
                                LanguageType = APIConstants.CurrentSelectedLang,
                                RefreshDateTime = DateTime.Now.ToString(APIConstants.ServiceDateTimeFormat),
                                StateID = item.TempStateID,
                                DistrictName = item.DistrictName,
                                AsdName = item.AsdName,
                                BlockName = item.BlockName,
                                LocationName = string.IsNullOrEmpty(block) ? item.DistrictName :block,
                            },
                            IsLoaded = false,
                        });
                    }


                    // Assigned after all pages are added.
                    forecastCarousel.ItemsSource = forecastViewModel.WeatherTemplateCollections;
                    // Reached only when every item was filtered out or the list was empty.
                    if (!forecastViewModel.WeatherTemplateCollections.Any())
                    {
                        await Application.Current.MainPage.DisplayAlert("", AppResources.weather_not, AppResources.Okay);
                        // Pops only when there is a page on the navigation stack to pop.
                        if (Navigation.NavigationStack.Any())
                        {
                            await Navigation.PopAsync(false);
                        }
                    }
                    // When selectedIndex is not 0, this method loads no page.
                    if (forecastViewModel.WeatherTemplateCollections.Any() && selectedIndex == 0)
                    {
                        await LoadData(forecastViewModel.WeatherTemplateCollections.ElementAt(0));
                    }
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }
        /// <summary>
        /// Fetches weather for one page and writes the result into that template. Shared view-model
        /// fields are reset first. Each outcome is handled: data, no data, a service error message,
        /// or no network. Only the branches that found data set IsLoaded to true.
        /// </summary>
        public async System.Threading.Tasks.Task LoadData(WeatherTemplateCollection weatherTemplate)
        {
            // IsLoading is cleared at the end on every path, including after an exception.
            IsLoading = true;
            try
            {
                // Only NetworkAccess.Internet counts as online; any other value shows an alert and
                // pops the page.
                var response = Connectivity.NetworkAccess;
                weatherforcasedetails = new WeatherForcastModel();
                // These resets clear the shared view-model fields left by the previous page before
                // the new request.
                forecastViewModel.WeatherTemplate = new WeatherTemplateCollection();
                forecastViewModel.WeatherCollections = new System.Collections.ObjectModel.ObservableCollection<ObjWeatherForecastList>();
                forecastViewModel.WeatherData = new ObjWeatherForecastList();
                forecastViewModel.WeatherTemplate.Weathercollection = new System.Collections.ObjectModel.ObservableCollection<ObjWeatherForecastList>();
                if (response == NetworkAccess.Internet)
                {
                    JObject jsonRequest = new JObject();
                    jsonRequest.Add("StateID", weatherTemplate.LocationObject.StateID);
                    jsonRequest.Add("DistrictID", weatherTemplate.LocationObject.DistrictID);
                    jsonRequest.Add("LanguageType", APIConstants.CurrentSelectedLang);
                    jsonRequest.Add("RefreshDateTime", DateTime.Now.ToString(APIConstants.ServiceDateTimeFormat));
                    // Karnataka and Uttarakhand locations are sent with AsdID; all other states
                    // are sent with BlockID.
                    if (weatherTemplate.LocationObject.StateID == (int)StateEnum.Karnataka || weatherTemplate.LocationObject.StateID == (int)StateEnum.UTTRAKHAND)
                    {
                        jsonRequest.Add("AsdID", weatherTemplate.LocationObject.AsdID);
                    }
                    else
                    {
                        jsonRequest.Add("BlockID", weatherTemplate.LocationObject.BlockID);
                    }
                    // Posts to PostUrl, so the endpoint depends on the mode chosen earlier.
                    weatherforcasedetails = await WebApiServices.WeatherApiServices.GetWeatherForastDetails(jsonRequest, PostUrl);
                    // A null response or IsSuccessful false goes to the error branch below.
                    if (weatherforcasedetails != null && weatherforcasedetails.IsSuccessful)
                    {
                        // Combines observed then next-days entries into one list. AddRange throws
                        // on a null list, which the outer catch would log.
                        weatherforcasedetails.ObjWeatherForecastFinalList = new List<ObjWeatherForecastList>();
                        weatherforcasedetails.ObjWeatherForecastFinalList.AddRange(weatherforcasedetails.ObjObservedWeatherList);
                        weatherforcasedetails.ObjWeatherForecastFinalList.AddRange(weatherforcasedetails.ObjWeatherForecastNextList);
                        forecastViewModel.WeatherTemplate.Weathercollection = new System.Collections.ObjectModel.ObservableCollection<ObjWeatherForecastList>();
                        // Data is considered present if either list has entries, but each mode
                        // then checks only its own list.
                        if (weatherforcasedetails.ObjObservedWeatherList.Any() || weatherforcasedetails.ObjWeatherForecastNextList.Any())
                        {
                            if (!IsPastWeather)
                            {
                                if (weatherforcasedetails.ObjObservedWeatherList.Any())
                                {
                                    // Sorted newest first by KisanDate, parsed with the invariant
                                    // culture. An unparsable date throws FormatException, which
                                    // the outer catch logs.
                                    weatherforcasedetails.ObjWeatherForecastPrevList = weatherforcasedetails.ObjObservedWeatherList
                                        .OrderByDescending(e => DateTime.Parse(e.KisanDate, CultureInfo.InvariantCulture)).ToList();
                                    // The lines after this read element 0 of
                                    // forecastViewModel.WeatherTemplate.Weathercollection, so that
                                    // collection must hold at least one entry by now.
                                    GetWeatherData(weatherforcasedetails.ObjWeatherForecastPrevList);
                                    weatherTemplate.IsLoaded = true;
                                    weatherTemplate.IsLocationIconVisible = true;
                                    weatherTemplate.IsWeatherDataExist = true;
                                    weatherTemplate.IsNoWeatherDataExist = false;
                                    // Names the location type after the label: ASD for Karnataka
                                    // or Uttarakhand, block for other states.
                                    var typeName = (weatherforcasedetails.ObjWeatherForecastPrevList[0].StateID == (int)StateEnum.Karnataka || weatherforcasedetails.ObjWeatherForecastPrevList[0].StateID == (int)StateEnum.UTTRAKHAND) ? AppResources.asd : AppResources.block;
                                    string blockName = string.IsNullOrEmpty(weatherforcasedetails.ObjWeatherForecastPrevList[0].BlockName) ? weatherforcasedetails.ObjWeatherForecastPrevList[0].AsdName : weatherforcasedetails.ObjWeatherForecastPrevList[0].BlockName;
                                    // An empty block and ASD name gives "DistrictName (dist)";
                                    // otherwise it gives, for example, "X (block)" or "X (asd)".
                                    weatherTemplate.LocationWithConstantName = string.IsNullOrEmpty(blockName) ?
                                        weatherforcasedetails.ObjWeatherForecastPrevList[0].DistrictName + " (" + AppResources.dist + ")" : blockName + " (" + typeName + ")";
                                    // Karnataka and Uttarakhand show AsdName, other states show
                                    // BlockName, and DistrictName is the fallback when that name
                                    // is empty.
                                    var displayName = weatherforcasedetails.ObjWeatherForecastPrevList[0].StateID == (int)StateEnum.Karnataka
                                        || weatherforcasedetails.ObjWeatherForecastPrevList[0].StateID == (int)StateEnum.UTTRAKHAND
                                        ? weatherforcasedetails.ObjWeatherForecastPrevList[0].AsdName
                                        : weatherforcasedetails.ObjWeatherForecastPrevList[0].BlockName;
                                    weatherTemplate.LocationName = string.IsNullOrEmpty(displayName) ? weatherforcasedetails.ObjWeatherForecastPrevList[0].DistrictName : displayName;
                                    // In this observed branch the page gets a new collection
                                    // instance, while the past branch below shares the view
                                    // model's instance.
                                    weatherTemplate.Weathercollection = new System.Collections.ObjectModel.ObservableCollection<ObjWeatherForecastList>(forecastViewModel.WeatherTemplate.Weathercollection);
                                    // The first entry, the newest after sorting, starts as the
                                    // selected item.
                                    forecastViewModel.WeatherTemplate.Weathercollection[0].IsSelectedItem = true;
                                    weatherTemplate.SelectedItem = forecastViewModel.WeatherTemplate.Weathercollection[0];
                                    await System.Threading.Tasks.Task.Delay(15);
                                }
                                else
                                {
                                    // No observed entries: the page shows NoDataLbl with names
                                    // taken from the stored location, and IsLoaded stays
                                    // unchanged.
                                    weatherTemplate.IsWeatherDataExist = false;
                                    weatherTemplate.IsNoWeatherDataExist = true;
                                    weatherTemplate.IsLocationIconVisible = true;
                                    var typeName = (weatherTemplate.LocationObject.StateID == (int)StateEnum.Karnataka || weatherTemplate.LocationObject.StateID == (int)StateEnum.UTTRAKHAND) ? AppResources.asd : AppResources.block;
                                    string blockName = string.IsNullOrEmpty(weatherTemplate.LocationObject.BlockName) ? weatherTemplate.LocationObject.AsdName : weatherTemplate.LocationObject.BlockName;
                                    weatherTemplate.LocationWithConstantName = string.IsNullOrEmpty(blockName) ?
                                       weatherTemplate.LocationObject.DistrictName + " (" + AppResources.dist + ")" : blockName + " (" + typeName + ")";
                                    var displayName = weatherTemplate.LocationObject.StateID == (int)StateEnum.Karnataka
                                        || weatherTemplate.LocationObject.StateID == (int)StateEnum.UTTRAKHAND
                                        ? weatherTemplate.LocationObject.AsdName
                                        : weatherTemplate.LocationObject.BlockName;
                                    weatherTemplate.LocationName = string.IsNullOrEmpty(displayName) ? weatherTemplate.LocationObject.DistrictName : displayName;
                                    weatherTemplate.NoDataLbl = AppResources.weather_not;
                                }
                            }
                            else
                            {
                                // Past mode reads only the next-days list, in the order the
                                // service returned it.
                                if (weatherforcasedetails.ObjWeatherForecastNextList.Any())
                                {
                                    GetWeatherData(weatherforcasedetails.ObjWeatherForecastNextList);
                                    weatherTemplate.IsLoaded = true;
                                    weatherTemplate.IsLocationIconVisible = true;
                                    weatherTemplate.IsWeatherDataExist = true;
                                    weatherTemplate.IsNoWeatherDataExist = false;
                                    var typeName = (weatherforcasedetails.ObjWeatherForecastNextList[0].StateID == (int)StateEnum.Karnataka || weatherforcasedetails.ObjWeatherForecastNextList[0].StateID == (int)StateEnum.UTTRAKHAND) ? AppResources.asd : AppResources.block;
                                    string blockName = string.IsNullOrEmpty(weatherforcasedetails.ObjWeatherForecastNextList[0].BlockName) ? weatherforcasedetails.ObjWeatherForecastNextList[0].AsdName : weatherforcasedetails.ObjWeatherForecastNextList[0].BlockName;
                                    weatherTemplate.LocationWithConstantName = string.IsNullOrEmpty(blockName) ?
                                        weatherforcasedetails.ObjWeatherForecastNextList[0].DistrictName + " (" + AppResources.dist + ")" : blockName + " (" + typeName + ")";
                                    var displayName = weatherforcasedetails.ObjWeatherForecastNextList[0].StateID == (int)StateEnum.Karnataka
                                            || weatherforcasedetails.ObjWeatherForecastNextList[0].StateID == (int)StateEnum.UTTRAKHAND
                                            ? weatherforcasedetails.ObjWeatherForecastNextList[0].AsdName
                                            : weatherforcasedetails.ObjWeatherForecastNextList[0].BlockName;
                                    weatherTemplate.LocationName = string.IsNullOrEmpty(displayName) ? weatherforcasedetails.ObjWeatherForecastNextList[0].DistrictName : displayName;
                                    // The page and the view model share this collection instance.
                                    weatherTemplate.Weathercollection = forecastViewModel.WeatherTemplate.Weathercollection;
                                    weatherTemplate.SelectedItem = forecastViewModel.WeatherTemplate.Weathercollection[0];
                                }
                                else
                                {
                                    // No next-days entries: the page gets the same no-data labels
                                    // built from the stored location.
                                    weatherTemplate.IsWeatherDataExist = false;
                                    weatherTemplate.IsNoWeatherDataExist = true;
                                    weatherTemplate.IsLocationIconVisible = true;
                                    var typeName = (weatherTemplate.LocationObject.StateID == (int)StateEnum.Karnataka || weatherTemplate.LocationObject.StateID == (int)StateEnum.UTTRAKHAND) ? AppResources.asd : AppResources.block;
                                    string blockName = string.IsNullOrEmpty(weatherTemplate.LocationObject.BlockName) ? weatherTemplate.LocationObject.AsdName : weatherTemplate.LocationObject.BlockName;
                                    weatherTemplate.LocationWithConstantName = string.IsNullOrEmpty(blockName) ?
                                       weatherTemplate.LocationObject.DistrictName + " (" + AppResources.dist + ")" : blockName + " (" + typeName + ")";
                                    var displayName = weatherTemplate.LocationObject.StateID == (int)StateEnum.Karnataka
                                            || weatherTemplate.LocationObject.StateID == (int)StateEnum.UTTRAKHAND
                                            ? weatherTemplate.LocationObject.AsdName
                                            : weatherTemplate.LocationObject.BlockName;
                                    weatherTemplate.LocationName = string.IsNullOrEmpty(displayName) ? weatherTemplate.LocationObject.DistrictName : displayName;
                                    weatherTemplate.NoDataLbl = AppResources.weather_not;
                                }
                            }
                        }
                        else
                        {
                            // Neither list has entries, so both modes fall back to the no-data
                            // labels.
                            weatherTemplate.IsWeatherDataExist = false;
                            weatherTemplate.IsNoWeatherDataExist = true;
                            weatherTemplate.IsLocationIconVisible = true;
                            var typeName = (weatherTemplate.LocationObject.StateID == (int)StateEnum.Karnataka || weatherTemplate.LocationObject.StateID == (int)StateEnum.UTTRAKHAND) ? AppResources.asd : AppResources.block;
                            string blockName = string.IsNullOrEmpty(weatherTemplate.LocationObject.BlockName) ? weatherTemplate.LocationObject.AsdName : weatherTemplate.LocationObject.BlockName;
                            weatherTemplate.LocationWithConstantName = string.IsNullOrEmpty(blockName) ?
                               weatherTemplate.LocationObject.DistrictName + " (" + AppResources.dist + ")" : blockName + " (" + typeName + ")";
                            var displayName = weatherTemplate.LocationObject.StateID == (int)StateEnum.Karnataka
                                            || weatherTemplate.LocationObject.StateID == (int)StateEnum.UTTRAKHAND
                                            ? weatherTemplate.LocationObject.AsdName
                                            : weatherTemplate.LocationObject.BlockName;
                            weatherTemplate.LocationName = string.IsNullOrEmpty(displayName) ? weatherTemplate.LocationObject.DistrictName : displayName;
                            weatherTemplate.NoDataLbl = AppResources.weather_not;
                        }
                    }
                    else
                    {
                        // A service error message is shown as an alert, and the template is left
                        // as it was.
                        if (!string.IsNullOrEmpty(weatherforcasedetails?.ErrorMessage))
                        {
                            await DisplayAlert("", weatherforcasedetails.ErrorMessage, AppResources.Okay);
                        }
                        else
                        {
                            // Failure without a message: the page gets the no-data labels.
                            weatherTemplate.IsWeatherDataExist = false;
                            weatherTemplate.IsNoWeatherDataExist = true;
                            weatherTemplate.IsLocationIconVisible = true;
                            var typeName = (weatherTemplate.LocationObject.StateID == (int)StateEnum.Karnataka || weatherTemplate.LocationObject.StateID == (int)StateEnum.UTTRAKHAND) ? AppResources.asd : AppResources.block;
                            string blockName = string.IsNullOrEmpty(weatherTemplate.LocationObject.BlockName) ? weatherTemplate.LocationObject.AsdName : weatherTemplate.LocationObject.BlockName;
                            weatherTemplate.LocationWithConstantName = string.IsNullOrEmpty(blockName) ?
                               weatherTemplate.LocationObject.DistrictName + " (" + AppResources.dist + ")" : blockName + " (" + typeName + ")";
                            var displayName = weatherTemplate.LocationObject.StateID == (int)StateEnum.Karnataka
                                            || weatherTemplate.LocationObject.StateID == (int)StateEnum.UTTRAKHAND
                                            ? weatherTemplate.LocationObject.AsdName
                                            : weatherTemplate.LocationObject.BlockName;
                            weatherTemplate.LocationName = string.IsNullOrEmpty(displayName) ? weatherTemplate.LocationObject.DistrictName : displayName;
                            weatherTemplate.NoDataLbl = AppResources.weather_not;
                        }
                    }
                }
                else
                {
                    await DisplayAlert("", AppResources.plsconnecttoInternet, AppResources.Okay);
                    // Leaves the page after the offline alert, for either entry path.
                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                // Also cleared here so the loading state ends even when an exception interrupts a
                // branch.
                IsLoading = false;
                PridalorErrorLogging.Write(ex);
            }
            IsLoading = false;
        }
    }
}
