/*
 * Loads favourite crop advisories from a web API and shows them in a list bound through the view
 * model. The constructor clears the shared static favourites list and starts a load. OnAppearing
 * reloads only when the shared FromFavoriteAdvi flag is set, then clears the flag. Each load sets
 * exactly one rating flag per item from its average feedback and swaps the current or previous
 * day's date for localized text. Selecting an item copies every loaded item into the shared detail
 * list and pushes a CropAdvisoryPage for the chosen item. Going back clears the shared favourites
 * list before popping the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using PRIDALOR.Models;
using System.Threading.Tasks;
using PRIDALOR.Views.BaseView;
using System.ComponentModel;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI;
using PRIDALOR.PCLUtils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using PRIDALOR.ViewModels.MenuView;
using WebApiServices = PRIDALOR.Services.WebAPI.WebApiServices;
using PRIDALOR.Models.EnumList;

namespace PRIDALOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavouriteAdvisoryListView : BasePage, INotifyPropertyChanged
    {
        #region Local Property

        /// <summary>
        /// View model used as the BindingContext; its LocationsList fills the list and IsNoData
        /// drives the empty state.
        /// </summary>
        FavouriteAdvisoryListViewModel vm;
        /// <summary>
        /// Replaced on each load by the API response; the selection handler reads its item list, so
        /// it sees the latest response's items.
        /// </summary>
        CropAdvisoryDetailsModel CropAdvisoryDetailsApi = new CropAdvisoryDetailsModel();
        List<CropAdvisoryDetails> CropAdvisoryList = new List<CropAdvisoryDetails>();
        /// <summary>
        /// Login records re-read from the local database on every load; only the first record is
        /// used to build the request.
        /// </summary>
        List<UserLoginDetails> _Userlogindetails = new List<UserLoginDetails>();
        #endregion

        #region Constructor

        public FavouriteAdvisoryListView()
        {
            InitializeComponent();
            vm = new FavouriteAdvisoryListViewModel();
            BindingContext = vm;
            // Starts with an empty collection so the list has a source before the asynchronous
            // load finishes.
            vm.LocationsList = new System.Collections.ObjectModel.ObservableCollection<ObjCropAdvisoryFavList>();
            TitleLabel = Resx.AppResources.favoritelist.ToUpper();
            LeftIconSource = "back";
            IsNavItem3Visible = true;
            BottomTabBarVisible = false;
            // Back goes through GotoBackPage so the shared favourites list is cleared as well.
            LeftIconCommand = new Command(() => { GotoBackPage(); });
            // Clears the shared static favourites list; it is refilled only when a load returns at
            // least one item.
            APIConstants.CropAdvisoryFavouriteList = new List<ObjCropAdvisoryFavList>();
            // DataBind is async void, so the constructor returns before the load completes; if
            // FromFavoriteAdvi is already true, OnAppearing starts a second load.
            DataBind();

        }
        #endregion

        #region Methods

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The flag is cleared only after the awaited load, so later appearances do not reload
            // unless it is set again.
            if(APIConstants.FromFavoriteAdvi)
            {
                await GetCropAdvisFavList();
                APIConstants.FromFavoriteAdvi = false;
            }

        }

        /// <summary>
        /// Lets the constructor start the load without awaiting it.
        /// </summary>
        public async void DataBind()
        {
            await GetCropAdvisFavList();
        }

        public async void GotoBackPage()
        {
            // Cleared before the pop is tried, so it is empty even if popping fails.
            APIConstants.CropAdvisoryFavouriteList = new List<ObjCropAdvisoryFavList>();
            try
            {
                // PopAsync runs only when the stack holds pages, and any exception is logged, not
                // rethrown.
                if (Navigation.NavigationStack.Any())
                {
                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex, "D:\\Work\\Meghdoot\\Code\\PRIDALOR_APP\\PRIDALOR\\PRIDALOR\\Views\\MenuViews\\FavouriteAdvisoryListView.xaml.cs", "GotoBackPage", 72, "");
            }

        }
        /// <summary>
        /// Returns InsertStatus, which no path here sets to true, so callers always get false.
        /// </summary>
        public async Task<bool> GetCropAdvisFavList()
        {
            // Every exit path reaches the reset after the try/catch, so the loading indicator does
            // not stay on.
            IsLoading = true;
            bool InsertStatus = false;
            try
            {
                _Userlogindetails = new List<UserLoginDetails>();
                _Userlogindetails = await UserinfoDbServices.GetUserLogindetails();
                // Needs both a connection and at least one stored login; otherwise the empty state
                // shows and the API is not called.
                if (Utils.CheckInternet() == true && _Userlogindetails.Count > 0)
                {
                    string AppConstantsPaths = APIConstants.GetCropAdvisoryFavouriteList;
                    var objCropAdvisoryFavList = new JObject();
                    // The request body carries the first login record's TypeOfRole as Id, the
                    // selected language and a fixed refresh date literal.
                    objCropAdvisoryFavList.Add("Id", _Userlogindetails[0].TypeOfRole);
                    objCropAdvisoryFavList.Add("LanguageType", APIConstants.CurrentSelectedLang);
                    objCropAdvisoryFavList.Add("RefreshDateTime", "2019-01-01");
                    var Objcropadvfavlist = await WebApiServices.CropAdvisoryApiServices.GetCropAdvisoryFavoriteList(objCropAdvisoryFavList, AppConstantsPaths);
                    CropAdvisoryDetailsApi = Objcropadvfavlist;
                    if (CropAdvisoryDetailsApi != null)
                    {
                        if (CropAdvisoryDetailsApi.ObjCropAdvisoryFavList != null && CropAdvisoryDetailsApi.ObjCropAdvisoryFavList.Count > 0)
                        {
                            // The shared list references the same item objects, so the rating and
                            // date edits below also show through it.
                            APIConstants.CropAdvisoryFavouriteList = CropAdvisoryDetailsApi.ObjCropAdvisoryFavList;
                            foreach (var item in CropAdvisoryDetailsApi.ObjCropAdvisoryFavList)
                            {
                                // With FeedbackID above zero, AvgFeedback picks one flag, e.g. 3
                                // sets only FeedBackThree. A value outside 0 to 5 matches no
                                // branch and leaves the flags as received. FeedbackID of zero or
                                // less shows NoFeedBack.
                                if (item.FeedbackID > 0)
                                {
                                    if (item.AvgFeedback == 0)
                                    {
                                        item.NoFeedBack = true;
                                        item.FeedBackOne = false;
                                        item.FeedBackTwo = false;
                                        item.FeedBackThree = false;
                                        item.FeedBackFour = false;
                                        item.FeedBackFive = false;
                                    }
                                    if (item.AvgFeedback == 1)
                                    {
                                        item.NoFeedBack = false;
                                        item.FeedBackOne = true;
                                        item.FeedBackTwo = false;
                                        item.FeedBackThree = false;
                                        item.FeedBackFour = false;
                                        item.FeedBackFive = false;
                                    }
                                    if (item.AvgFeedback == 2)
                                    {
                                        item.NoFeedBack = false;
                                        item.FeedBackOne = false;
                                        item.FeedBackTwo = true;
                                        item.FeedBackThree = false;
                                        item.FeedBackFour = false;
                                        item.FeedBackFive = false;
                                    }
                                    if (item.AvgFeedback == 3)
                                    {
                                        item.NoFeedBack = false;
                                        item.FeedBackOne = false;
                                        item.FeedBackTwo = false;
                                        item.FeedBackThree = true;
                                        item.FeedBackFour = false;
                                        item.FeedBackFive = false;
                                    }
                                    if (item.AvgFeedback == 4)
                                    {
                                        item.NoFeedBack = false;
                                        item.FeedBackOne = false;
                                        item.FeedBackTwo = false;
                                        item.FeedBackThree = false;
                                        item.FeedBackFour = true;
                                        item.FeedBackFive = false;
                                    }
                                    if (item.AvgFeedback == 5)
                                    {
                                        item.NoFeedBack = false;
                                        item.FeedBackOne = false;
                                        item.FeedBackTwo = false;
                                        item.FeedBackThree = false;
                                        item.FeedBackFour = false;
                                        item.FeedBackFive = true;
                                    }
                                }
                                else
                                {
                                    item.NoFeedBack = true;
                                    item.FeedBackOne = false;
                                    item.FeedBackTwo = false;
                                    item.FeedBackThree = false;
                                    item.FeedBackFour = false;
                                    item.FeedBackFive = false;
                                }
                                // CreatedDate is compared as text in dd-MM-yyyy form against the
                                // device's today and yesterday. A match becomes the localized
                                // today or yesterday word, and any other date or format is left
                                // unchanged.
                                var CurrentDate = DateTime.Today.AddDays(-1);
                                if (item.CreatedDate == DateTime.Today.ToString("dd-MM-yyyy"))
                                {
                                    item.CreatedDate = Resx.AppResources.today;
                                }
                                else if (item.CreatedDate == CurrentDate.ToString("dd-MM-yyyy"))
                                {
                                    item.CreatedDate = Resx.AppResources.yesterday;
                                }
                            }
                          
                            foreach (var item in CropAdvisoryDetailsApi.ObjCropAdvisoryFavList)
                            {
                                // An empty image URL is replaced with a local image name. CCropImg
                                // is always derived from the category ID.
                                if (string.IsNullOrEmpty(item.CropImageURL))
                                {
                                    item.CropImageURL = "defult_crop_plane";                                    
                                }
                                item.CCropImg = Utils.CropImages(item.CategoryID);

                            }

                            // Replaces the whole collection with one built from the response,
                            // dropping any previously shown items.
                            vm.LocationsList = new System.Collections.ObjectModel.ObservableCollection<ObjCropAdvisoryFavList>(CropAdvisoryDetailsApi.ObjCropAdvisoryFavList);
                            lv_favAdvlist.IsVisible = true;
                            vm.IsNoData = false;
                        }
                        else
                        {
                            // The list stays hidden until a later load returns items.
                            lv_favAdvlist.IsVisible = false;
                            // The empty state shows for a response with no items.
                            vm.IsNoData = true;
                            IsLoading = false;
                        }
                    }
                    else
                    {
                        // A null response shows the empty state. IsLoading is cleared by the reset
                        // after the try/catch.
                        lv_favAdvlist.IsVisible = false;
                        vm.IsNoData = true;
                    }
                }
                else
                {
                    lv_favAdvlist.IsVisible = false;
                    vm.IsNoData = true;
                    IsLoading = false;
                }
            }
            catch (Exception Ex)
            {
                // Failures in the database read, API call or item mapping end here. List
                // visibility and IsNoData keep whatever values they held before.
                string err = Ex.Message.ToString();
                InsertStatus = false;
                IsLoading = false;
            }
            // Runs on every path, including after the catch.
            IsLoading = false;
            return InsertStatus;
        }
        #endregion

        private async void lv_favAdvlist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Takes the first selected item, and a null result means no selection.
            var currentSelection = e.CurrentSelection.FirstOrDefault()as ObjCropAdvisoryFavList;
            if (currentSelection != null)
            {
                // The shared detail list and feedback value are reset on each selection before
                // refilling.
                APIConstants.CropAdvisoryDetailFavouriteList.Clear();
                APIConstants.FeedBackValue = 0;
                // Every loaded item is copied, not only the selected one, so the detail page gets
                // the whole favourites list.
                if (CropAdvisoryDetailsApi.ObjCropAdvisoryFavList != null && CropAdvisoryDetailsApi.ObjCropAdvisoryFavList.Any())
                {
                    foreach (var item in CropAdvisoryDetailsApi.ObjCropAdvisoryFavList)
                    {
                        // The JSON round trip converts each favourite into ObjCropAdvisoryDetail
                        // by matching property names, so properties with no counterpart are
                        // dropped. The copies carry the already rewritten CreatedDate and rating
                        // flags.
                        var val = JsonConvert.SerializeObject(item);
                        ObjCropAdvisoryDetail objCropAdvisoryDetail = JsonConvert.DeserializeObject<ObjCropAdvisoryDetail>(val);
                        APIConstants.CropAdvisoryDetailFavouriteList.Add(objCropAdvisoryDetail);
                    }
                }
                // For Karnataka and Uttarakhand, AsdID is passed as the fourth argument. Every
                // other state passes BlockID.
                if (currentSelection.StateID == (int)StateEnum.Karnataka || currentSelection.StateID == (int)StateEnum.UTTRAKHAND)
                {
                    await Navigation.PushAsync(new CropAdvisoryPage(0, currentSelection.StateID, currentSelection.DistrictID, currentSelection.AsdID, true));
                }
                else
                {
                    await Navigation.PushAsync(new CropAdvisoryPage(0, currentSelection.StateID, currentSelection.DistrictID, currentSelection.BlockID, true));
                }

            }
            // Clearing the selection lets the same item be chosen again. Any handler call this
            // triggers gets no current selection, so the null check skips it.
            lv_favAdvlist.SelectedItem = null;
        }
    }


}
