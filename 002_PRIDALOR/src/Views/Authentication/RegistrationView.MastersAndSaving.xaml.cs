/*
 * Loads location master data for the registration screen, fills the cascading state, district and
 * block pickers, checks the form and submits the new user. GetAllTheData fetches states, districts
 * and blocks into allMastersDataModel, which serves as a cache. GetStationStateMasters,
 * GetStationDistrictMasters and GetBlockMasters then take ObjAllMasters from that cache through
 * Utils.DeepCopy and filter it by SelectedStateID or SelectedDistrictID, so GetAllTheData must
 * finish before they are called. GetASDMasters instead asks the web service directly for the
 * selected district. The register button runs CheckValidations, then RegexForFields, then
 * SaveUserDetails, whose payload also uses Latitude and Longitude set by CaptureGeo.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.WebAPI.WebApiServices;
using WebApiServices = PRIDALOR.Services.WebAPI.WebApiServices;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using PRIDALOR.Views.BaseView;
using PRIDALOR.Views.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static PRIDALOR.Resx.AppResources;
using PRIDALOR.Models.EnumList;
namespace PRIDALOR.Views.Authentication
{
    public partial class RegistrationView : BasePage
    {
        /// <summary>
        /// Returns true whether or not the calls succeed. A failure is logged and alerted, and
        /// allMastersDataModel keeps only the lists assigned before the exception.
        /// </summary>
        private async Task<bool> GetAllTheData()
        {
            try
            {
                // A new model replaces any earlier cache, so calling this again discards all
                // previously loaded master lists.
                allMastersDataModel = new AllMastersDataModel();

                JObject JobjectState = new JObject();
                JobjectState.Add("StateID", 0);
                JobjectState.Add("LanguageType", APIConstants.CurrentSelectedLang);
                JobjectState.Add("RefreshDateTime", APIConstants.CurrentDateTime);
                // States and districts are requested with the same shape: StateID 0, the current
                // language and APIConstants.CurrentDateTime as the refresh time.
                var stateList = await WebApiServices.UserinfoApiServices.GetStateMastersAPI(JobjectState, APIConstants.GetStateMasterList);

                JObject JobjectDistric = new JObject();
                JobjectDistric.Add("StateID", 0);
                JobjectDistric.Add("LanguageType", APIConstants.CurrentSelectedLang);
                JobjectDistric.Add("RefreshDateTime", APIConstants.CurrentDateTime);
                var dist = await WebApiServices.UserinfoApiServices.GetDistrictMastersAPI(JobjectDistric, APIConstants.GetDistrictMasterList);

                // The district list is stored unfiltered and becomes the reference for the next
                // two filters. For example, if the districts returned belong only to states 1 and
                // 3, any state 2 entry is dropped from ObjStateMasterList.
                allMastersDataModel.ObjDistrictMasterList = dist.ObjDistrictMasterList;

                //GetAdd StateMasterlist for the assigned deistricts only  
                allMastersDataModel.ObjStateMasterList = stateList.ObjStateMasterList
                    .Where(D => allMastersDataModel.ObjDistrictMasterList.Any(UD => UD.StateID == D.StateID)).ToList();

                JObject JobjectBlock = new JObject();
                JobjectBlock.Add("DistrictID", 0);
                JobjectBlock.Add("ScientistID", 0);
                JobjectBlock.Add("LanguageType", APIConstants.CurrentSelectedLang);
                JobjectBlock.Add("RefreshDateTime", APIConstants.CurrentDateTime);
                // Blocks are then kept only when their DistrictID matches one of the cached
                // districts, in the same way as states.
                var BlockList = await WebApiServices.UserinfoApiServices.GetBlockMastersAPI(JobjectBlock, APIConstants.GetBlockMasterList);
                //Assign Blocklist from the assigned districts

                allMastersDataModel.ObjBlockMasterList = BlockList.ObjBlockMasterList.Where(O => allMastersDataModel.ObjDistrictMasterList.Any(D => O.DistrictID == D.DistrictID)).ToList();
            }
            catch (Exception ex)
            {
                // An error in any of the three calls stops the remaining steps. A null result
                // object or list from a service call also ends up here.
                PridalorErrorLogging.Write(ex);
                await DisplayAlert("", AppResources.wentwrngmsg, OkayMsg);
            }

            return true;
        }
        /// <summary>
        /// Fills the state picker from the cached master data rather than a network call. Returns
        /// true only when the cache holds at least one state.
        /// </summary>
        public async Task<bool> GetStationStateMasters()
        {
            bool responseStatus = false;

            try
            {
                ObjAllMasters = new AllMastersDataModel();

                var GetDetails = APIConstants.GetStateMasterList;
                JObject jobject = new JObject();
                jobject.Add("StateID", 0);
                jobject.Add("LanguageType", APIConstants.CurrentSelectedLang);
                jobject.Add("RefreshDateTime", APIConstants.CurrentDateTime);
                Utils.DeepCopy(allMastersDataModel, ref ObjAllMasters);
                // When the cache has no states, the picker and StateMasterList keep their previous
                // contents and the method returns false.
                if (ObjAllMasters != null && ObjAllMasters.ObjStateMasterList != null && ObjAllMasters.ObjStateMasterList.Any())
                {
                    responseStatus = true;
                    // Clearing the picker and the list before refilling keeps repeated calls from
                    // duplicating entries. Both are filled in the same loop, so index i in
                    // cpic_state.Items matches StateMasterList[i].
                    cpic_state.Items.Clear();
                    StateMasterList.ToList();
                    StateMasterList.Clear();
                    foreach (var item in ObjAllMasters.ObjStateMasterList)
                    {
                        cpic_state.IsEnabled = true;
                        cpic_state.Items.Add(item.StateName);
                        StateMasterList.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
            return responseStatus;
        }

        /// <summary>
        /// Shows the districts of SelectedStateID, taken from the cached data. When the state has
        /// no districts, it clears the district and block selections and hides the district picker.
        /// </summary>
        public async Task<bool> GetStationDistrictMasters()
        {
            bool responseStatus = false;
            try
            {
                ObjAllMasters = new AllMastersDataModel();

                var GetMasters = APIConstants.GetDistrictMasterList;
                JObject jobject = new JObject();
                jobject.Add("StateID", 0);
                jobject.Add("LanguageType", APIConstants.CurrentSelectedLang);
                jobject.Add("RefreshDateTime", APIConstants.CurrentDateTime);
                Utils.DeepCopy(allMastersDataModel, ref ObjAllMasters);
                // Filters the copy, not allMastersDataModel. For example, SelectedStateID 5 keeps
                // only districts whose StateID is 5. A null district list throws here, and the
                // catch below handles it.
                ObjAllMasters.ObjDistrictMasterList = ObjAllMasters.ObjDistrictMasterList.Where(O => O.StateID == SelectedStateID).ToList();


                if (ObjAllMasters != null && ObjAllMasters.ObjDistrictMasterList != null &&
                    ObjAllMasters.ObjDistrictMasterList.Any())
                {
                    responseStatus = true;
                    // The block area stays hidden until GetBlockMasters or GetASDMasters finds
                    // entries for a chosen district.
                    blockGrid.IsVisible = false;
                    cpic_district.IsVisible = true;
                    cpic_district.Items.Clear();
                    DistrictMasterList.ToList();
                    DistrictMasterList.Clear();
                    // Filling the picker and DistrictMasterList in one loop keeps their positions
                    // aligned for selection lookups.
                    foreach (var item in ObjAllMasters.ObjDistrictMasterList)
                    {
                        cpic_district.IsEnabled = true;
                        cpic_district.Items.Add(item.DistrictName);
                        DistrictMasterList.Add(item);
                    }
                }
                else
                {
                    cpic_district.Items.Clear();
                    DistrictMasterList.ToList();
                    DistrictMasterList.Clear();

                    // Resetting the district selection makes CheckValidations stop at the district
                    // alert until a new district is picked. The block list is emptied too, because
                    // its district no longer applies.
                    SelectedDistrictID = 0;
                    SelectedDistrictName = "";
                    //Assign to blocklist      
                    BlockMasterList.ToList();
                    BlockMasterList.Clear();

                    // This branch leaves cpic_block.Items untouched and only empties
                    // BlockMasterList.
                    cpic_district.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                IsLoading = false;
                PridalorErrorLogging.Write(ex);
            }
            return responseStatus;
        }
        /// <summary>
        /// Unlike the other loaders, this one calls the service on every use with DistrictID set to
        /// SelectedDistrictID. It fills the same cpic_block picker that GetBlockMasters uses, but
        /// stores the entries in ASDMasterList.
        /// </summary>
        public async Task<bool> GetASDMasters()
        {
            bool responseStatus = false;
            try
            {
                ObjAllMasters = new AllMastersDataModel();
                var GetdMasters = APIConstants.GetASDMasterList;
                JObject jobject = new JObject();
                jobject.Add("DistrictID", SelectedDistrictID);
                jobject.Add("ScientistID", 0);
                jobject.Add("LanguageType", APIConstants.CurrentSelectedLang);
                jobject.Add("RefreshDateTime", APIConstants.CurrentDateTime);
                ObjAllMasters = await WebApiServices.UserinfoApiServices
                    .GetASDMastersAPI(jobject, APIConstants.GetASDMasterList);
                if (ObjAllMasters != null && ObjAllMasters.ObjAsdMasterList != null && ObjAllMasters.ObjAsdMasterList.Any())
                {
                    responseStatus = true;
                    blockGrid.IsVisible = true;
                    cpic_block.IsVisible = true;
                    cpic_block.Items.Clear(); ;
                    // Each item is removed from a ToList snapshot, so the collection is never
                    // changed while it is being enumerated.
                    foreach (ObjAsdMasterList item1 in ASDMasterList.ToList())
                    {
                        ASDMasterList.Remove(item1);
                    }
                    foreach (var item in ObjAllMasters.ObjAsdMasterList)
                    {
                        cpic_block.IsEnabled = true;
                        cpic_block.Items.Add(item.AsdName);
                        ASDMasterList.Add(item);
                    }
                }
                else
                {
                    cpic_block.Items.Clear();

                    foreach (ObjAsdMasterList item1 in ASDMasterList.ToList())
                    {
                        ASDMasterList.Remove(item1);
                    }

                    // With no ASD entries, the block selection is reset to 0, which makes
                    // CheckValidations show the block alert.
                    SelectedBlockID = 0;
                    SelectedBlockName = "";

                    //Assign to blocklist      
                    foreach (ObjAsdMasterList item1 in ASDMasterList.ToList())
                    {
                        ASDMasterList.Remove(item1);
                    }

                    cpic_block.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                IsLoading = false;
                PridalorErrorLogging.Write(ex);
            }
            return responseStatus;
        }

        /// <summary>
        /// Shows the blocks of SelectedDistrictID from the cached data, sharing cpic_block with
        /// GetASDMasters. Returns true only when at least one block matches.
        /// </summary>
        public async Task<bool> GetBlockMasters()
        {
            bool responseStatus = false;
            try
            {
                ObjAllMasters = new AllMastersDataModel();
                var GetMasters = APIConstants.GetBlockMasterList;
                JObject jobject = new JObject();
                jobject.Add("DistrictID", 0);
                jobject.Add("ScientistID", 0);
                jobject.Add("LanguageType", APIConstants.CurrentSelectedLang);
                jobject.Add("RefreshDateTime", "2018-01-01");
                Utils.DeepCopy(allMastersDataModel, ref ObjAllMasters);
                // For example, SelectedDistrictID 12 keeps only the blocks whose DistrictID is 12.
                // This filter runs before the null check below, so a null list throws into the
                // catch.
                ObjAllMasters.ObjBlockMasterList=ObjAllMasters.ObjBlockMasterList.Where(O=>O.DistrictID==SelectedDistrictID).ToList();
                if (ObjAllMasters != null && ObjAllMasters.ObjBlockMasterList != null && ObjAllMasters.ObjBlockMasterList.Any())
                {
                    responseStatus = true;
                    blockGrid.IsVisible = true;
                    cpic_block.IsVisible = true;
                    cpic_block.Items.Clear(); ;
                    foreach (objBlockMasterList item1 in BlockMasterList.ToList())
                    {
                        BlockMasterList.Remove(item1);
                    }
                    // The picker shows BlockName in the same order as BlockMasterList, so picker
                    // index and list position stay matched.
                    foreach (var item in ObjAllMasters.ObjBlockMasterList)
                    {
                        cpic_block.IsEnabled = true;
                        cpic_block.Items.Add(item.BlockName);
                        BlockMasterList.Add(item);
                    }
                }
                else
                {
                    cpic_block.Items.Clear();

                    foreach (objBlockMasterList item1 in BlockMasterList.ToList())
                    {
                        BlockMasterList.Remove(item1);
                    }

                    SelectedBlockID = 0;
                    SelectedBlockName = "";

                    //Assign to blocklist      
                    foreach (objBlockMasterList item1 in BlockMasterList.ToList())
                    {
                        BlockMasterList.Remove(item1);
                    }

                    cpic_block.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                IsLoading = false;
                PridalorErrorLogging.Write(ex);
            }
            return responseStatus;
        }
        private void btnRegClicked(object sender, EventArgs e)
        {
            CheckValidations();
        }
        /// <summary>
        /// Checks the fields in a fixed order: mobile present, mobile format, language, state,
        /// district, block. Only the first failing check shows an alert, and RegexForFields runs
        /// only when all of them pass.
        /// </summary>
        private void CheckValidations()
        {
            if (!string.IsNullOrEmpty(cent_mobile.Text))
            {
                // The length check means only bare 10-digit numbers pass, because the optional 0
                // or +91 prefix in the pattern would make the text longer. For example,
                // "9876543210" passes, while "09876543210" has 11 characters and fails.
                if (cent_mobile.Text.Length == 10 && Regex.IsMatch(cent_mobile.Text, @"^([0]|\+91)?[789]\d{9}$"))
                {
                        if (SelectedLanguageID != 0)
                        {
                            if (SelectedStateID != 0)
                            {
                                if (SelectedDistrictID != 0)
                                {
                                    // SelectedBlockID holds either a block or an ASD id, depending
                                    // on which loader filled the picker.
                                    if (SelectedBlockID != 0)
                                    { RegexForFields(); }
                                    else { DisplayAlert("", BlockseAlert, OkayMsg); }
                                }
                                else
                                    DisplayAlert("", DistrictselAlert, OkayMsg);
                            }
                            else
                                DisplayAlert("", StateselAlert, OkayMsg);
                        }
                        else
                            DisplayAlert("", LanguageAlert, AppResources.Okay);      
                }
                else
                    DisplayAlert("", MobileNumTenAlert, AppResources.Okay);
            }
            else
                DisplayAlert("", MobileNoAlert, OkayMsg);
        }
        /// <summary>
        /// Checks only lengths, after trimming. Empty village or panchayat text is accepted, and 50
        /// characters or more is rejected, so 49 passes and 50 fails. When both are too long, only
        /// the village alert is shown.
        /// </summary>
        public void RegexForFields()
        {
            String vill = this.cent_Village.Text.Trim();
            String pan = this.cent_Panchayat.Text.Trim();

            bool invalidvillage = (!string.IsNullOrEmpty(vill) && vill.Length >= 50);
            bool invalidpanchayat = (!string.IsNullOrEmpty(pan) && pan.Length >= 50);
            if (invalidvillage || invalidpanchayat)
            {
                if (invalidvillage) { DisplayAlert("", VillageAlert, OkayMsg); }
                else { DisplayAlert("", PanchayatAlert, OkayMsg); }
            }
            else
            {
                // Saving also requires the terms checkbox to be ticked.
                if (checkBox.IsChecked)
                {
                    SaveUserDetails();
                }
                else
                {
                    DisplayAlert("", checkAlert, OkayMsg);
                }
            } 

        }
        /// <summary>
        /// Being async void, callers cannot await this, and its exceptions surface only through the
        /// catch here. IsLoading is set on entry and cleared in finally on every path.
        /// </summary>
        public async void SaveUserDetails()
        {
            try
            {
                IsLoading = true;

                string SaveFarmer = APIConstants.SaveFarmer;
                JObject jobject = new JObject();
                // TitleId, UserId, VillageID, CreatedBy and UpdatedBy are always sent as 0, and
                // DOB as an empty string.
                jobject.Add("TitleId",0);
               jobject.Add("GenderID", SelectedGenderID);
                jobject.Add("DOB", "");
                jobject.Add("FirstName", cent_fullname.Text.TrimEnd(' '));
                jobject.Add("MobileNumber", cent_mobile.Text);
                jobject.Add("LanguageID", SelectedLanguageID);
                jobject.Add("StateID", SelectedStateID);
                jobject.Add("DistrictID", SelectedDistrictID);
                jobject.Add("VillageName", cent_Village.Text.Trim());
                jobject.Add("PanchayatName", cent_Panchayat.Text.Trim());
                jobject.Add("UserId",0);
                // Latitude and Longitude are the strings stored by CaptureGeo, or whatever values
                // they held before if no location was obtained.
                jobject.Add("Latitude", Latitude);
                jobject.Add("Longitude", Longitude);
                jobject.Add("VillageID", 0);
               


                jobject.Add("CreatedBy", 0);
                jobject.Add("UpdatedBy", 0);
                jobject.Add("StateName", SelectedStateName);
                jobject.Add("DistrictName", SelectedDistrictName);
                // The profile image goes out directly as ProfileBytes here, not through
                // JArrPhotoList.
                jobject.Add("ThumbNailBytes", ProfileBytes);

                // For Karnataka and Uttarakhand, the selected id and name go under AsdID and
                // AsdName. For every other state they go under BlockID and BlockName, with the
                // same values.
                if (SelectedStateID == (int)StateEnum.Karnataka || SelectedStateID == (int)StateEnum.UTTRAKHAND)
                {
                    jobject.Add("AsdID", SelectedBlockID);
                    jobject.Add("AsdName", SelectedBlockName);
                }
                else
                {
                    jobject.Add("BlockID", SelectedBlockID);
                    jobject.Add("BlockName", SelectedBlockName);
                }
                // Without internet no request is sent, and only the connection alert is shown.
                if (Utils.CheckInternet())
                {
                    Response = await WebApiServices.UserinfoApiServices.SaveUserDetails(jobject, SaveFarmer);

                    if (Response.IsSuccessful)
                    {
                        await DisplayAlert("", RegSucAlert, OkayMsg);
                        // On success, the modal registration page is closed without animation
                        // after the user dismisses the alert.
                        await base.Navigation.PopModalAsync(false);

                    }
                    else
                    {
                        // The server's error message is shown as it is, and the page stays open so
                        // the user can edit and retry.
                        await DisplayAlert("", Response.ErrorMessage, OkayMsg);
                    }
                }
                else
                {
                    await DisplayAlert("", PlsCheIntMsg, OkayMsg);
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
                await DisplayAlert("", AppResources.wentwrngmsg, OkayMsg);
            }

            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Replaces JArrPhotoList with a one-item array holding ProfileBytes under "ByteStream".
        /// When ProfileBytes is null, any existing JArrPhotoList is left unchanged.
        /// </summary>
        private void AddImage()
        {
            if (ProfileBytes != null)
            {
                JArrPhotoList = new JArray();
                JObject objPhotoList = new JObject();
                objPhotoList.Add("ByteStream", ProfileBytes);
                JArrPhotoList.Add(objPhotoList);
            }

        }

        /// <summary>
        /// Uses the last known location, not a fresh fix, so a device with no cached location
        /// leaves Latitude and Longitude unchanged.
        /// </summary>
        public async void CaptureGeo()
        {
            try
            {
                Location location = await Geolocation.GetLastKnownLocationAsync();
                if (location != null)
                {
                    // double.ToString() uses the current culture, so the decimal separator follows
                    // the device locale.
                    Latitude = location.Latitude.ToString();
                    Longitude = location.Longitude.ToString();

                    var placemarks = await Geocoding.GetPlacemarksAsync(location.Latitude, location.Longitude);

                    var placemark = placemarks?.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }

        private void Cancel_Clicked(object sender, EventArgs e)
        {
            GotoBackPage();
        }
        /// <summary>
        /// The label is disabled so repeated taps cannot push several terms pages at once.
        /// Task.Yield lets the disabled state take effect before navigation starts.
        /// </summary>
        public async void GoToTermsPage(object sender, EventArgs e)
        {
            termsTotalLbl.IsEnabled = false;
            await Task.Yield();
            await base.Navigation.PushModalAsync(new NavigationPage(new TermsAndConditionsView()), false);
            // The label is re-enabled once the push completes, not when the terms page is closed.
            termsTotalLbl.IsEnabled = true;

        }

        /// <summary>
        /// Tapping the surrounding frame focuses the language picker, which opens its selection
        /// list.
        /// </summary>
        private void PickerFrame_Clicked(object sender, EventArgs e)
        {
            cpic_language.Focus();
        }

        private void GenderFrame_Clicked(object sender, EventArgs e)
        {
            cpic_gender.Focus();
        }

        private void StatesFrame_Clicked(object sender, EventArgs e)
        {
            cpic_state.Focus();
        }

        private void DistrictFrame_Clicked(object sender, EventArgs e)
        {
            cpic_district.Focus();
        }

        private void BlockFrame_Clicked(object sender, EventArgs e)
        {
            // Any exception from focusing the block picker is swallowed, so a tap on its frame
            // never ends in an error.
            try { cpic_block.Focus(); } catch (Exception) { }
            
        }
    }
}
