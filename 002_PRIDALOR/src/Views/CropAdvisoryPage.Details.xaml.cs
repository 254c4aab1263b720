/*
 * Shows one crop advisory, the entry of CropAdvisoryAllList at index Position, and handles the
 * taps on its screen. DataBinding loads the user's login rows. GetCropAdvisory then fills the
 * labels from that entry, fetches image and audio attachments from the web API into the local
 * database, and reads them back into the two observable collections bound to the lists.
 * CheckAttach runs last and shows whichever lists have items. Other handlers switch the text
 * between default and regional language, fold sections open and shut, add the advisory to
 * favourites through the API and the database, and open feedback or video pages. AdvisoryID,
 * CropAdvisoryDetailsApi and IsLoading are shared fields that several of these methods overwrite.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI;
using WebApiServices = PRIDALOR.Services.WebAPI.WebApiServices;
using DBServices = PRIDALOR.Services.DataBase.DBServices;
using DBInterfaces = PRIDALOR.Services.DataBase.DBInterfaces;
using PRIDALOR.Views.BaseView;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json.Linq;
using PCLStorage;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace PRIDALOR.Views
{
    public partial class CropAdvisoryPage : BasePage
    {
        /// <summary>
        /// Asks for confirmation, then saves the current advisory as a favourite on the server. On
        /// success it stores the returned favourite ID in the list, writes the list to the database
        /// and calls OnIntializeData. The favourite image stays disabled for the whole run, so a
        /// second tap can't start a second save. It is re-enabled at the end on every path,
        /// including a refusal, an empty list or a swallowed exception.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            imv_favorite.IsEnabled = false;
            // Yielding returns control to the UI loop once, so the disabled state can take effect
            // before the database read and the alert.
            await System.Threading.Tasks.Task.Yield();
            if (CropAdvisoryAllList != null && CropAdvisoryAllList.Any())
            {
                List<UserLoginDetails> LoginDetails = await UserinfoDbServices.GetUserLogindetails();
                if (await DisplayAlert("", AddtoFavAlert, YesMsg, NoMsg))
                {
                    try
                    {
                        // An AdvisoryID of zero or less, or no stored login row, ends the handler
                        // without any message to the user.
                        if (AdvisoryID > 0)
                        {
                            if (LoginDetails != null && LoginDetails.Any())
                            {
                                string LinkURL = APIConstants.SaveCropAdvisoryFavouriteList;
                                // CAFLID 0 marks a new favourite row. The user profile and both
                                // audit fields all take TypeOfRole from the first login row.
                                JObject jsonBody = new JObject();
                                jsonBody.Add("CAFLID", 0);
                                jsonBody.Add("CropAdvisoryID", AdvisoryID);
                                jsonBody.Add("UserProfileID", LoginDetails[0].TypeOfRole);
                                jsonBody.Add("Createdby", LoginDetails[0].TypeOfRole);
                                jsonBody.Add("Updatedby", LoginDetails[0].TypeOfRole);

                                if (Utils.CheckInternet())
                                {
                                    try
                                    {
                                        IsLoading = true;
                                        WebAPICommnonResponse Response = await WebApiServices.CropCategoryApiServices.SavetoFavoriteListAPI(jsonBody, LinkURL);
                                        // Any response other than a successful one ends with
                                        // IsLoading cleared before the alert, so the indicator
                                        // never covers the dialog.
                                        if (Response == null)
                                        {
                                            // A null response gets the generic failure message.
                                            IsLoading = false;
                                            await DisplayAlert("", AddtoFavFail, OkayMsg);
                                        }
                                        else if (Response != null && Response.IsSuccessful)
                                        {
                                            IsLoading = false;
                                            APIConstants.IsHomeDataLoading = true;
                                            ObjCropAdvisoryDetail Data = CropAdvisoryAllList[Position];
                                            // Looks the advisory up again by ID; since Data comes
                                            // from the list itself, x always has at least one
                                            // element. The first match wins: with IDs [5, 7, 5]
                                            // and Position 2, the new FavouriteID is written to
                                            // index 0.
                                            List<ObjCropAdvisoryDetail> x = CropAdvisoryAllList.Where(i => i.CropAdvisoryID == Data.CropAdvisoryID).ToList();
                                            int INDEX = CropAdvisoryAllList.IndexOf(x[0]);
                                            x[0].FavouriteID = Response.NewID;
                                            CropAdvisoryAllList[INDEX] = x[0];
                                            // The whole list, not just the changed entry, is
                                            // passed to the database insert.
                                            await DBServices.CropAdvisorydbServices.InsertCropAdvisoryDetails(CropAdvisoryAllList);
                                            APIConstants.IsFromAddDeleteSearchLoc = true;
                                            DependencyService.Get<DBInterfaces.IAndroidToast>().ShowToast(AddtoFavSucess);
                                            // OnIntializeData runs last, after both the list and
                                            // the database already hold the new FavouriteID.
                                            OnIntializeData();
                                        }
                                        else
                                        {
                                            IsLoading = false;
                                            // A failed response shows the server's error text when
                                            // it has one, else the generic failure message.
                                            if (!String.IsNullOrEmpty(Response.ErrorMessage))
                                            {
                                                await DisplayAlert("", Response.ErrorMessage.ToString(), OkayMsg);
                                            }
                                            else
                                            {
                                                await DisplayAlert("", AddtoFavFail, OkayMsg);
                                            }
                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                        ex.Message.ToString();
                                        // Any exception from the call or from handling its result
                                        // ends in the generic failure alert.
                                        await DisplayAlert("", AddtoFavFail, OkayMsg);
                                        IsLoading = false;
                                    }
                                }
                                else
                                {
                                    // Offline, no request is sent and only the connection message
                                    // is shown.
                                    IsLoading = false;
                                    await DisplayAlert("", PlsCheIntMsg, OkayMsg);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions outside the API call, such as while building the request, are
                        // swallowed without a message.
                        ex.Message.ToString();
                    }
                }
            }
            imv_favorite.IsEnabled = true;
        }
        /// <summary>
        /// Empties both attachment collections one item at a time while the loading indicator is
        /// shown, and clears the indicator afterwards even if a removal throws.
        /// </summary>
        private void ImagesRemoval()
        {
            IsLoading = true;
            try
            {
                if (_AdvisoryImage.Any())
                {
                    // Iterating over a ToList snapshot lets items be removed without changing the
                    // sequence being enumerated; each Remove raises its own change event for the
                    // bound list.
                    foreach (var item in _AdvisoryImage.ToList())
                    {
                        _AdvisoryImage.Remove(item);
                    }
                }

                if (_AdvAudioImage.Any())
                {
                    foreach (var item in _AdvAudioImage.ToList())
                    {
                        _AdvAudioImage.Remove(item);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            IsLoading = false;
        }
        /// <summary>
        /// Shows the image and audio lists only when their collections hold items, and shows the
        /// attachment label when either does. It never hides lbl_attach, so it relies on
        /// GetCropAdvisory having reset that label first. It also clears IsLoading on every path.
        /// </summary>
        private void CheckAttach()
        {
            try
            {
                if (_AdvisoryImage.Any())
                {
                    lv_images.IsVisible = true;
                    lbl_attach.IsVisible = true;
                }
                else { lv_images.IsVisible = false; }
                if (_AdvAudioImage.Any())
                {
                    lv_audios.IsVisible = true;
                    lbl_attach.IsVisible = true;
                }
                else { lv_audios.IsVisible = false; }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            IsLoading = false;
        }
        /// <summary>
        /// Replacing the collection raises a change for AdvisoryImages. The loaders in this file
        /// instead clear and refill the backing field, which raises collection events rather than
        /// this property change.
        /// </summary>
        public ObservableCollection<CropAdvisoryImages> AdvisoryImages
        {
            get { return _AdvisoryImage; }
            set
            {
                _AdvisoryImage = value;
                OnPropertyChanged("AdvisoryImages");
            }
        }
        /// <summary>
        /// Same as AdvisoryImages, for the audio collection and the AdvisoryAudios name.
        /// </summary>
        public ObservableCollection<AdvAudioImage> AdvisoryAudios
        {
            get { return _AdvAudioImage; }
            set
            {
                _AdvAudioImage = value;
                OnPropertyChanged("AdvisoryAudios");
            }
        }
        /// <summary>
        /// Switches the four text sections to the default-language fields of the current advisory,
        /// showing "--" for any empty field. It marks this button as selected by swapping the two
        /// buttons' colours. The null check covers a null entry only; Position itself must still be
        /// inside the list.
        /// </summary>
        async void languageLbl_Clicked(object sender, EventArgs e)
        {
            if (CropAdvisoryAllList[Position] != null)
            {
                languageLbl.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["DarkGreen"];
                languageLbl.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["WhiteColor"];
                regionalLbl.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["WhiteColor"];
                regionalLbl.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["DarkGreen"];
                lbl_wthrcondition.Text = !string.IsNullOrEmpty(CropAdvisoryAllList[Position]?.WeatherCondition) ? CropAdvisoryAllList[Position].WeatherCondition : "--";
                lbl_recomdtns.Text = !string.IsNullOrEmpty(CropAdvisoryAllList[Position]?.Recommendations) ? CropAdvisoryAllList[Position]?.Recommendations : "--";
                lbl_brieftext.Text = !string.IsNullOrEmpty(CropAdvisoryAllList[Position]?.BriefText) ? CropAdvisoryAllList[Position].BriefText : "--";
                lbl_agrodetails.Text = !string.IsNullOrEmpty(CropAdvisoryAllList[Position]?.AgroAdvisoryDetails) ? CropAdvisoryAllList[Position].AgroAdvisoryDetails : "--";
            }
            else
            {
                await DisplayAlert("", AppResources.nodatacur, AppResources.Okay);
            }
        }
        /// <summary>
        /// Mirror of languageLbl_Clicked using the Regional fields; here the text is set before the
        /// colours, with the same outcome.
        /// </summary>
        async void regionalLbl_Clicked(object sender, EventArgs e)
        {
            if (CropAdvisoryAllList[Position] != null)
            {
                lbl_wthrcondition.Text = !string.IsNullOrEmpty(CropAdvisoryAllList[Position]?.WeatherConditionRegional) ? CropAdvisoryAllList[Position].WeatherConditionRegional : "--";
                lbl_recomdtns.Text = !string.IsNullOrEmpty(CropAdvisoryAllList[Position]?.RecommendationsRegional) ? CropAdvisoryAllList[Position].RecommendationsRegional : "--";
                lbl_brieftext.Text = !string.IsNullOrEmpty(CropAdvisoryAllList[Position].BriefTextRegional) ? CropAdvisoryAllList[Position].BriefTextRegional : "--";
                lbl_agrodetails.Text = !string.IsNullOrEmpty(CropAdvisoryAllList[Position]?.AgroAdvisoryDetailsRegional) ? CropAdvisoryAllList[Position].AgroAdvisoryDetailsRegional : "--";
                regionalLbl.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["DarkGreen"];
                regionalLbl.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["WhiteColor"];
                languageLbl.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["WhiteColor"];
                languageLbl.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["DarkGreen"];
            }
            else
            {
                await DisplayAlert("", AppResources.nodatacur, AppResources.Okay);
            }
        }
        /// <summary>
        /// Folds the weather section. The arrow angle is picked from the visibility before the
        /// toggle: 180 when the text is about to be hidden, 0 when it is about to be shown.
        /// </summary>
        void WeatherRecognizer_Tapped(object sender, EventArgs e)
        {
            if (lbl_wthrcondition.IsVisible)
            {
                img_weather.Rotation = 180;
            }
            else { img_weather.Rotation = 0; }
            lbl_wthrcondition.IsVisible = !lbl_wthrcondition.IsVisible;
        }
        /// <summary>
        /// Same fold pattern for the agro details text and its arrow.
        /// </summary>
        void AgroRecognizer_Tapped(object sender, EventArgs e)
        {
            if (lbl_agrodetails.IsVisible)
            {
                img_agro.Rotation = 180;
            }
            else { img_agro.Rotation = 0; }
            lbl_agrodetails.IsVisible = !lbl_agrodetails.IsVisible;
        }
        /// <summary>
        /// Same fold pattern for the brief text and its arrow.
        /// </summary>
        void BriefGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (lbl_brieftext.IsVisible)
            {
                img_brief.Rotation = 180;
            }
            else { img_brief.Rotation = 0; }
            lbl_brieftext.IsVisible = !lbl_brieftext.IsVisible;
        }
        /// <summary>
        /// Same fold pattern for the recommendations text and its arrow.
        /// </summary>
        void RecommGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (lbl_recomdtns.IsVisible)
            {
                img_recomm.Rotation = 180;
            }
            else { img_recomm.Rotation = 0; }
            lbl_recomdtns.IsVisible = !lbl_recomdtns.IsVisible;
        }
        /// <summary>
        /// Same fold pattern, but it toggles the no-attachment label rather than an attachment
        /// list.
        /// </summary>
        void AttachGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (lbl_noattach.IsVisible)
            {
                img_attach.Rotation = 180;
            }
            else { img_attach.Rotation = 0; }
            lbl_noattach.IsVisible = !lbl_noattach.IsVisible;
        }

        /// <summary>
        /// Pops only when the stack has pages. The pop is started but not awaited, so the method
        /// returns before the navigation finishes.
        /// </summary>
        public void GoToBackPage()
        {
            if (Navigation.NavigationStack.Any())
            {
                Navigation.PopAsync();
            }
        }
        /// <summary>
        /// Opens feedback for the current advisory and passes the full list as well; the push is
        /// not awaited.
        /// </summary>
        void FeedBack_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new CropAdvisoryView.CropAdvisoryFeedbackView(CropAdvisoryAllList[Position], CropAdvisoryAllList));
        }
        /// <summary>
        /// Removing the HandleEmptyRating subscription when the page leaves the screen stops that
        /// App message from reaching the page while it is hidden.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<App>(App.Current, "HandleEmptyRating");
        }
        /// <summary>
        /// Loads in a fixed order: login rows into _Userlogindetails, then the language button
        /// text, then the advisory with its attachments. CheckAttach comes only after that, because
        /// its visibility choices need the attachment collections already filled. Being async void,
        /// callers can neither await it nor see its exceptions.
        /// </summary>
        protected async void DataBinding()
        {
            _Userlogindetails = await UserinfoDbServices.GetUserLogindetails();
            languageLbl.Text = AppResources.Language_en;
            await GetCropAdvisory();
            CheckAttach(); ;
        }

        /// <summary>
        /// Fills every field of the detail screen from the current entry and returns false on every
        /// path, since InsertStatus is never set to true. An empty list shows an alert and pops the
        /// page. Any exception is written to PridalorErrorLogging.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> GetCropAdvisory()
    {
        string Link;
        bool InsertStatus = false;
        try
        {
            if (CropAdvisoryAllList.Any())
            {

                AdvisoryID = CropAdvisoryAllList[Position].CropAdvisoryID;
                // Attachments are first fetched from the API into the database, then read back
                // from the database into the bound collections. The database readers depend on the
                // inserts having finished first.
                await GetAdvisoryAttachments(); await GetAdvisoryAttachmentAudio();
                await GetAdvisoryImagesDB(); await GetAdvisoryAudioDB();
                lbl_texttitle.Text = CropAdvisoryAllList[Position].Title;
                lbl_textcateg.Text = CropAdvisoryAllList[Position].Category;
                lbl_location.Text = CropAdvisoryAllList[Position].Location;
                // Without a crop image URL, the bundled default image is shown.
                if (string.IsNullOrEmpty(CropAdvisoryAllList[Position].CropImageURL))
                {
                    cloudImg.Source = "defult_crop_plane";
                }
                else { cloudImg.Source = CropAdvisoryAllList[Position].CropImageURL; }

                lbl_date.Text = CropAdvisoryAllList[Position].CreatedDate;
                imv_categ.Source = Utils.CropImages(CropAdvisoryAllList[Position].CategoryID);
                // The weather text and header show only when WeatherCondition has text, and the
                // agro section starts folded. The recommendations and variety rows follow their
                // own fields the same way.
                lbl_wthrcondition.IsVisible = lbl_weather.IsVisible = !string.IsNullOrEmpty(CropAdvisoryAllList[Position].WeatherCondition);
                lbl_agrodetails.IsVisible = lbl_agro.IsVisible = false;
                lbl_recomdtns.IsVisible = stack_recomm.IsVisible = lbl_recomm.IsVisible = !string.IsNullOrEmpty(CropAdvisoryAllList[Position].Recommendations);
                lbl_varietyName.IsVisible = lbl_variety.IsVisible = !string.IsNullOrEmpty(CropAdvisoryAllList[Position].VarietyName);

                // Empty fields show "--", as in the language and regional handlers.
                if (string.IsNullOrEmpty(CropAdvisoryAllList[Position].WeatherCondition))
                {
                    lbl_wthrcondition.Text = "--";
                }
                else
                {
                    lbl_wthrcondition.Text = CropAdvisoryAllList[Position].WeatherCondition;
                }
                if (string.IsNullOrEmpty(CropAdvisoryAllList[Position].Recommendations))
                {
                    lbl_recomdtns.Text = "--";
                }
                else
                {
                    lbl_recomdtns.Text = CropAdvisoryAllList[Position].Recommendations;
                }
                if (string.IsNullOrEmpty(CropAdvisoryAllList[Position].BriefText))
                {
                    lbl_brieftext.Text = "--";
                }
                else
                {
                    lbl_brieftext.Text = CropAdvisoryAllList[Position].BriefText;
                }
                if (string.IsNullOrEmpty(CropAdvisoryAllList[Position].AgroAdvisoryDetails))
                {
                    lbl_agrodetails.Text = "--";
                }
                else
                {
                    lbl_agrodetails.Text = CropAdvisoryAllList[Position].AgroAdvisoryDetails;
                }
                // Reads as start date, the localized word for "to", then end date.
                periodLbl.Text = CropAdvisoryAllList[Position].PeriodStartDate + " " + AppResources.to + " " + CropAdvisoryAllList[Position].PeriodEndDate;
                // The header is the advisory resource text alone, or that text followed by " - "
                // and the title when one exists.
                if (string.IsNullOrEmpty(CropAdvisoryAllList[Position].Title))
                {
                    lbl_recomm.Text = AppResources.advsry;
                }
                else { lbl_recomm.Text = AppResources.advsry + " - " + CropAdvisoryAllList[Position].Title; }
                lbl_varietyName.Text = CropAdvisoryAllList[Position].VarietyName;

                // The attachment label is reset here. A video link below, or CheckAttach later,
                // turns it back on.
                lbl_attach.IsVisible = false;
                if (CropAdvisoryAllList[Position].YouTubeLink != "" && CropAdvisoryAllList[Position].YouTubeLink != null)
                {
                    // Link is captured by the tap lambda, so the handler opens this advisory's
                    // video. Clearing the recognizers first keeps repeated calls from stacking
                    // handlers, which would open the preview more than once per tap.
                    Link = CropAdvisoryAllList[Position].YouTubeLink;
                    imv_video.IsVisible = true; ;
                    var tgr = new TapGestureRecognizer();
                    tgr.Tapped += (s, e) => { GotoVideoPreview(Link); };
                    imv_video.GestureRecognizers.Clear();
                    imv_video.GestureRecognizers.Add(tgr);
                        lbl_attach.IsVisible = true;
                    }

                    // The added-to-favourites state shows when the entry already has a favourite
                    // ID, and always on the favourites screen.
                    if (CropAdvisoryAllList[Position].FavouriteID > 0 || IsMyFavScreen)
                {
                    st_addtofavor.IsVisible = false;
                    st_addedtofavor.IsVisible = true;
                }
                else
                {
                    st_addtofavor.IsVisible = true;
                    st_addedtofavor.IsVisible = false;
                }

                // The arrows hide at the ends of the list. With 3 items, Position 0 hides the left
                // arrow and Position 2 hides the right one; a single item hides both.
                if (Position == 0) { lb_Leftarrow.IsVisible = false; }
                else { lb_Leftarrow.IsVisible = true; }

                if (Position == CropAdvisoryAllList.Count() - 1) { lb_Rightarrow.IsVisible = false; }
                else { lb_Rightarrow.IsVisible = true; }


            }
            else
            {
                // With nothing to show, the page alerts and then closes itself.
                await DisplayAlert("", WrongMsg, OkayMsg);
                await Navigation.PopAsync();
            }
        }
        catch (Exception ex)
        {
            PridalorErrorLogging.Write(ex);
            InsertStatus = false;
        }

        return InsertStatus;
    }
    /// <summary>
    /// Requests image attachments of the current advisory from the API and inserts them into the
    /// local database, with a folder named AdivsoryPhoto, returning the insert result. Offline, or
    /// with an AdvisoryID of zero or less, it does nothing and returns false; an empty or null
    /// response hides the image list. IsLoading stays true after an insert and when offline;
    /// GetAdvisoryAudioDB, the last step in GetCropAdvisory, clears it.
    /// </summary>
    public async System.Threading.Tasks.Task<bool> GetAdvisoryAttachments()
        {
            IsLoading = true;
            bool status = false;
            try
            {
                // AdvisoryID is a shared field, so this also sets the ID that the favourite
                // handler sends.
                AdvisoryID = CropAdvisoryAllList[Position].CropAdvisoryID;
                if (Utils.CheckInternet() && AdvisoryID > 0)
                {
                    string LinkURL = APIConstants.GetCropAdvisoryAttachments;
                    JObject jsonBody = new JObject();
                    jsonBody.Add("CropAdvisoryID", AdvisoryID);
                    jsonBody.Add("LanguageType", APIConstants.CurrentSelectedLang);
                    jsonBody.Add("Type", "Image");
                    // The language and type select the attachments, while RefreshDateTime is the
                    // same fixed value on every request.
                    jsonBody.Add("RefreshDateTime", "2019-07-02");
                    var temp = await WebApiServices.CropAdvisoryApiServices.GetCropAdvisoryDetails(jsonBody, LinkURL);
                    // The response goes into the shared CropAdvisoryDetailsApi field, which the
                    // audio request overwrites right after.
                    CropAdvisoryDetailsApi = temp;
                    if (CropAdvisoryDetailsApi != null)
                    {
                        if (CropAdvisoryDetailsApi.ObjCropAdvisoryImageList != null && CropAdvisoryDetailsApi.ObjCropAdvisoryImageList.Any())
                        {
                            IFolder folderphotos = await PCLUtils.Utils.CreateThumbnailBytesImagesFolder("AdivsoryPhoto");
                            status = await DBServices.CropAdvisorydbServices.InsertCropAdvisoryImages(CropAdvisoryDetailsApi.ObjCropAdvisoryImageList, folderphotos);
                        }
                        else
                        {
                            lv_images.IsVisible = false;
                            status = false;
                            IsLoading = false;
                        }
                    }
                    else
                    {
                        lv_images.IsVisible = false;
                        status = false;
                        IsLoading = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                status = false;
                IsLoading = false;
            }
            return status;
        }
        /// <summary>
        /// Exceptions are logged here instead of reaching the caller.
        /// </summary>
        async System.Threading.Tasks.Task GetAdvisoryImagesDB()
        {
            try
            {
                IsLoading = true;
                AdvisoryID = CropAdvisoryAllList[Position].CropAdvisoryID;
                // Rebuilds the image collection from the database rows for the current advisory.
                // Each entry takes its local file path, its CAAID and its index as Position, so
                // the first row gets 0.
                CropAdvisoryImagesList = await DBServices.CropAdvisorydbServices.GetAdvisoryImagebyId(AdvisoryID);
                if (CropAdvisoryImagesList.Any())
                {
                    lbl_noattach.IsVisible = false;
                    lv_images.IsVisible = true;
                    if (_AdvisoryImage.Any())
                    {
                        // Emptied in place, not swapped for a new collection, so the list bound
                        // to AdvisoryImages sees the images added below.
                        _AdvisoryImage.Clear();
                    }
                    for (int i = 0; i < CropAdvisoryImagesList.Count; i++)
                    {
                        CropAdvisoryImages ItemModel = new CropAdvisoryImages();
                        ItemModel.ImagePath = CropAdvisoryImagesList[i].LocalFilePath;
                        ItemModel.CAAID = CropAdvisoryImagesList[i].CAAID;
                        ItemModel.Position = i;
                        _AdvisoryImage.Add(new CropAdvisoryImages { ImagePath = ItemModel.ImagePath, Position = ItemModel.Position, CAAID = ItemModel.CAAID });
                    }


                    IsLoading = false;
                }
                else
                {
                   // With no local rows it falls back to the API fetch but does not read the
                   // database again, so fetched images appear only on a later load.
                   await GetAdvisoryAttachments();
                }
                IsLoading = false;
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }


        /// <summary>
        /// Audio counterpart of GetAdvisoryAttachments. It uses the same endpoint and fields with
        /// Type "Audio", reads the results from the same ObjCropAdvisoryImageList property, and
        /// stores them through the same images insert with the folder Adivsory. Empty or null
        /// responses hide the audio list.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> GetAdvisoryAttachmentAudio()
        {
            IsLoading = true;
            bool status = false;
            try
            {

                AdvisoryID = CropAdvisoryAllList[Position].CropAdvisoryID;
                if (Utils.CheckInternet() && AdvisoryID > 0)
                {
                    string LinkURL = APIConstants.GetCropAdvisoryAttachments;
                    JObject jsonBody = new JObject();
                    jsonBody.Add("CropAdvisoryID", AdvisoryID);
                    jsonBody.Add("LanguageType", APIConstants.CurrentSelectedLang);
                    jsonBody.Add("Type", "Audio");
                    jsonBody.Add("RefreshDateTime", "2019-07-02");
                    var temp = await WebApiServices.CropAdvisoryApiServices.GetCropAdvisoryDetails(jsonBody, LinkURL);
                    // Overwrites the image response stored in this shared field just before.
                    CropAdvisoryDetailsApi = temp;
                    if (CropAdvisoryDetailsApi != null)
                    {
                        if (CropAdvisoryDetailsApi.ObjCropAdvisoryImageList != null && CropAdvisoryDetailsApi.ObjCropAdvisoryImageList.Any())
                        {
                            IFolder folderphotos = await PCLUtils.Utils.CreateThumbnailBytesImagesFolder("Adivsory");
                            status = await DBServices.CropAdvisorydbServices.InsertCropAdvisoryImages(CropAdvisoryDetailsApi.ObjCropAdvisoryImageList, folderphotos);
                        }
                        else
                        {
                            lv_audios.IsVisible = false;
                            status = false;
                            IsLoading = false;
                        }
                    }
                    else
                    {
                        lv_audios.IsVisible = false;
                        status = false;
                        IsLoading = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                status = false;
                IsLoading = false;
            }
            return status;
        }
        /// <summary>
        /// Rebuilds the audio collection from the database rows of the current advisory. Unlike the
        /// image loader, it makes no API call when no rows exist, leaving the collection and the
        /// list as they were.
        /// </summary>
        async System.Threading.Tasks.Task GetAdvisoryAudioDB()
        {
            try
            {
                IsLoading = true;
                AdvisoryID = CropAdvisoryAllList[Position].CropAdvisoryID;
                CropAdvisoryAudiosList = await DBServices.CropAdvisorydbServices.GetAdvisoryAudiobyId(AdvisoryID);
                if (CropAdvisoryAudiosList.Any())
                {
                    lbl_noattach.IsVisible = false;
                    lv_audios.IsVisible = true;
                    if (_AdvAudioImage.Any())
                    {
                        // Emptied in place, as the images are, for the list bound to AdvisoryAudios.
                        _AdvAudioImage.Clear();
                    }
                    for (int i = 0; i < CropAdvisoryAudiosList.Count; i++)
                    {
                        AdvAudioImage AudioItemModel = new AdvAudioImage();
                        // Each audio entry takes the row's ImagePath as its AudioPath and its
                        // index as AudioPosition. Only the path, position and CAAID reach the item
                        // that is added.
                        AudioItemModel.AudioPath = CropAdvisoryAudiosList[i].ImagePath;
                        AudioItemModel.CAAID = CropAdvisoryAudiosList[i].CAAID;
                        AudioItemModel.AudioImagevisible = true;
                        AudioItemModel.AudioPosition = i;
                        _AdvAudioImage.Add(new AdvAudioImage { AudioPath = AudioItemModel.AudioPath, AudioPosition = AudioItemModel.AudioPosition, CAAID = AudioItemModel.CAAID });
                    }
                    IsLoading = false;
                }
                IsLoading = false;
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }
        /// <summary>
        /// Opens the video preview with a fixed address written here, not the advisory's
        /// YouTubeLink. That link reaches GotoVideoPreview through the tap recognizer set up in
        /// GetCropAdvisory.
        /// </summary>
        async void OnVideoClicked(object sender, EventArgs e)
        {
            IsLoading = true;
            await Navigation.PushAsync(new VideoPreview("https://www.youtube.com/watch?v=d9UeQga0wEM"));
            IsLoading = false;
        }
    }
    }
