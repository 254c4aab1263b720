/*
 * Lets the user rate one crop advisory with stars, optionally answer two questions and leave a
 * comment, and posts that feedback to the web API. The constructor receives the advisory plus the
 * caller's full advisory list, and VisibilityMethod decides whether to show the entry form or the
 * rating already given. Star tap handlers store the chosen value in APIConstants.FeedBackValue,
 * which SubmitGesture_Tapped reads to build a JObject after a confirmation dialog and hands to
 * ApiCallForFeedBack. On a successful save the matching list entry gets the new feedback ID and
 * rating, the whole list is written back to the local database, shared flags on APIConstants are
 * set and the page pops itself.
 */
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase;
using PRIDALOR.Services.DataBase.DBInterfaces;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI.WebApiServices;
using PRIDALOR.Views.BaseView;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace PRIDALOR.Views.CropAdvisoryView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CropAdvisoryFeedbackView : BasePage
    {
        /// <summary>
        /// Advisory being rated; read by VisibilityMethod, by the payload builder, and by the
        /// success path to find its entry in CropAdvisoryAllList.
        /// </summary>
        ObjCropAdvisoryDetail objCropAdvisoryDetail;
        /// <summary>
        /// Caller's advisory list; after a successful save it is updated and saved to the local
        /// database in full, so it is expected to contain the advisory being rated.
        /// </summary>
        public List<ObjCropAdvisoryDetail> CropAdvisoryAllList = new List<ObjCropAdvisoryDetail>();
        /// <summary>
        /// Localized feedback texts filled in the constructor: the confirmation question before
        /// submit, the success toast, the fallback failure text and the prompt shown when no star
        /// was chosen.
        /// </summary>
        public string FeedBackAlert = "";
        public string FeedBackraSuc = "";
        public string FeedBackraFail = "";
        public string NofeedBackalert = "";
        public string AddtoFavSucess = "";
        public string AddtoFavFail = "";
        public string AddtoFavAlert = "";

        #region "Alerts"
        /// <summary>
        /// Generic localized dialog captions and messages, copied from AppResources in the
        /// constructor.
        /// </summary>
        public string AlertMsg = "";
        public string CancelMsg = "";
        public string OkayMsg = "";
        public string YesMsg = "";
        public string NoMsg = "";
        public string SucessMsg = "";
        public string FailMsg = "";
        public string PlsCheIntMsg = "";
        public string WrongMsg = "";
        #endregion
        /// <summary>
        /// InitializeComponent must run first so the named XAML controls exist, and the advisory
        /// must be stored before VisibilityMethod, which reads it; a null advisory would make that
        /// call throw.
        /// </summary>
        public CropAdvisoryFeedbackView(ObjCropAdvisoryDetail _objCropAdvisoryDetail,List<ObjCropAdvisoryDetail> cropAdvisoryAllList)
        {
            InitializeComponent();
            objCropAdvisoryDetail = _objCropAdvisoryDetail;
            CropAdvisoryAllList = cropAdvisoryAllList;
            TitleLabel = AppResources.cropAdvisoryFeedback;
            LeftIconSource = "back";
            // The back command starts GoToBackPage without awaiting it.
            LeftIconCommand = new Command(() => { GoToBackPage(); });
            IsNavItem1Visible = true;
            NavItem1IconSource = "back";
            IsNavItem1IconVisible = false;
            BottomTabBarVisible = false;
            // VisibilityMethod only toggles controls, so running it before the message strings
            // below are loaded has no effect on them.
            VisibilityMethod();
            AlertMsg = AppResources.alert;
            CancelMsg = AppResources.cancel;
            OkayMsg = AppResources.Okay;
            YesMsg = AppResources.yes;
            NoMsg = AppResources.no;
            SucessMsg = AppResources.success;
            FailMsg = AppResources.fail;
            PlsCheIntMsg = AppResources.plsconnecttoInternet;
            NofeedBackalert = AppResources.starratingaler;
            WrongMsg =AppResources.wentwrngmsg;
            FeedBackAlert = AppResources.feedbackalert;
            FeedBackraSuc = AppResources.feedsucess;   
            FeedBackraFail = AppResources.feedfail;
            AddtoFavSucess = AppResources.adedfavt;
            AddtoFavFail = AppResources.adingfail;
            AddtoFavAlert = AppResources.addtofavoritealert;   
        }
        /// <summary>
        /// Chooses between the star entry layout and the read-only layout showing an earlier
        /// rating, based on the stored advisory.
        /// </summary>
        public void VisibilityMethod()
        {
            // A positive FeedbackID means feedback was already saved, for example the NewID
            // written back by ApiCallForFeedBack; the entry layout and feedBackStc are hidden and
            // the given-rating layout shown.
            if (objCropAdvisoryDetail.FeedbackID > 0)   // (Already feeddback given by user)
            {
                st_feedbacklay.IsVisible = false;
                st_ratinggiven.IsVisible = true;
                feedBackStc.IsVisible = false;
                
                // Each branch marks one rating icon as selected by swapping its plain and selected
                // images, so a single icon is highlighted rather than a filled row. An AvgFeedback
                // outside 1 to 5, including 0, leaves the icons as the XAML set them.
                if (objCropAdvisoryDetail.AvgFeedback > 0)
                {
                    if (objCropAdvisoryDetail.AvgFeedback == 1)
                    {
                        ratingOne.IsVisible = false;
                        SelectedratingOne.IsVisible = true;

                        ratingThre.IsVisible = true;
                        SelectedratingThre.IsVisible = false;

                        ratingFour.IsVisible = true;
                        SelectedratingFour.IsVisible = false;

                        ratingFive.IsVisible = true;
                        SelectedratingFive.IsVisible = false;
                    }
                    // For 2, every plain icon is shown and every selected icon hidden.
                    if (objCropAdvisoryDetail.AvgFeedback == 2)
                    {
                        ratingOne.IsVisible = true;
                        SelectedratingOne.IsVisible = false;

                        ratingThre.IsVisible = true;
                        SelectedratingThre.IsVisible = false;

                        ratingFour.IsVisible = true;
                        SelectedratingFour.IsVisible = false;

                        ratingFive.IsVisible = true;
                        SelectedratingFive.IsVisible = false;
                    }
                    if (objCropAdvisoryDetail.AvgFeedback == 3)
                    {
                        ratingOne.IsVisible = true;
                        SelectedratingOne.IsVisible = false;

                        ratingThre.IsVisible = false;
                        SelectedratingThre.IsVisible = true;
                        
                        ratingFour.IsVisible = true;
                        SelectedratingFour.IsVisible = false;

                        ratingFive.IsVisible = true;
                        SelectedratingFive.IsVisible = false;
                    }
                    if (objCropAdvisoryDetail.AvgFeedback == 4)
                    {
                        ratingOne.IsVisible = true;
                        SelectedratingOne.IsVisible = false;

                        ratingThre.IsVisible = true;
                        SelectedratingThre.IsVisible = false;

                        ratingFour.IsVisible = false;
                        SelectedratingFour.IsVisible = true;

                        ratingFive.IsVisible = true;
                        SelectedratingFive.IsVisible = false;
                    }
                    if (objCropAdvisoryDetail.AvgFeedback == 5)
                    {
                        ratingOne.IsVisible = true;
                        SelectedratingOne.IsVisible = false;

                        ratingThre.IsVisible = true;
                        SelectedratingThre.IsVisible = false;

                        ratingFour.IsVisible = true;
                        SelectedratingFour.IsVisible = false;

                        ratingFive.IsVisible = false;
                        SelectedratingFive.IsVisible = true;
                    }
                }
            }
            else                                               //  (Not yet give FeedBack by Logged User)
            {
                // No saved feedback yet: show the star entry layout; feedBackStc keeps its XAML
                // state until a star is tapped.
                st_feedbacklay.IsVisible = true;
                st_ratinggiven.IsVisible = false;
                
            }
        }

        /// <summary>
        /// Pops this page off the navigation stack; the callers in this class do not await it.
        /// </summary>
        public async Task GoToBackPage()
        {
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Returns the star entry to all blank and clears the stored rating, so a later submit
        /// shows the no-rating prompt. Used when a 4 or 5 star confirmation is declined and when
        /// there is no internet.
        /// </summary>
        private void EmptyRatings()
        {
            starBlankOne.IsVisible = true;            //empty star post
            starSelectedOne.IsVisible = false;

            starBlankThree.IsVisible = true;            //empty star post
            starSelectedThree.IsVisible = false;

            starBlankFour.IsVisible = true;            //empty star post
            starSelectedFour.IsVisible = false;

            starBlankFive.IsVisible = true;            //empty star post
            starSelectedFive.IsVisible = false;
            // The value lives on APIConstants rather than on this page, so clearing it here
            // matters for any later submit.
            APIConstants.FeedBackValue = 0;
        }
        /// <summary>
        /// Star handlers come in pairs, such as this one and OnstarFOnClicked, that leave the
        /// controls in the same state and store the same value. Each highlights only the tapped
        /// star, stores its value in APIConstants.FeedBackValue and shows feedBackStc.
        /// </summary>
        private void OnstarOneClicked(object sender, EventArgs e)
        {
            starBlankOne.IsVisible = false;             //star post
            starSelectedOne.IsVisible = true;

            starBlankThree.IsVisible = true;            //empty star post
            starSelectedThree.IsVisible = false;

            starBlankFour.IsVisible = true;            //empty star post
            starSelectedFour.IsVisible = false;

            starBlankFive.IsVisible = true;            //empty star post
            starSelectedFive.IsVisible = false;
            APIConstants.FeedBackValue = 1;
            // feedBackStc is hidden in the already-rated state and shown once any star is chosen.
            feedBackStc.IsVisible = true;
        }
        private void OnstarFOnClicked(object sender, EventArgs e)
        {
            starBlankOne.IsVisible = false;             //star post
            starBlankThree.IsVisible = true;
            starBlankFour.IsVisible = true;
            starBlankFive.IsVisible = true;
            starSelectedOne.IsVisible = true;
            starSelectedThree.IsVisible = false;
            starSelectedFour.IsVisible = false;
            starSelectedFive.IsVisible = false;
            feedBackStc.IsVisible = true;
            APIConstants.FeedBackValue = 1;
        }
        /// <summary>
        /// Value 2 leaves every blank star visible and every selected star hidden, so only the
        /// stored value records this choice.
        /// </summary>
        private void OnstarTwoClicked(object sender, EventArgs e)
        {
            starBlankOne.IsVisible = true;
            starSelectedOne.IsVisible = false;

            starBlankThree.IsVisible = true;            //empty star post
            starSelectedThree.IsVisible = false;

            starBlankFour.IsVisible = true;            //empty star post
            starSelectedFour.IsVisible = false;

            starBlankFive.IsVisible = true;            //empty star post
            starSelectedFive.IsVisible = false;
            APIConstants.FeedBackValue = 2;
            feedBackStc.IsVisible = true;
        }
        /// <summary>
        /// Same end state and stored value as OnstarTwoClicked.
        /// </summary>
        private void OnstarFTWClicked(object sender, EventArgs e)
        {
            starBlankOne.IsVisible = true;
            starBlankThree.IsVisible = true;
            starBlankFour.IsVisible = true;
            starBlankFive.IsVisible = true;
            starSelectedOne.IsVisible = false;
            starSelectedThree.IsVisible = false;
            starSelectedFour.IsVisible = false;
            starSelectedFive.IsVisible = false;
            feedBackStc.IsVisible = true;
            APIConstants.FeedBackValue = 2;
        }
        /// <summary>
        /// Highlights the third star pair and stores 3.
        /// </summary>
        private void OnstarThClicked(object sender, EventArgs e)
        {
            starBlankOne.IsVisible = true;
            starSelectedOne.IsVisible = false;

            starBlankThree.IsVisible = false;            
            starSelectedThree.IsVisible = true;

            starBlankFour.IsVisible = true;          
            starSelectedFour.IsVisible = false;

            starBlankFive.IsVisible = true;            //empty star post
            starSelectedFive.IsVisible = false;
            APIConstants.FeedBackValue = 3;
            feedBackStc.IsVisible = true;

        }
        /// <summary>
        /// Same end state and stored value as OnstarThClicked.
        /// </summary>
        private void OnstarFThClicked(object sender, EventArgs e)
        {
            starBlankOne.IsVisible = true;
            starBlankThree.IsVisible = false;
            starBlankFour.IsVisible = true;
            starBlankFive.IsVisible = true;
            starSelectedOne.IsVisible = false;
            starSelectedThree.IsVisible = true;
            starSelectedFour.IsVisible = false;
            starSelectedFive.IsVisible = false;
            feedBackStc.IsVisible = true;
            APIConstants.FeedBackValue = 3;
        }

        /// <summary>
        /// Highlights the fourth star pair and stores 4.
        /// </summary>
        private void OnstarFourClicked(object sender, EventArgs e)
        {

            starBlankOne.IsVisible = true;            //empty star post
            starSelectedOne.IsVisible = false;

            starBlankThree.IsVisible = true;            //empty star post
            starSelectedThree.IsVisible = false;

            starBlankFour.IsVisible = false;             //star post
            starSelectedFour.IsVisible = true;

            starBlankFive.IsVisible = true;            //empty star post
            starSelectedFive.IsVisible = false;
            APIConstants.FeedBackValue = 4;
            feedBackStc.IsVisible = true;
        }
        /// <summary>
        /// Same end state and stored value as OnstarFourClicked.
        /// </summary>
        private void OnstarFFourClicked(object sender, EventArgs e)
        {

            starBlankOne.IsVisible = true;            
            starBlankThree.IsVisible = true;           
            starBlankFour.IsVisible = false;            
            starBlankFive.IsVisible = true;       
            starSelectedOne.IsVisible = false;
            starSelectedThree.IsVisible = false;
            starSelectedFour.IsVisible = true;
            starSelectedFive.IsVisible = false;
            feedBackStc.IsVisible = true;
            APIConstants.FeedBackValue = 4;
        }
        /// <summary>
        /// Highlights the fifth star pair and stores 5.
        /// </summary>
        private void OnstarFiveClicked(object sender, EventArgs e)
        {
            starBlankOne.IsVisible = true;            //empty star post
            starSelectedOne.IsVisible = false;

            starBlankThree.IsVisible = true;            //empty star post
            starSelectedThree.IsVisible = false;

            starBlankFour.IsVisible = true;            //empty star post
            starSelectedFour.IsVisible = false;

            starBlankFive.IsVisible = false;             //star post
            starSelectedFive.IsVisible = true;
            APIConstants.FeedBackValue = 5;
            feedBackStc.IsVisible = true;
        }
        /// <summary>
        /// Same end state and stored value as OnstarFiveClicked.
        /// </summary>
        private void OnstarFFiveClicked(object sender, EventArgs e)
        {
            starBlankOne.IsVisible = true;            //empty star post
            starBlankThree.IsVisible = true;            //empty star post
            starBlankFour.IsVisible = true;            //empty star post
            starBlankFive.IsVisible = false;             //star post
            starSelectedOne.IsVisible = false;
            starSelectedThree.IsVisible = false;
            starSelectedFour.IsVisible = false;
            starSelectedFive.IsVisible = true;
            feedBackStc.IsVisible = true;
            APIConstants.FeedBackValue = 5;
        }

        /// <summary>
        /// Validates the chosen rating, asks for confirmation and builds the request body; the API
        /// call and list update happen in ApiCallForFeedBack.
        /// </summary>
        private async void SubmitGesture_Tapped(object sender, EventArgs e)
        {

            // Zero means no star was chosen or the value was reset, so the user is prompted
            // instead of submitting.
            if (APIConstants.FeedBackValue > 0 )
            {

                // The list is checked here because the success path looks up and saves entries in
                // it.
                if (CropAdvisoryAllList != null && CropAdvisoryAllList.Any())
                {
                    // LoginDetails[0] is read below, so at least one stored login row is expected;
                    // ApiCallForFeedBack checks this again before calling the API.
                    List<UserLoginDetails> LoginDetails = await UserinfoDbServices.GetUserLogindetails();

                    // Ratings 1 to 3 also send the two question answers and the comment; ratings 4
                    // and 5 send only the rating fields.
                    if (APIConstants.FeedBackValue == 3 || APIConstants.FeedBackValue == 2 || APIConstants.FeedBackValue == 1)
                    {
                        // Null texts become empty strings so the TrimEnd calls below do not throw
                        // on a field the user never touched.
                        if (String.IsNullOrEmpty(edt_comments.Text))
                        {
                            edt_comments.Text = "";
                        }

                        if (String.IsNullOrEmpty(edt_weather.Text))
                        {
                            edt_weather.Text = "";
                        }

                        if (String.IsNullOrEmpty(edt_cropAdvisory.Text))
                        {
                            edt_cropAdvisory.Text = "";
                        }

                        // Declining here keeps the chosen stars and stored value, unlike the 4 and
                        // 5 branch, which clears them.
                        if (await DisplayAlert("", FeedBackAlert, YesMsg, NoMsg))
                        {
                            var item_listOb = new JObject();
                            // FeedbackID is always sent as 0; the saved ID is taken from
                            // response.NewID on success.
                            item_listOb.Add("FeedbackID", 0);
                            item_listOb.Add("CropAdvisoryID", objCropAdvisoryDetail?.CropAdvisoryID);
                            // UserProfileID, Createdby and Updatedby all receive TypeOfRole from
                            // the first login row.
                            item_listOb.Add("UserProfileID", LoginDetails[0].TypeOfRole);
                            item_listOb.Add("Rating", APIConstants.FeedBackValue);
                            item_listOb.Add("Createdby", LoginDetails[0].TypeOfRole);
                            item_listOb.Add("Updatedby", LoginDetails[0].TypeOfRole);
                            // TrimEnd(' ') strips only trailing spaces, so "Good  " becomes "Good"
                            // while leading spaces and trailing newlines stay.
                            item_listOb.Add("Q1", edt_weather.Text.TrimEnd(' '));
                            item_listOb.Add("Q2", edt_cropAdvisory.Text.TrimEnd(' '));
                            item_listOb.Add("Comments", edt_comments.Text.TrimEnd(' '));
                            await ApiCallForFeedBack(item_listOb);
                        }
                    }
                    else
                    {
                        if (await DisplayAlert("", FeedBackAlert, YesMsg, NoMsg))
                        {
                            var item_listOb = new JObject();
                            item_listOb.Add("FeedbackID", 0);
                            item_listOb.Add("CropAdvisoryID", objCropAdvisoryDetail?.CropAdvisoryID);
                            item_listOb.Add("UserProfileID", LoginDetails[0].TypeOfRole);
                            item_listOb.Add("Rating", APIConstants.FeedBackValue);
                            item_listOb.Add("Createdby", LoginDetails[0].TypeOfRole);
                            item_listOb.Add("Updatedby", LoginDetails[0].TypeOfRole);

                            await ApiCallForFeedBack(item_listOb);
                        }
                        else
                        {
                            // Declining a 4 or 5 star rating resets the stars and the stored
                            // value.
                            EmptyRatings();
                        }
                    }
                }
                else
                {
                    // Clears any loader before the alert.
                    IsLoading = false;
                    await DisplayAlert("", WrongMsg, FailMsg);
                    return;
                }
            }
            else
            {
                IsLoading = false;
                await DisplayAlert("", NofeedBackalert, OkayMsg);
                return;
            }


        }

        /// <summary>
        /// Sends the feedback body to the API, and on success records the new feedback on the
        /// cached advisory list, saves it locally and leaves the page. Every branch ends with
        /// IsLoading false.
        /// </summary>
        private async Task ApiCallForFeedBack(JObject jObj)
        {
            try
            {
                // Login details are read again here, so this method checks on its own that a login
                // row exists and that the advisory ID is positive.
                List<UserLoginDetails> LoginDetails = await UserinfoDbServices.GetUserLogindetails();
                if (objCropAdvisoryDetail?.CropAdvisoryID > 0 && LoginDetails != null && LoginDetails.Any())
                {
                    // The feedback endpoint is passed as the URL argument of
                    // SavetoFavoriteListAPI.
                    string apiUrl = APIConstants.SaveCropAdvisoryFeedbackList;

                    if (Utils.CheckInternet())
                    {
                        try
                        {
                            // The loader is switched on only after the internet check; the
                            // success, failure and inner catch paths each switch it off again.
                            IsLoading = true;

                            
                            WebAPICommnonResponse response = await CropCategoryApiServices.SavetoFavoriteListAPI(jObj, apiUrl);

                            if (response.IsSuccessful)
                            {
                                // This flag and IsFromAddDeleteSearchLoc below are set only when
                                // the API reports success.
                                APIConstants.IsHomeDataLoading = true;

                                var Data = objCropAdvisoryDetail;

                                // Finds the cached entry for this advisory by ID; if none matches,
                                // ii[0] throws and the inner catch shows the failure text.
                                List<ObjCropAdvisoryDetail> ii = CropAdvisoryAllList.Where(i => i.CropAdvisoryID == Data.CropAdvisoryID).ToList();
                                var index = CropAdvisoryAllList.IndexOf(ii[0]);
                                // The entry gets the server's new ID and the user's rating, so a
                                // page opened with that entry takes VisibilityMethod's
                                // already-rated branch; a rating of 4, for example, selects the
                                // fourth icon.
                                ii[0].FeedbackID = response.NewID;
                                ii[0].AvgFeedback = APIConstants.FeedBackValue;
                                // Writes the entry back at the same index before the list is
                                // saved.
                                CropAdvisoryAllList[index] = ii[0];

                                // The complete list, not just the changed entry, is handed to the
                                // local database service.
                                await CropAdvisorydbServices.InsertCropAdvisoryDetails(CropAdvisoryAllList);
                                // Cleared after use so the next rating starts from zero.
                                APIConstants.FeedBackValue = 0;

                                APIConstants.IsFromAddDeleteSearchLoc = true;
                                IsLoading = false;
                                DependencyService.Get<IAndroidToast>().ShowToast(FeedBackraSuc);                        
                                // Not awaited, so this method returns while the pop is still in
                                // progress.
                                GoToBackPage();
                            }
                            else
                            {
                                // On an API failure the stored rating is cleared, but the star
                                // controls keep their state.
                                APIConstants.FeedBackValue = 0;
                                IsLoading = false;
                                // A missing, empty or literal "null" error message falls back to
                                // FeedBackraFail.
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
                            // The exception is not logged or rethrown, and FeedBackValue is not
                            // reset on this path.
                            ex.Message.ToString();

                            await DisplayAlert("", FeedBackraFail, OkayMsg);
                            IsLoading = false;

                    }
                    }
                   

                    else
                    {
                        IsLoading = false;
                        await DisplayAlert("", PlsCheIntMsg, OkayMsg);
                        // With no connection the stars and stored value are reset, so the user
                        // must pick a rating again.
                        EmptyRatings();
                    }
                }
                else
                {
                    IsLoading = false;
                    // Shown when the advisory ID is not positive or no login row exists.
                    await DisplayAlert("", WrongMsg, OkayMsg);
                }
            }
            catch (Exception ex)
            {
                // Any exception outside the inner try, such as from reading login details or from
                // a dialog, is swallowed here.
                ex.Message.ToString();
            }



        }
    }
}
