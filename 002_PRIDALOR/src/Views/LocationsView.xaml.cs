/*
 * Shows the user's saved locations as a list and lets them add a new one or jump to one on the
 * home screen. The constructor sets up the nav bar and reads localized texts, then
 * IntializeCommonData turns each DashboardModel into a LocationsModel for the list. Adding a
 * location opens a bottom popup whose callback, OnDataSelected, checks the chosen state and
 * district and reads the first stored login record. It then posts a JSON body to the save-location
 * API and replaces MainPage with a new MasterPage on success. Tapping a saved or current location
 * stores an index in the static APIConstants.Position and pops to the navigation root.
 */
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI.WebApiServices;
using PRIDALOR.Views.BaseView;
using PRIDALOR.Views.Controls;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PRIDALOR.Views.Search;
using PRIDALOR.ViewModels;
using PRIDALOR.Models.EnumList;

namespace PRIDALOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationsView : BasePage
    {
        /// <summary>
        /// View model used as BindingContext; its LocationsList is replaced with an empty
        /// collection in the constructor, so each new page starts empty and IntializeCommonData
        /// only appends.
        /// </summary>
        private LocationsViewModel vm;
        /// <summary>
        /// Holds the caller's list as passed, not a copy, so later changes by the caller show
        /// through this field.
        /// </summary>
        private List<DashboardModel> LocationWeatherList;
        /// <summary>
        /// Replaced on each OnDataSelected call by the records from the local user database; only
        /// the first record is read.
        /// </summary>
        private List<UserLoginDetails> LoginDetails = new List<UserLoginDetails>();
        /// <summary>
        /// Localized message fields, filled once in the constructor from AppResources so the alert
        /// calls below can use them.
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
        public string SucessMsg = "";
        public string AddLocaSuc = "";
        public string OkayMsg = "";
        public string FailMsg = "";
        public string AddLocaFail = "";
        public string PlsCheIntMsg = "";

        public LocationsView(List<DashboardModel> dashboardModels)
        {
            // InitializeComponent must run first, because IntializeCommonData writes to the
            // XAML-defined LocationsList and emptyLbl controls.
            InitializeComponent();
            vm = new LocationsViewModel();
            BindingContext = vm;
            // Must be non-null before IntializeCommonData, which adds to it without creating it.
            vm.LocationsList = new System.Collections.ObjectModel.ObservableCollection<LocationsModel>();

            TitleLabel = Resx.AppResources.locations.ToUpper();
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
            TabIndexValue = 3;
            AlertMsg = AppResources.alert;
            OkayMsg = AppResources.Okay;
            YesMsg = AppResources.yes;
            NoMsg = AppResources.no;
            SucessMsg = AppResources.success;
            FailMsg = AppResources.fail;
            PlsCheIntMsg = AppResources.plsconnecttoInternet;
            WrongMsg = AppResources.wentwrngmsg;
            LocationAlert = AppResources.localert;
            AddLocaSuc = AppResources.locsucess;
            AddLocaFail = AppResources.locfail;
            DouwantCan = AppResources.douwantcancel;
            StateselAlert = AppResources.plsstateselect;
            DistrictselAlert = AppResources.plsdistrictselect;
            BlockseAlert = AppResources.plsblockselect;

            // Runs last, after vm and its list exist.
            IntializeCommonData(dashboardModels);
        }

        /// <summary>
        /// Maps each dashboard entry to a list row while the loader is shown. CityName falls back
        /// from BlockName to AsdName to DistrictName: with BlockName "" and AsdName "A", CityName
        /// is "A"; if both are empty, it is DistrictName. An empty StateName becomes "--".
        /// </summary>
        public void IntializeCommonData(List<DashboardModel> dashboardModels)
        {
            vm.IsLoading = true;
            try
            {
                LocationWeatherList = dashboardModels;
                var _locationsList = new System.Collections.ObjectModel.ObservableCollection<LocationsModel>();
                // A null or empty input skips the loop, leaves the list empty and so shows
                // emptyLbl below.
                if (LocationWeatherList != null && LocationWeatherList.Any())
                {
                    foreach (var items in LocationWeatherList)
                    {
                        var _locationsModel = new LocationsModel();
                        _locationsModel.StateName = string.IsNullOrEmpty(items.StateName) ? "--" : items.StateName;
                        var blockname = string.IsNullOrEmpty(items.BlockName) ? items.AsdName : items.BlockName;
                        _locationsModel.CityName = string.IsNullOrEmpty(blockname) ? items.DistrictName : blockname;
                        _locationsModel.CloudImage = items.CloudImage;
                        _locationsModel.ColorCode = items.ColorCode;
                        _locationsModel.IsCurrentLocation = items.IsCurrentLocation;
                        _locationsModel.StateID = items.StateID;
                        _locationsModel.DistrictId = items.DistrictID;
                        _locationsModel.BlockId = items.BlockID;
                        _locationsModel.AsdID = items.AsdID;
                        _locationsModel.TempStateID = items.TempStateID;
                        _locationsModel.TempDistrictID = items.TempDistrictID;
                        _locationsModel.TempBlockID = items.TempBlockID;
                        _locationsModel.TempAsdID = items.TempAsdID;

                        vm.LocationsList.Add(_locationsModel);
                    }
                }
                // Sets ItemsSource directly as well as exposing the same collection through the
                // view model.
                LocationsList.ItemsSource = vm.LocationsList;
               
                // Only turns the empty label on; nothing in this class hides it again.
                if (vm.LocationsList == null || !vm.LocationsList.Any())
                {
                    emptyLbl.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
            // Placed after the catch so an exception during mapping still clears the loader.
            vm.IsLoading = false;

        }

        /// <summary>
        /// Opens the side menu only when MainPage is a MasterPage; otherwise the tap does nothing.
        /// </summary>
        public void ShowMenu()
        {
            if (Application.Current.MainPage is MasterPage)
            {
                MasterPage rootPage = Application.Current.MainPage as MasterPage;
                rootPage.IsPresented = true;
            }
        }

        private async void SearchViewNav()
        {
            
                // Pushes SearchView with animation turned off.
                await Navigation.PushAsync(new SearchView(true), false);

          
        }

        /// <summary>
        /// Checks the connection before opening the popup; the popup gets OnDataSelected as its
        /// callback, which runs the save below.
        /// </summary>
        async void AddLocation_Clicked(object sender, EventArgs e)
        {
            if (Utils.CheckInternet())
            {
                await Navigation.PushPopupAsync(new PopUpPageFromBottom(3, OnDataSelected, 0));
            }
            else
            {
                await DisplayAlert("", AppResources.plsconnecttoInternet, AppResources.Okay);
            }
        }

        /// <summary>
        /// Validates in order: state, then district. BlockID is not checked, so a zero BlockID is
        /// sent as it is.
        /// </summary>
        private async void OnDataSelected(PopupItem obj)
        {
            try
            {
                if (obj.StateID > 0)
                {
                    if (obj.DistrictID > 0)
                    {  
                        LoginDetails = await UserinfoDbServices.GetUserLogindetails();
                        if (LoginDetails != null && LoginDetails.Any())
                        {
                            var apiURL = APIConstants.SaveUserLocations;
                            JObject categories = new JObject();
                            // UALID 0 is sent for a new row; the profile, creator and updater
                            // fields all take TypeOfRole from the first login record.
                            categories.Add("UALID", 0);
                            categories.Add("UserProfileID", LoginDetails[0].TypeOfRole);
                            categories.Add("StateID", obj.StateID);
                            categories.Add("DistrictID", obj.DistrictID);
                            categories.Add("Createdby", LoginDetails[0].TypeOfRole);
                            categories.Add("Updatedby", LoginDetails[0].TypeOfRole);
                            // For Karnataka and UTTRAKHAND, the popup's BlockID value is sent
                            // under the key AsdID; for every other state it is sent under BlockID.
                            if (obj.StateID == (int)StateEnum.Karnataka || obj.StateID == (int)StateEnum.UTTRAKHAND)
                                categories.Add("AsdID", obj.BlockID);
                            else
                                categories.Add("BlockID", obj.BlockID);
                            // The connection is checked again here, after the local database read,
                            // before calling the API.
                            if (Utils.CheckInternet())
                            {
                                try
                                {
                                    IsLoading = true;
                                    WebAPICommnonResponse response = await CropCategoryApiServices.SaveLocationAPI(categories, apiURL);
                                    if (response.IsSuccessful)
                                    {
                                        // On success, stores the chosen IDs in static APIConstants
                                        // fields and replaces MainPage with a new MasterPage,
                                        // which drops the current navigation stack.
                                        APIConstants.PreviousClicked = BottomTabs.Home;
                                        await DisplayAlert("", AddLocaSuc, OkayMsg);
                                        TabIndexValue = 0;
                                        APIConstants.StateSearchID = (int)obj.StateID;
                                        APIConstants.BlockSearchID = (int)obj.BlockID;
                                        APIConstants.DistrictSearchID = (int)obj.DistrictID;
                                        Application.Current.MainPage = new MasterPage();
                                    }
                                    else
                                    {
                                        // Shows the server's text unless it is null, empty or the
                                        // literal string "null"; in those cases the generic
                                        // failure text is shown.
                                        if (response.ErrorMessage != null && response.ErrorMessage != "" && response.ErrorMessage != "null")
                                        {
                                            await DisplayAlert("", response.ErrorMessage.ToString(), OkayMsg);
                                        }
                                        else
                                            await DisplayAlert("", AddLocaFail, OkayMsg);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    // Any exception from the API call ends in the generic failure
                                    // alert; the finally block clears IsLoading on every path
                                    // through the try.
                                    exc.Message.ToString();
                                    await DisplayAlert("", AddLocaFail, OkayMsg);
                                }
                                finally
                                {
                                    IsLoading = false;
                                }
                            }
                            else
                            {
                                IsLoading = false;
                                await DisplayAlert("", PlsCheIntMsg, OkayMsg);
                            }

                        }
                        else
                        {
                            // With no stored login record, no request is sent and the generic
                            // error text is shown.
                            IsLoading = false;
                            await DisplayAlert("", WrongMsg, OkayMsg);
                        }
                    }
                    else
                    {
                        await DisplayAlert("", DistrictselAlert, OkayMsg);
                    }
                    
                }
                else
                {
                    await DisplayAlert("", StateselAlert, OkayMsg);
                }

                
            }
            catch (Exception ex)
            {
                // Exceptions from the database read or the alerts end here, with no alert and no
                // log entry.
                ex.Message.ToString();
            }
          

        }
       

        /// <summary>
        /// Finds the tapped location's index in APIConstants.ForeCastWeatherList by DistrictID plus
        /// AsdID for Karnataka and UTTRAKHAND, or plus BlockID otherwise. Example: DistrictId 5 and
        /// BlockId 12 matching the third entry gives Position 2; FindIndex gives -1 when nothing
        /// matches.
        /// </summary>
        private void LocationsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                APIConstants.PreviousClicked = BottomTabs.Home;
                IsLoading = true;
                var item = e.CurrentSelection.FirstOrDefault() as LocationsModel;
                if (item.StateID == (int)StateEnum.Karnataka || item.StateID == (int)StateEnum.UTTRAKHAND)
                    APIConstants.Position = APIConstants.ForeCastWeatherList.FindIndex(a => a.DistrictID == item.DistrictId && a.AsdID == item.AsdID);
                else
                    APIConstants.Position = APIConstants.ForeCastWeatherList.FindIndex(a => a.DistrictID == item.DistrictId && a.BlockID == item.BlockId);


                if (Navigation.NavigationStack.Count > 0)
                {
                    // PopToRootAsync is not awaited, so IsLoading is set to false as soon as the
                    // pop starts.
                    Navigation.PopToRootAsync();
                }

                IsLoading = false;
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }

        /// <summary>
        /// Sets Position to the number of listed locations, one past the last list index: with four
        /// saved locations, Position becomes 4.
        /// </summary>
        private void CurrentLocation_Tapped(object sender, EventArgs e)
        {
            try
            {
                APIConstants.Position = vm.LocationsList.Count;
                Navigation.PopToRootAsync();
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }
        /// <summary>
        /// When the static IsPopupHWBTN flag is set, the back press is consumed and the flag
        /// cleared; otherwise default back handling runs.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (APIConstants.IsPopupHWBTN)
            {
                APIConstants.IsPopupHWBTN = false;
                return true;
            }
            return base.OnBackButtonPressed();
        }

    }
}
