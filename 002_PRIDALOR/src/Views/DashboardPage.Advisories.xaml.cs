/*
 * Refreshes the dashboard's crop advisories and handles its location tabs, back button and
 * navigation taps. GetRecCropAdvisoryList posts the user's role, the language and, when known, the
 * last location to the advisory API. It stores any results in the local database and then, with or
 * without internet, calls GetAdvisoryLocalDB. That method reads the advisories back and matches
 * them to each district card and location card by state, district, block and Asd ids. It ends by
 * saving both card lists into APIConstants.TotalLocationsWeatherList, which BlockTapped and
 * DistrictTabTap search when a card switches between its block and district view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase.DBInterfaces;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI.WebApiServices;
using PRIDALOR.Views.BaseView;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PRIDALOR.Models.EnumList;

namespace PRIDALOR.Views
{
    public partial class DashboardPage : BasePage, INotifyPropertyChanged
    {
        #region Methods
        #region API CALLS

        #region Recommended Crop Advisory API HIT
        /// <summary>
        /// Returns true only when the API gave a non-empty advisory list and
        /// InsertCropAdvisoryDetails reported success. Having no login rows, no internet, an empty
        /// response or any exception all give false. GetAdvisoryLocalDB is started but not awaited,
        /// so the cards may still be updating when this returns.
        /// </summary>
        public async Task<bool> GetRecCropAdvisoryList()
        {
            bool InsertStatus = false;
            try
            {
                _Userlogindetails = await UserinfoDbServices.GetUserLogindetails();
                // Without a stored login there is no role to send, so the user gets the
                // weather_not alert and the local refresh is skipped as well.
                if (_Userlogindetails != null && _Userlogindetails.Any())
                {
                    // Offline, the request is skipped, but the cards are still rebuilt below from
                    // whatever the database already holds.
                    if (Utils.CheckInternet())
                    {
                        string APIURL = APIConstants.GetCropAdvisoryTopValues;
                        JObject JObj = new JObject();
                        Location location = await Geolocation.GetLastKnownLocationAsync();
                        // Coordinates are sent only when a location is available, whatever the
                        // IsCurrentLocation setting, so the Latitude read cannot meet a null
                        // location.
                        if (location != null)
                        {
                            // Id carries the TypeOfRole of the first login row; other rows are not
                            // read.
                            JObj.Add("Id", _Userlogindetails[0].TypeOfRole);
                            JObj.Add("LanguageType", APIConstants.CurrentSelectedLang);
                            JObj.Add("Type", "Farmer");
                            JObj.Add("Latitude", location.Latitude);
                            JObj.Add("Longitude", location.Longitude);
                            JObj.Add("RefreshDateTime", APIConstants.CurrentDateTime);
                        }
                        else
                        {
                            JObj.Add("Id", _Userlogindetails[0].TypeOfRole);
                            JObj.Add("LanguageType", APIConstants.CurrentSelectedLang);
                            JObj.Add("Type", "Farmer");
                            JObj.Add("RefreshDateTime", APIConstants.CurrentDateTime);
                        }

                        CropAdvisoryDetailsApi = await CropAdvisoryApiServices.GetCropAdvisoryDetails(JObj, APIURL);

                        // A null response, a null list or an empty list leaves both the static
                        // list and the database untouched, so earlier advisories stay in place.
                        if (CropAdvisoryDetailsApi != null && CropAdvisoryDetailsApi.ObjCropAdvisoryDetailsList != null && CropAdvisoryDetailsApi.ObjCropAdvisoryDetailsList.Any())
                        {
                            // The full response becomes the shared advisory list, until the list
                            // selection handler replaces it with a single item.
                            APIConstants.CropAdvisoryDetailsALLList = CropAdvisoryDetailsApi.ObjCropAdvisoryDetailsList;
                            InsertStatus = await CropAdvisorydbServices.InsertCropAdvisoryDetails(CropAdvisoryDetailsApi.ObjCropAdvisoryDetailsList);
                            // A pending share opens CropAdvisoryPage for the shared state,
                            // district and block ids once fresh data is stored. IsShare is cleared
                            // right after the navigation is queued, not after it finishes, so a
                            // second call in the meantime does not queue it again.
                            if (APIConstants.IsShare)
                            {
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await Navigation.PushAsync(new CropAdvisoryPage(0, APIConstants.ShareStateId,APIConstants.ShareDistrictId, APIConstants.ShareBlockId, false));
                                });
                                APIConstants.IsShare = false;
                            }

                        }
                    }

                    // This is async void, so it runs without being awaited. Its own catch logs its
                    // failures, so they never reach the catch below.
                    GetAdvisoryLocalDB();
                }
                else
                {

                    await DisplayAlert("", AppResources.weather_not, AppResources.Okay);
                }

            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
                InsertStatus = false;
            }
            return InsertStatus;
        }

        #endregion Recommended Crop Advisory API HIT

        #region Local DB
        /// <summary>
        /// Rebuilds the advisory part of every card from the database, then refreshes the snapshot
        /// that the tab handlers read. Callers can neither await it nor see its exceptions.
        /// </summary>
        private async void GetAdvisoryLocalDB()
        {
            try
            {

                CropAdvisoryList = await CropAdvisorydbServices.GetAdvisoryDetails();

                // Search results for crops the user has not added as a location are merged in once
                // per setting of the flag. Clearing the flag keeps later refreshes from adding
                // them again.
                if (APIConstants.IsNotAddedLocationCropsTapped == true)
                {
                    CropAdvisoryList.AddRange(APIConstants.CropSearchAdvisoryDetailsALLList);
                    APIConstants.IsNotAddedLocationCropsTapped = false;
                }

                // District cards take only district-level advisories for their state and district:
                // rows with BlockID and AsdID 0 and no Block or AsdName.
                if (DistrictLocationWeatherList != null && DistrictLocationWeatherList.Any())
                {
                    foreach (DashboardModel dashboardModel in DistrictLocationWeatherList)

                    {
                        if (dashboardModel != null)
                        {
                            List<CropAdvisoryDetails> tempCropList;

                            tempCropList = CropAdvisoryList.Where(x =>x.StateID == dashboardModel.StateID && x.DistrictID == dashboardModel.DistrictID && x.BlockID == 0 && string.IsNullOrEmpty(x.Block) && string.IsNullOrEmpty(x.AsdName) && x.AsdID==0)?.ToList();

                            if (tempCropList!=null && tempCropList.Any())
                            {
                                // Items are changed in place, and the location loop below can pick
                                // the same objects again. A relabelled CreatedDate no longer
                                // equals a date string, so the second pass leaves it as it is. A
                                // row created the day before shows the yesterday text, and older
                                // rows keep their dd-MM-yyyy date.
                                for (int k = 0; k < tempCropList.Count; k++)
                                {
                                    DateTime date = DateTime.Today.AddDays(-1);

                                    if (tempCropList[k].CreatedDate == DateTime.Today.ToString("dd-MM-yyyy"))
                                    {
                                        tempCropList[k].CreatedDate = AppResources.today;
                                    }
                                    else if (tempCropList[k].CreatedDate == date.ToString("dd-MM-yyyy"))
                                    {
                                        tempCropList[k].CreatedDate = AppResources.yesterday;
                                    }
                                    tempCropList[k].CCImg = Utils.CropImages(tempCropList[k].CategoryID);
                                }

                                // Block wins over AsdName, and District is the last resort. For
                                // rows from the district filter, Block and AsdName are both empty,
                                // so PlaceName ends up as District, or an empty string when
                                // District is null too.
                                string placeName = string.IsNullOrEmpty(tempCropList[0].Block) ? tempCropList[0].AsdName : tempCropList[0].Block;
                                dashboardModel.PlaceName = !string.IsNullOrEmpty(placeName) ? placeName : tempCropList[0].District ?? "";
                                // On a district-level card, Crops is replaced only while the block
                                // tab is not showing, so a refresh does not overwrite the list the
                                // user switched to. DistrictCrops is always kept current for
                                // DistrictTabTap.
                                if (dashboardModel.BlockID == 0 && dashboardModel.AsdID == 0 && string.IsNullOrEmpty(dashboardModel.AsdName) && string.IsNullOrEmpty(dashboardModel.BlockName))
                                {

                                    if (dashboardModel.IsTabCropsVisible == false)
                                    {
                                        dashboardModel.Crops = new ObservableCollection<CropAdvisoryDetails>(tempCropList);
                                    }

                                    dashboardModel.DistrictCrops = new ObservableCollection<CropAdvisoryDetails>(tempCropList);
                                }
                                else
                                {
                                    // Any other card on this list keeps the rows both as
                                    // BlockCrops and as its visible Crops.
                                    dashboardModel.BlockCrops = new ObservableCollection<CropAdvisoryDetails>(tempCropList);
                                    dashboardModel.Crops = new ObservableCollection<CropAdvisoryDetails>(tempCropList);
                                }

                                dashboardModel.IsNoCropVisible = false;

                            }
                            else
                            {
                                // With no district advisories, the card shows its no-crop state
                                // and reports no district data.
                                dashboardModel.IsNoCropVisible = true;
                                dashboardModel.IsDistrictDataAvailable = false;
                            }
                        }
                    }
                }

                // Each location card picks one filter by the most specific name it carries:
                // BlockName first, then AsdName, otherwise the same district-level filter used
                // above. The block and Asd filters exclude each other by requiring AsdID == 0 and
                // BlockID == 0 respectively.
                if (LocationWeatherList != null && LocationWeatherList.Any())
                {
                    foreach (DashboardModel dashboardModel in LocationWeatherList)
                    
                    {
                        if (dashboardModel != null)
                        {

                            List<CropAdvisoryDetails> tempCropList = new List<CropAdvisoryDetails>();
                            if (!string.IsNullOrEmpty(dashboardModel.BlockName))
                            {
                                tempCropList = CropAdvisoryList.Where(x => x.StateID == dashboardModel.StateID && x.DistrictID == dashboardModel.DistrictID && x.BlockID == dashboardModel.BlockID && !string.IsNullOrEmpty(x.Block) && x.AsdID==0)?.ToList();
                            }
                            else if (!string.IsNullOrEmpty(dashboardModel.AsdName))
                            {
                                tempCropList = CropAdvisoryList.Where(x => x.StateID == dashboardModel.StateID && x.DistrictID == dashboardModel.DistrictID && x.AsdID == dashboardModel.AsdID && !string.IsNullOrEmpty(x.AsdName) && x.BlockID == 0)?.ToList();
                            }
                            else
                            {
                                tempCropList = CropAdvisoryList.Where(x => x.StateID == dashboardModel.StateID && x.DistrictID == dashboardModel.DistrictID && x.AsdID == 0 && string.IsNullOrEmpty(x.AsdName) && string.IsNullOrEmpty(x.Block) && x.BlockID == 0)?.ToList();
                            }

                            if (tempCropList != null && tempCropList.Any())
                            {
                                for (int k = 0; k < tempCropList.Count; k++)
                                {
                                    DateTime date = DateTime.Today.AddDays(-1);
                                    // These are the same today and yesterday relabelling and image
                                    // lookup as in the district loop.
                                    if (tempCropList[k].CreatedDate == DateTime.Today.ToString("dd-MM-yyyy"))
                                    {
                                        tempCropList[k].CreatedDate = AppResources.today;
                                    }
                                    else if (tempCropList[k].CreatedDate == date.ToString("dd-MM-yyyy"))
                                    {
                                        tempCropList[k].CreatedDate = AppResources.yesterday;
                                    }
                                    tempCropList[k].CCImg = Utils.CropImages(tempCropList[k].CategoryID);
                                }

                                string placeName = string.IsNullOrEmpty(tempCropList[0].Block) ? tempCropList[0].AsdName : tempCropList[0].Block;
                                dashboardModel.PlaceName = !string.IsNullOrEmpty(placeName) ? placeName : tempCropList[0].District ?? "";
                                // The same card-level test as above decides whether the rows go to
                                // DistrictCrops or BlockCrops, and whether an open block tab keeps
                                // its Crops.
                                if (dashboardModel.BlockID == 0 && dashboardModel.AsdID == 0 && string.IsNullOrEmpty(dashboardModel.AsdName) && string.IsNullOrEmpty(dashboardModel.BlockName))
                                {
                                    if (dashboardModel.IsTabCropsVisible == false)
                                    {
                                        dashboardModel.Crops = new ObservableCollection<CropAdvisoryDetails>(tempCropList);
                                    }
                                    dashboardModel.DistrictCrops = new ObservableCollection<CropAdvisoryDetails>(tempCropList);
                                    // Inside this branch the list is known to be non-empty, so
                                    // IsDistrictDataAvailable always becomes false here.
                                    dashboardModel.IsDistrictDataAvailable = tempCropList != null && tempCropList.Any() ? false : true;
                                    dashboardModel.IsNoCropVisible = false;
                                }
                                else
                                {
                                    dashboardModel.BlockCrops = new ObservableCollection<CropAdvisoryDetails>(tempCropList);
                                    dashboardModel.Crops = new ObservableCollection<CropAdvisoryDetails>(tempCropList);
                                    dashboardModel.IsDistrictDataAvailable = tempCropList != null && tempCropList.Any() ? false : true;
                                    dashboardModel.IsNoCropVisible = false;
                                }

                            }
                            else
                            {
                                // When the card's own level has nothing, this checks for
                                // district-level advisories in the same district. Example: a block
                                // card with no block rows but two district rows gets
                                // IsDistrictDataAvailable true and IsNoCropVisible false. With no
                                // district rows either, both flags flip. Crops is not touched in
                                // this branch.
                                var tempCropList2 = CropAdvisoryList.Where(x => x.StateID == dashboardModel.StateID && x.DistrictID == dashboardModel.DistrictID && x.BlockID == 0 && string.IsNullOrEmpty(x.Block) && string.IsNullOrEmpty(x.AsdName) && x.AsdID == 0)?.ToList();
                                dashboardModel.IsDistrictDataAvailable = tempCropList2 != null && tempCropList2.Any() ? true : false;

                                dashboardModel.IsNoCropVisible = !dashboardModel.IsDistrictDataAvailable ? true : false;
                            }
                        }
                    }
                }
                List<DashboardModel> DistrictLocationWeatherTempList = DistrictLocationWeatherList.ToList();
                // Location cards come first, so when both lists hold a match, FirstOrDefault in
                // the tab handlers finds the location entry. Each card becomes a new
                // IBlockWiseDashboardModel, and the tab handlers see only what this list held when
                // it was built. This step has to run after the loops above.
                APIConstants.TotalLocationsWeatherList = LocationWeatherList.ToList().Concat(DistrictLocationWeatherTempList)?.ToList().ConvertAll(book => new IBlockWiseDashboardModel(book));
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }
        #endregion Local DB
        #endregion API CALLS

        #region Device Events
        /// <summary>
        /// Each time the page leaves the screen, executionCount is reset to zero and
        /// ChangeGesture(false) is called, after the base handling.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            executionCount = 0;
            ChangeGesture(false);
        }

        protected override bool OnBackButtonPressed()
        {


            // The exit prompt runs on the main thread. Only Android has a close path, so choosing
            // yes on other platforms does nothing.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DisplayAlert("", AppResources.appexitmsg, AppResources.yes, AppResources.no))
                {
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        DependencyService.Get<IAndroidToast>().CloseApp();
                    }
                }
            });
            // Returning true marks the back press as handled, so this page is never popped by the
            // back button.
            return true;
        }

        /// <summary>
        /// Opens the advisory detail page for the tapped row, and only with internet; offline, the
        /// user gets an alert instead.
        /// </summary>
        private async void lv_RecAdvisoryList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            try
            {
                if (Utils.CheckInternet())
                {
                    // After navigation the handler clears SelectedItem, which raises this event
                    // again with null; this check ignores that call. The clearing lets the same
                    // row be picked again.
                    if (e.SelectedItem != null)
                    {
                        var item = e.SelectedItem as CropAdvisoryDetails;

                        List<CropAdvisoryDetails> TempList = new List<CropAdvisoryDetails>
                        {
                            item
                        };
                        // The shared static list is replaced by the one selected item, wrapped as
                        // ObjCropAdvisoryDetail. This overwrites the list that
                        // GetRecCropAdvisoryList stored.
                        APIConstants.CropAdvisoryDetailsALLList = TempList.ConvertAll(book => new ObjCropAdvisoryDetail(book));
                        var SelectedCropPostion = ((sender as ListView)?.ItemsSource as ObservableCollection<CropAdvisoryDetails>).IndexOf(item);

                        // For Karnataka and Uttarakhand the fourth argument is the row's AsdID;
                        // for every other state it is the BlockID.
                        if (item.StateID == (int)StateEnum.Karnataka || item.StateID == (int)StateEnum.UTTRAKHAND)
                        {
                            await Navigation.PushAsync(new CropAdvisoryPage(0, item.StateID, item.DistrictID, item.AsdID, false));
                        }
                        else
                        {
                            await Navigation.PushAsync(new CropAdvisoryPage(0, item.StateID, item.DistrictID, item.BlockID, false));

                        }
                        (sender as ListView).SelectedItem = null;
                    }
                }
                else
                {
                    await DisplayAlert("", AppResources.plsconnecttoInternet, AppResources.Okay);
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }
        #endregion Device Events
        #region Change Location TAB
        /// <summary>
        /// Switches a card to its block tab. Setting IsTabCropsVisible to true tells
        /// GetAdvisoryLocalDB not to replace Crops on district-level cards. The lookup compares the
        /// card's Temp ids with snapshot entries that have IsBlockData set. The work has no awaits,
        /// so IsLoading is set and cleared in one pass.
        /// </summary>
        private async void BlockTapped(DashboardModel dashboardModel)
        {
            IsLoading = true;
            dashboardModel.IsTabCropsVisible = true;
            var IBlockDashboardModelTemp = APIConstants.TotalLocationsWeatherList.FirstOrDefault(a => a.StateID == dashboardModel.TempStateID && a.DistrictID == dashboardModel.TempDistrictID && a.BlockID == dashboardModel.TempBlockID && a.AsdID == dashboardModel.TempAsdID && a.IsBlockData);
            if (IBlockDashboardModelTemp != null)
            {
                BindingTabData(dashboardModel, IBlockDashboardModelTemp, false);
                // These overwrite the flags that BindingTabData just copied. If BlockCrops is
                // present, no-crop and district-available are both false. If BlockCrops is null
                // and district data exists, they are false and true. If BlockCrops is null and
                // there is no district data, they are true and false.
                dashboardModel.IsNoCropVisible = IBlockDashboardModelTemp.IsDistrictDataAvailable == false && IBlockDashboardModelTemp.BlockCrops == null ? true : false;
                dashboardModel.IsDistrictDataAvailable = !dashboardModel.IsNoCropVisible && IBlockDashboardModelTemp.BlockCrops == null ? true : false;
            }
            else
            {
                // With no snapshot entry, the flags come from the card's own
                // IsDistrictDataAvailable, the alert is hidden and the no-weather view is shown.
                dashboardModel.IsAlertExist = false;
                dashboardModel.IsNoCropVisible = dashboardModel.IsDistrictDataAvailable ? false : true;
                dashboardModel.IsDistrictDataAvailable = !dashboardModel.IsNoCropVisible ? true : false;
                dashboardModel.IsNoWeatherVisible = true;
            }
            // Crops becomes null when no entry was found.
            dashboardModel.Crops = IBlockDashboardModelTemp?.BlockCrops;
            IsLoading = false;
        }

        /// <summary>
        /// Switches a card back to its district tab. The lookup uses the card's real StateID and
        /// DistrictID and wants a district-level entry without IsBlockData.
        /// </summary>
        private async void DistrictTabTap(DashboardModel dashboardModel)
        {
            IsLoading = true;

            dashboardModel.IsTabCropsVisible = false;
            var districtIBlockDashboardModelTemp = APIConstants.TotalLocationsWeatherList.FirstOrDefault(a => a.StateID == dashboardModel.StateID && a.DistrictID == dashboardModel.DistrictID && a.BlockID == 0 && a.AsdID == 0 && !a.IsBlockData);

            if (districtIBlockDashboardModelTemp != null)
            {
                // With isDistrict true, the entry's real ids are written back onto the card and
                // district availability is cleared.
                BindingTabData(dashboardModel, districtIBlockDashboardModelTemp, true);
            }
            else
            {
                dashboardModel.IsAlertExist = false;
                dashboardModel.IsNoWeatherVisible = true;
                dashboardModel.IsDistrictDataAvailable = false;
            }
            dashboardModel.Crops = districtIBlockDashboardModelTemp?.DistrictCrops;
            // This runs after BindingTabData, so it replaces the copied IsNoCropVisible. A null
            // DistrictCrops and an empty one both show the no-crop state.
            dashboardModel.IsNoCropVisible = dashboardModel.Crops == null || !dashboardModel.Crops.Any() ? true : false;

            IsLoading = false;
        }

        /// <summary>
        /// Copies weather, alert and crop-name fields from a snapshot entry onto the visible card.
        /// isDistrict decides which ids are written. It writes either the real ids with district
        /// availability cleared, or the Temp ids with the entry's own availability. The callers set
        /// crop lists and some flags afterwards, so their values win.
        /// </summary>
        private void BindingTabData(DashboardModel dashboardModel, IBlockWiseDashboardModel tempData, bool isDistrict)
        {
            try
            {
                if (tempData != null)
                {
                    dashboardModel.PlaceName = tempData?.PlaceName;
                    dashboardModel.Date = tempData?.Date;
                    dashboardModel.TextColor = tempData.TextColor;
                    dashboardModel.MinTemp = tempData?.MinTemp;
                    dashboardModel.MaxTemp = tempData?.MaxTemp;
                    dashboardModel.WeatherType = tempData?.WeatherType;
                    dashboardModel.RainFallImage = tempData?.RainFallImage;
                    dashboardModel.RainFall = tempData?.RainFall;
                    dashboardModel.WindSpeed = tempData?.WindSpeed;
                    dashboardModel.WindSpeedImage = tempData?.WindSpeedImage;
                    dashboardModel.Humidity = tempData?.Humidity;
                    dashboardModel.HumidityImage = tempData?.HumidityImage;
                    dashboardModel.WindDirection = tempData?.WindDirection;
                    dashboardModel.WindDirectionAngle = (double)tempData?.WindDirectionAngle;
                    dashboardModel.WindDirection = tempData?.WindDirection;
                    dashboardModel.WindDirectionImage = tempData?.WindDirectionImage;
                    dashboardModel.IsNoWeatherVisible = (bool)tempData?.IsNoWeatherVisible;
                    dashboardModel.AlertStackHeight = (Thickness)tempData?.AlertStackHeight;
                    dashboardModel.ColorCode = tempData?.ColorCode;
                    dashboardModel.WarningAlert = tempData?.WarningAlert;
                    dashboardModel.WarningMessage = tempData?.WarningMessage;
                    dashboardModel.RecCropName = tempData?.RecCropName;
                    dashboardModel.IsNoCropVisible = (bool)tempData?.IsNoCropVisible;
                    dashboardModel.IsAlertExist = tempData.IsAlertExist;
                    if (isDistrict)
                    {
                        dashboardModel.StateID = (int)tempData?.StateID;
                        dashboardModel.DistrictID = (int)tempData?.DistrictID;
                        dashboardModel.AsdID = (int)tempData?.AsdID;
                        dashboardModel.BlockID = (int)tempData?.BlockID;
                        dashboardModel.IsDistrictDataAvailable = false;
                    }
                    else
                    {
                        dashboardModel.TempStateID = (int)tempData?.TempStateID;
                        dashboardModel.TempAsdID = (int)tempData?.TempAsdID;
                        dashboardModel.TempBlockID = (int)tempData?.TempBlockID;
                        dashboardModel.TempDistrictID = (int)tempData?.TempDistrictID;
                        dashboardModel.IsDistrictDataAvailable = (bool)tempData?.IsDistrictDataAvailable;

                    }
                }
                else
                {
                    // A null entry only turns on the no-weather view and leaves every other field
                    // as it was.
                    dashboardModel.IsNoWeatherVisible = true;
                }
            }

            catch (Exception ex)
            {
                // A failure leaves the card partly updated. IsLoading is cleared here as well as
                // by the caller.
                PridalorErrorLogging.Write(ex);
                IsLoading = false;
            }
        }
        #endregion Change Location TAB

        /// <summary>
        /// Opens the forecast page with the stored current position and forecast list.
        /// </summary>
        private async void ForecastRecognizer_Tapped(object sender, EventArgs e)
        {
            // Taps on the tab that is already active are ignored. PreviousClicked is recorded only
            // when the push happened, so a tap without internet can be repeated once online.
            if (BottomTabs.Forecast != APIConstants.PreviousClicked)
            {

                IsLoading = true;
                if (Utils.CheckInternet())
                {
                    await Navigation.PushAsync(new ForecastView(true, APIConstants.CurrenLocationPosition, APIConstants.ForeCastWeatherList));
                    // TabIndexValue becomes 2 only after PushAsync returns.
                    TabIndexValue = 2;
                    APIConstants.PreviousClicked = BottomTabs.Forecast;
                }
                else
                {
                    await DisplayAlert("", AppResources.plsconnecttoInternet, AppResources.Okay);
                }
                // IsLoading is cleared on both paths, but not when the tab was already active.
                IsLoading = false;
            }
        }
        #endregion Methods
    }
}
