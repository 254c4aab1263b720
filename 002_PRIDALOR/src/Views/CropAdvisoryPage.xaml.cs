/*
 * Shows one crop advisory at a time from a filtered list and lets the user page through it, share
 * a deep link to its location, and submit a star rating as feedback. The constructor stores the
 * state, district, block and start index in static APIConstants fields. OnAppearing reads them
 * back through OnIntializeData, which picks the source list (favourites, current location or the
 * full cached list), wires the arrow taps, loads localised texts and then calls DataBinding. The
 * static Position is the index into CropAdvisoryAllList that paging, sharing and feedback all
 * read. Feedback is posted to a web API, the matching list entry is updated, and the whole list is
 * written to the local database.
 */
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PRIDALOR.PCLUtils;
using System.Collections.Generic;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Models;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.WebAPI.WebApiServices;
using System.Collections.ObjectModel;
using FFImageLoading.Forms;
using PRIDALOR.Resx;
using Newtonsoft.Json.Linq;
using System.Linq;
using System;
using PRIDALOR.Views.BaseView;
using Xamarin.Essentials;
using PCLStorage;
using PRIDALOR.Models.EnumList;

namespace PRIDALOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CropAdvisoryPage : BasePage
    {
        /// <summary>
        /// Set each time a page appears; being static, it points at whichever instance appeared
        /// last.
        /// </summary>
        public static CropAdvisoryPage Instance;
        CropAdvisoryDetailsModel CropAdvisoryDetailsApi
         = new CropAdvisoryDetailsModel();

        /// <summary>
        /// Advisories for the selected district and block, rebuilt on every appearance; Position
        /// indexes into it.
        /// </summary>
        public List<ObjCropAdvisoryDetail> CropAdvisoryAllList = new List<ObjCropAdvisoryDetail>();
        public List<CropAdvisoryDetails> cropDetailsList = new List<CropAdvisoryDetails>();
        private List<UserLoginDetails> _Userlogindetails = new List<UserLoginDetails>();
        /// <summary>
        /// Static, so these values are shared by all instances of the page and outlive any one of
        /// them.
        /// </summary>
        public static int AdvisoryID, Position, DistrictId;
        private ObservableCollection<CropAdvisoryImages> _AdvisoryImage = new ObservableCollection<CropAdvisoryImages>();
        public bool IsMyFavScreen;
        private ObservableCollection<AdvAudioImage> _AdvAudioImage = new ObservableCollection<AdvAudioImage>();
        /// <summary>
        /// Localised texts, empty until OnIntializeData fills them from AppResources on first
        /// appearance.
        /// </summary>
        public string FeedBackAlert = "", FeedBackraSuc = "", FeedBackraFail = "", NofeedBackalert = "",
         AddtoFavSucess = "", AddtoFavFail = "", AddtoFavAlert = "", AlertMsg = "", CancelMsg = "", OkayMsg = "",
         YesMsg = "", NoMsg = "", SucessMsg = "", FailMsg = "", PlsCheIntMsg = "", WrongMsg = "";

        /// <summary>
        /// Id is the starting index into the advisory list and isMyFav selects the favourites
        /// source. The filter values go into static APIConstants fields, not instance fields, so
        /// constructing another page with other values changes what this one shows when it
        /// reappears.
        /// </summary>
        public CropAdvisoryPage(int Id, int stateID, int districtID, int blockID, bool isMyFav = false)
        {
            try
            {
                InitializeComponent();
                APIConstants.StateIdCA = stateID;
                APIConstants.DistrictIdCA = districtID;
                APIConstants.BlockIdCA = blockID;
                APIConstants.PositionIdCA = Id;
                IsMyFavScreen = isMyFav;
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, leaving whichever assignments ran before it.
                PridalorErrorLogging.Write(ex);
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including a return from a pushed VideoPreview, so the
            // list, Position and tap handlers are rebuilt each time.
            OnIntializeData();
        }

        private void OnIntializeData()
        {
            BindingContext = this;
            // Resets the index to the constructor's start value on every appearance, so paging is
            // not kept. For example, opened with Id 2, paged to 4, then a video was pushed and
            // closed: Position is 2 again, unless PositionIdCA changed meanwhile.
            Position = APIConstants.PositionIdCA;
            NavigationBarVisible = true;
            IsTitleVisible = true;
            TitleLabel = AppResources.advisor;
            LeftIconSource = "back";
            IsNavItem3Visible = false;
            BottomTabBarVisible = false;
            IsNavItem2Visible = true;
            NavItem2IconSource = "share_wh";
            LeftIconCommand = new Command(() =>
           {
               GoToBackPage();
           }
             );
            NavItem2Command = new Command(() =>
            {
                ShareExternal();
            }
            );
            // Gives languageLbl the dark-green fill with white text and regionalLbl the inverse,
            // marking the first as active.
            languageLbl.BackgroundColor = (Color)Application.Current.Resources["DarkGreen"];
            languageLbl.TextColor = (Color)Application.Current.Resources["WhiteColor"];

            regionalLbl.BackgroundColor = (Color)Application.Current.Resources["WhiteColor"];
            regionalLbl.TextColor = (Color)Application.Current.Resources["DarkGreen"];

            Instance = this;

            if (IsMyFavScreen)
            {
                // For Karnataka and Uttarakhand the second filter compares against AsdID instead
                // of BlockID; ShareExternal's link makes the same split.
                if (APIConstants.StateIdCA == (int)StateEnum.Karnataka || APIConstants.StateIdCA == (int)StateEnum.UTTRAKHAND)
                    CropAdvisoryAllList = APIConstants.CropAdvisoryDetailFavouriteList.Where(C => C.DistrictID == APIConstants.DistrictIdCA && C.AsdID == APIConstants.BlockIdCA)?.ToList();
                else
                    CropAdvisoryAllList = APIConstants.CropAdvisoryDetailFavouriteList.Where(C => C.DistrictID == APIConstants.DistrictIdCA && C.BlockID == APIConstants.BlockIdCA)?.ToList();
            }
            else
            {

                // A "Yes" flag takes the current-location list without filtering and is cleared at
                // once, so the next appearance uses the district and block filter again.
                if (APIConstants.IsCurrentLoc == "Yes")
                {
                    CropAdvisoryAllList = APIConstants.CropAdvisoryDetailCurrLocList;
                    APIConstants.IsCurrentLoc = "";
                }
                else
                {
                    // When the full list is null, CropAdvisoryAllList keeps its previous contents,
                    // which start empty.
                    if (APIConstants.CropAdvisoryDetailsALLList != null)
                    {
                        if (APIConstants.StateIdCA == (int)StateEnum.Karnataka || APIConstants.StateIdCA == (int)StateEnum.UTTRAKHAND)
                            CropAdvisoryAllList = APIConstants.CropAdvisoryDetailsALLList.Where(C => C.DistrictID == APIConstants.DistrictIdCA && C.AsdID == APIConstants.BlockIdCA)?.ToList();
                        else
                            CropAdvisoryAllList = APIConstants.CropAdvisoryDetailsALLList.Where(C => C.DistrictID == APIConstants.DistrictIdCA && C.BlockID == APIConstants.BlockIdCA)?.ToList();
                    }
                }
            }

            TapGestureRecognizer PreClickedevent = new TapGestureRecognizer();
            PreClickedevent.Tapped += (s, e) =>
            {
                OnPrevClick();
            };
            // Clearing before adding leaves exactly one tap handler per arrow, even though this
            // runs on every appearance.
            lb_Leftarrow.GestureRecognizers.Clear();
            lb_Leftarrow.GestureRecognizers.Add(PreClickedevent);

            TapGestureRecognizer NextClickedevent = new TapGestureRecognizer();
            NextClickedevent.Tapped += (s, e) =>
            {
                OnNextClick();
            };
            lb_Rightarrow.GestureRecognizers.Clear();
            lb_Rightarrow.GestureRecognizers.Add(NextClickedevent);

            AlertMsg = AppResources.alert;
            CancelMsg = AppResources.cancel;
            OkayMsg = AppResources.Okay;
            YesMsg = AppResources.yes;
            NoMsg = AppResources.no;
            SucessMsg = AppResources.success;
            FailMsg = AppResources.fail;
            PlsCheIntMsg = AppResources.plsconnecttoInternet;
            NofeedBackalert = AppResources.starratingaler;
            WrongMsg = AppResources.wentwrngmsg;
            FeedBackAlert = AppResources.feedbackalert;
            FeedBackraSuc = AppResources.feedbacksucess;
            FeedBackraFail = AppResources.feedbackfail;
            AddtoFavSucess = AppResources.adedfavt;
            AddtoFavFail = AppResources.adingfail;
            AddtoFavAlert = AppResources.addtofavoritealert;
            // Called last, once the list, Position and texts are all set.
            DataBinding();
        }

        private async void GotoVideoPreview(string Link)
        {
            await Navigation.PushAsync(new VideoPreview(Link), true);
        }

        /// <summary>
        /// Builds a deep link from APIConstants.DeepLink plus the state, district and block of the
        /// advisory at Position and hands it to the Xamarin.Essentials share sheet. For example,
        /// state 5, district 12 and block 30 give DeepLink followed by
        /// "StateID=5/DistrictID=12/BlockID=30". Any exception is caught and only its message is
        /// read, so the user sees nothing.
        /// </summary>
        async void ShareExternal()
        {
            string shareurl = "";

            try
            {
                if (CropAdvisoryAllList.Any())
                {
                    // Also records the shown advisory's ID in the static AdvisoryID, the value
                    // SavetoFeedbackList posts.
                    AdvisoryID = CropAdvisoryAllList[Position].CropAdvisoryID; var SelectedLa = APIConstants.CurrentSelectedLang;
                }

                if (CropAdvisoryAllList[Position].StateID == (int)StateEnum.Karnataka || CropAdvisoryAllList[Position].StateID == (int)StateEnum.UTTRAKHAND)
                {
                    // Karnataka and Uttarakhand links carry ASDID with the AsdID value in place of
                    // BlockID.
                    shareurl = $"{APIConstants.DeepLink}" + "StateID=" + $"{CropAdvisoryAllList[Position].StateID}"
                  + "/" + "DistrictID=" + $"{CropAdvisoryAllList[Position].DistrictID}"
                   + "/" + "ASDID=" + $"{ CropAdvisoryAllList[Position].AsdID}";
                }
                else
                {
                    shareurl = $"{APIConstants.DeepLink}" + "StateID=" + $"{CropAdvisoryAllList[Position].StateID}"
                 + "/" + "DistrictID=" + $"{CropAdvisoryAllList[Position].DistrictID}"
                  + "/" + "BlockID=" + $"{ CropAdvisoryAllList[Position].BlockID}";
                }

                await Share.RequestAsync(new ShareTextRequest
                {
                    Uri = shareurl,
                    Text = AppResources.shareTxt,
                    Title = AppResources.meghdootTxt
                });
            }
            catch (Exception ex)
            {
                string sa = ex.Message.ToString();
            }
        }

        /// <summary>
        /// Moves Position forward by one, then hides the left arrow on the first item and the right
        /// arrow on the last. For example, with 3 items at Position 1 it moves to 2, shows the left
        /// arrow and hides the right.
        /// </summary>
        async void OnNextClick()
        {
            // The recommendation section is made visible again whenever the user pages.
            stack_recomm.IsVisible = true;
            try
            {
                // Paging on stops at the last item, so Position never passes the last index.
                if (Position == CropAdvisoryAllList.Count() - 1)
                {
                    Position = CropAdvisoryAllList.Count - 1;
                }
                else
                {
                    Position++;
                }
                if (Position == 0)
                {
                    lb_Leftarrow.IsVisible = false;
                }
                else
                {
                    lb_Leftarrow.IsVisible = true;
                }
                if (Position == CropAdvisoryAllList.Count() - 1)
                {
                    lb_Rightarrow.IsVisible = false;
                }
                else
                {
                    lb_Rightarrow.IsVisible = true;
                }
                // The current images are cleared before GetCropAdvisory loads the advisory at the
                // new Position, and CheckAttach runs only after that load completes.
                ImagesRemoval();
                await GetCropAdvisory();
                CheckAttach();
            }
            catch (Exception ex)
            {
                string sa = ex.Message.ToString();
            }
        }

        /// <summary>
        /// Mirrors OnNextClick but steps back and holds at 0. For example, with 3 items at Position
        /// 1 it moves to 0, hides the left arrow and shows the right.
        /// </summary>
        async void OnPrevClick()
        {
            stack_recomm.IsVisible = true;
            try
            {
                if (Position == 0)
                {
                    Position = 0;
                }
                else
                {
                    Position--;
                }
                if (Position == 0)
                {
                    lb_Leftarrow.IsVisible = false;
                }
                else
                {
                    lb_Leftarrow.IsVisible = true;
                }
                if (Position == CropAdvisoryAllList.Count() - 1)
                {
                    lb_Rightarrow.IsVisible = false;
                }
                else
                {
                    lb_Rightarrow.IsVisible = true;
                }
                ImagesRemoval();
                await GetCropAdvisory();
                CheckAttach();
            }
            catch (Exception ex)
            {
                string sa = ex.Message.ToString();
            }
        }

        /// <summary>
        /// Sends the rating held in APIConstants.FeedBackValue for the advisory in AdvisoryID. A
        /// zero or negative value shows the no-rating alert and an empty list shows the generic
        /// error. Values 1, 2 and 3 end here with no prompt and no request. Any other positive
        /// value asks the user to confirm before sending.
        /// </summary>
        private async void SavetoFeedbackList()
        {

            if (APIConstants.FeedBackValue > 0)
            {
                if (CropAdvisoryAllList != null && CropAdvisoryAllList.Any())
                {
                    // Login details are read before the prompt; the first entry supplies the user
                    // fields of the request.
                    List<UserLoginDetails> LoginDetails = await UserinfoDbServices.GetUserLogindetails();
                    if (APIConstants.FeedBackValue != 3 && APIConstants.FeedBackValue != 2 && APIConstants.FeedBackValue != 1)
                    {
                        var result = await DisplayAlert("", FeedBackAlert, YesMsg, NoMsg);
                        if (result)
                        {
                            try
                            {
                                // Needs a positive AdvisoryID and at least one stored login;
                                // otherwise the generic error is shown and nothing is sent.
                                if (AdvisoryID > 0 && LoginDetails != null && LoginDetails.Any())
                                {
                                    string Urlval = APIConstants.SaveCropAdvisoryFeedbackList;
                                    // FeedbackID is sent as 0, and the first login's TypeOfRole
                                    // fills the profile, created-by and updated-by fields alike.
                                    JObject values = new JObject();
                                    values.Add("FeedbackID", 0);
                                    values.Add("CropAdvisoryID", AdvisoryID);
                                    values.Add("UserProfileID", LoginDetails[0].TypeOfRole);
                                    values.Add("Rating", APIConstants.FeedBackValue);
                                    values.Add("Createdby", LoginDetails[0].TypeOfRole);
                                    values.Add("Updatedby", LoginDetails[0].TypeOfRole);
                                    if (Utils.CheckInternet())
                                    {
                                        try
                                        {
                                            IsLoading = true;
                                            // The response is read for IsSuccessful, ErrorMessage
                                            // and NewID.
                                            var response = await CropCategoryApiServices.SavetoFavoriteListAPI(values, Urlval);
                                            if (response.IsSuccessful)
                                            {
                                                // On success, the first entry with the same
                                                // CropAdvisoryID as the one at Position takes the
                                                // server's NewID as FeedbackID and the submitted
                                                // rating as AvgFeedback, and the whole list is then
                                                // saved to the local database.
                                                var Data = CropAdvisoryAllList[Position];
                                                var _dayWise = CropAdvisoryAllList.Where(i => i.CropAdvisoryID == Data.CropAdvisoryID).ToList();
                                                int index = CropAdvisoryAllList.IndexOf(_dayWise[0]);
                                                _dayWise[0].FeedbackID = response.NewID;
                                                _dayWise[0].AvgFeedback = APIConstants.FeedBackValue;
                                                CropAdvisoryAllList[index] = _dayWise[0];
                                                await CropAdvisorydbServices.InsertCropAdvisoryDetails(CropAdvisoryAllList);
                                                // Clears the shared rating so it is not sent twice,
                                                // and sets FromAdvisory to "AdviFavFeed" before the
                                                // success alert and the pop to the root page.
                                                APIConstants.FeedBackValue = 0;
                                                APIConstants.FromAdvisory = "AdviFavFeed";
                                                IsLoading = false;
                                                await DisplayAlert("", FeedBackraSuc, OkayMsg);
                                                await Navigation.PopToRootAsync(false);
                                            }
                                            else
                                            {
                                                // On a failed response the rating is still cleared,
                                                // so the user must choose it again. The server's
                                                // message is shown unless it is null, empty or the
                                                // literal text "null"; otherwise the generic
                                                // feedback failure text is shown.
                                                APIConstants.FeedBackValue = 0;
                                                IsLoading = false;
                                                if (response.ErrorMessage != null && response.ErrorMessage != "" && response.ErrorMessage != "null")
                                                {
                                                    await DisplayAlert("", response.ErrorMessage.ToString(), OkayMsg);
                                                }
                                                else
                                                {
                                                    await DisplayAlert("", FeedBackraFail, OkayMsg);
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            ex.Message.ToString();
                                            // A thrown request shows the failure text, and
                                            // IsLoading is cleared only after that alert closes.
                                            await DisplayAlert("", FeedBackraFail, OkayMsg);
                                            IsLoading = false;
                                        }
                                    }
                                    else
                                    {
                                        // Without a connection nothing is sent and FeedBackValue
                                        // is kept, so the same rating can be retried.
                                        IsLoading = false;
                                        await DisplayAlert("", PlsCheIntMsg, OkayMsg);
                                    }
                                }
                                else
                                {
                                    IsLoading = false;

                                    await DisplayAlert("", WrongMsg, OkayMsg);
                                }
                            }
                            catch (Exception ex)
                            {
                                ex.Message.ToString();
                            }
                        }
                    }
                }
                else
                {
                    IsLoading = false;
                    await DisplayAlert("", WrongMsg, FailMsg);
                }
            }
            else
            {
                IsLoading = false;
                await DisplayAlert("", NofeedBackalert, OkayMsg);
            }
        }
    }
}
