/*
 * Loads crop advisories for the stored user from a web API, keeps only each district's newest
 * advisories, adds star-rating flags and relative date labels, and binds the result to a list
 * view. The constructor starts the load through DataBind. OnAppearing reloads only when the shared
 * static flag APIConstants.FromAdvisory holds "AdviFavFeed", and clears it afterwards. Selecting a
 * row publishes the bound list through APIConstants.CropAdvisoryDetailsALLList and pushes
 * CropAdvisoryPage. Request parameters such as language, crop and refresh time are read from
 * static APIConstants fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.WebAPI;
using PRIDALOR.Views.BaseView;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using PRIDALOR.Models.EnumList;

namespace PRIDALOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdvisoryListPage : BasePage
    {
        /// <summary>
        /// Holds the latest API response. After a successful load its list is replaced by the
        /// filtered list, and the item-selected handler reads that same list.
        /// </summary>
        CropAdvisoryDetailsModel CropAdvisoryDetailsApi = new CropAdvisoryDetailsModel();
        List<Services.DataBase.Tables.CropAdvisoryDetails> CropAdvisoryList = new List<Services.DataBase.Tables.CropAdvisoryDetails>();
        /// <summary>
        /// Login rows read from the local database. Only the first row is used, and its TypeOfRole
        /// is sent as the request Id.
        /// </summary>
        List<Services.DataBase.Tables.UserLoginDetails> _Userlogindetails = new List<Services.DataBase.Tables.UserLoginDetails>();

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PRIDALOR.Views.AdvisoryListPage"/> class.
        /// </summary>
        public AdvisoryListPage()
        {
            InitializeComponent();
            // Makes the page itself the binding source, so XAML bindings resolve against this
            // page's properties, such as the loading state and title.
            BindingContext = this;
            NavigationBarVisible = true;
            BottomTabBarVisible = false;
            IsTitleVisible = true;
            TitleLabel = AppResources.cropadvlist_title;
            LeftIconSource = "back";
            IsNavItem3Visible = true;

            LeftIconCommand = new Command(() =>
            {
                GoToBackPage();
            });
            // Empties the shared advisory list while this page loads. It is filled again only when
            // the user selects a row.
            APIConstants.CropAdvisoryDetailsALLList = new List<ObjCropAdvisoryDetail>();
            // DataBind is async void and is not awaited, so the constructor returns before the
            // data arrives. Load errors are caught inside GetCropAdvisoryLists.
            DataBind();

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The reload runs only for this flag value. The flag is cleared after the awaited
            // reload so that later appearances do not fetch again.
            if (APIConstants.FromAdvisory == "AdviFavFeed")
            {
                await GetCropAdvisoryLists();
                APIConstants.FromAdvisory = "";
            }
        }
        public async void DataBind()
        {
            // Hides the no-data label before a load. The failure branches below show it again.
            lbl_nodata.IsVisible = false;
            await GetCropAdvisoryLists();
        }

        /// <summary>
        /// Gos to back page.
        /// </summary>
        public void GoToBackPage()
        {
            // PopAsync is not awaited, so GoToBackPage returns before the pop animation finishes.
            if (Navigation.NavigationStack.Any())
            {
                Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Gets the crop advisory lists.
        /// </summary>
        /// <returns>The crop advisory lists.</returns>
        public async Task<bool> GetCropAdvisoryLists()
        {
            // Every branch below, including the catch, sets IsLoading back to false, so the loader
            // is hidden however the method ends.
            IsLoading = true;
            // No path in this method sets this to true, so the returned value is false in every
            // case.
            bool InsertStatus = false;

            try
            {
                _Userlogindetails = new List<Services.DataBase.Tables.UserLoginDetails>();
                _Userlogindetails = await UserinfoDbServices.GetUserLogindetails();
                // Fetching needs both a connection and at least one stored login row. Without
                // either, the list is hidden and the no-data label is shown.
                if (Utils.CheckInternet() && _Userlogindetails != null && _Userlogindetails.Any())
                {
                    string Uri = APIConstants.GetCropAdvisoryFavouriteRatingList;
                    JObject PostDetails = new JObject();
                    PostDetails.Add("Id", _Userlogindetails[0].TypeOfRole);
                    PostDetails.Add("LanguageType", APIConstants.CurrentSelectedLang);
                    // The role type is sent as the fixed text "Farmer". The crop, language and
                    // refresh time come from the shared APIConstants values.
                    PostDetails.Add("Type", "Farmer");
                    PostDetails.Add("CropID", APIConstants.CropID);
                    PostDetails.Add("RefreshDateTime", APIConstants.CurrentDateTime);
                    CropAdvisoryDetailsApi = await Services.WebAPI.WebApiServices.CropAdvisoryApiServices.GetCropAdvisoryDetails(PostDetails, Uri);

                    if (CropAdvisoryDetailsApi != null)
                    {
                        if (CropAdvisoryDetailsApi.ObjCropAdvisoryDetailsList != null && CropAdvisoryDetailsApi.ObjCropAdvisoryDetailsList.Any())
                        {
                            #region NEW BIND
                            List<ObjCropAdvisoryDetail> lst = new List<ObjCropAdvisoryDetail>();
                            // For each distinct district, keeps only the advisories created on
                            // that district's most recent date. For example, if a district has
                            // three items, two from the latest day and one from the day before,
                            // only the two remain. Districts keep the order in which they first
                            // appear in the response.
                            foreach (var name in CropAdvisoryDetailsApi.ObjCropAdvisoryDetailsList.Select(O => O.District).ToList().Distinct())
                            {
                                List<ObjCropAdvisoryDetail> crops = CropAdvisoryDetailsApi.ObjCropAdvisoryDetailsList.Where(C => C.District == name).ToList();
                                // ParseExact needs CreatedDate in exactly dd-MM-yyyy form. Any
                                // other form throws, the catch takes over, and the list is left
                                // unbound.
                                crops = crops.OrderByDescending(O => DateTime.ParseExact(O.CreatedDate, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture)).ToList();
                                // Matches on the raw date string of the newest item, so every item
                                // sharing that exact string is kept.
                                crops = crops.Where(C => C.CreatedDate == crops[0].CreatedDate).ToList();
                                lst.AddRange(crops);
                            }
                            // Replacing the response list means the selection handler later passes
                            // on the filtered list, not the full API result.
                            CropAdvisoryDetailsApi.ObjCropAdvisoryDetailsList = lst;

                            #endregion

                            foreach (var item in CropAdvisoryDetailsApi.ObjCropAdvisoryDetailsList)
                            {
                                // An empty image URL is replaced with a local image resource name,
                                // so the row still has an image source.
                                if (string.IsNullOrEmpty(item.CropImageURL))
                                {
                                    item.CropImageURL = "defult_crop_plane";
                                }

                                // A positive FeedbackID means a rating exists. AvgFeedback 0 to 5
                                // turns on exactly one of the six flags. Any other value leaves
                                // the flags as they came from the model.
                                if (item.FeedbackID > 0)
                                {
                                    if(item.AvgFeedback == 0)
                                    {
                                        item.NoFeedBack = true;
                                        item.FeedBackOne = false;
                                        item.FeedBackTwo = false;
                                        item.FeedBackThree = false;
                                        item.FeedBackFour = false;
                                        item.FeedBackFive = false;
                                    }
                                    if(item.AvgFeedback == 1)
                                    {
                                        item.NoFeedBack = false;
                                        item.FeedBackOne = true;
                                        item.FeedBackTwo = false;
                                        item.FeedBackThree = false;
                                        item.FeedBackFour = false;
                                        item.FeedBackFive = false;
                                    }
                                    if(item.AvgFeedback == 2)
                                    {
                                        item.NoFeedBack = false;
                                        item.FeedBackOne = false;
                                        item.FeedBackTwo = true;
                                        item.FeedBackThree = false;
                                        item.FeedBackFour = false;
                                        item.FeedBackFive = false;
                                    }
                                    if(item.AvgFeedback == 3)
                                    {
                                        item.NoFeedBack = false;
                                        item.FeedBackOne = false;
                                        item.FeedBackTwo = false;
                                        item.FeedBackThree = true;
                                        item.FeedBackFour = false;
                                        item.FeedBackFive = false;
                                    }
                                    if(item.AvgFeedback == 4)
                                    {
                                        item.NoFeedBack = false;
                                        item.FeedBackOne = false;
                                        item.FeedBackTwo = false;
                                        item.FeedBackThree = false;
                                        item.FeedBackFour = true;
                                        item.FeedBackFive = false;
                                    }
                                    if(item.AvgFeedback == 5)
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
                                    // An item with no feedback record shows the no-feedback state.
                                    item.NoFeedBack = true;
                                    item.FeedBackOne = false;
                                    item.FeedBackTwo = false;
                                    item.FeedBackThree = false;
                                    item.FeedBackFour = false;
                                    item.FeedBackFive = false;
                                }
                                // Runs after the district filtering because that step parses
                                // CreatedDate. Once a date is replaced here with localized text
                                // such as "Today", it could no longer be parsed. Dates other than
                                // today and yesterday keep their dd-MM-yyyy text.
                                var ysDate = DateTime.Today.AddDays(-1);
                                if (item.CreatedDate == DateTime.Today.ToString("dd-MM-yyyy"))
                                {
                                    item.CreatedDate = AppResources.today;
                                }
                                else if (item.CreatedDate == ysDate.ToString("dd-MM-yyyy"))
                                {
                                    item.CreatedDate = AppResources.yesterday;
                                }
                            }
                            lv_AdvisoryList.ItemsSource = CropAdvisoryDetailsApi.ObjCropAdvisoryDetailsList;
                            // Removing the handler before adding it keeps a single subscription
                            // when the list is reloaded from OnAppearing.
                            lv_AdvisoryList.ItemSelected -= Lv_AdvisoryList_ItemSelected;
                            lv_AdvisoryList.ItemSelected += Lv_AdvisoryList_ItemSelected;
                            IsLoading = false;
                        }
                        else
                        {
                            // The API returned an empty list or no list at all, so the page shows
                            // the no-data label.
                            lv_AdvisoryList.IsVisible = false;
                            lbl_nodata.IsVisible = true;
                            IsLoading = false;
                        }
                    }
                    else
                    {
                        lv_AdvisoryList.IsVisible = false;
                        lbl_nodata.IsVisible = true;
                        IsLoading = false;
                    }
                }
                else
                {
                    lv_AdvisoryList.IsVisible = false;
                    lbl_nodata.IsVisible = true;
                    IsLoading = false;
                }

            }
            catch (Exception ex)
            {
                // Errors are swallowed here. The page keeps whatever it showed before, and the
                // loader is hidden.
                ex.Message.ToString();
                InsertStatus = false;
                IsLoading = false;
            }
            return InsertStatus;
        }

        private void Lv_AdvisoryList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Publishes the current filtered list through a shared static field, where code
            // outside this page can read it after navigation.
            APIConstants.CropAdvisoryDetailsALLList = CropAdvisoryDetailsApi.ObjCropAdvisoryDetailsList;
            var obj = e.SelectedItem as ObjCropAdvisoryDetail;

            // Clearing SelectedItem below raises ItemSelected again with a null item. This check
            // ignores that second event.
            if (e.SelectedItem != null)
            {
                // Resets the shared feedback value to 0 before opening the detail page.
                APIConstants.FeedBackValue = 0;
                // For Karnataka and Uttarakhand the fourth constructor argument is AsdID; for
                // every other state it is BlockID.
                if (obj.StateID == (int)StateEnum.Karnataka || obj.StateID == (int)StateEnum.UTTRAKHAND)
                {
                    Navigation.PushAsync(new CropAdvisoryPage(0, obj.StateID, obj.DistrictID, obj.AsdID, false), true);
                }
                else
                {
                    Navigation.PushAsync(new CropAdvisoryPage(0, obj.StateID, obj.DistrictID, obj.BlockID, false), true);
                }
                // Clears the selection so that tapping the same row again raises ItemSelected and
                // opens the page again.
                try
                {
                    ((ListView)sender).SelectedItem = null;
                }
                catch (Exception ex)
                {
                    // A failure while clearing the selection is ignored. The navigation has
                    // already been started.
                    ex.Message.ToString();
                }

            }

        }
    }
}
