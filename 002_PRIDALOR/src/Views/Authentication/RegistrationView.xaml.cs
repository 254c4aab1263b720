/*
 * Registration page code-behind that loads gender, state, district and block picker lists from
 * server master data and records each choice as an ID and a name. Each picker handler takes the
 * chosen display text and looks it up in the matching ObservableCollection to find the record's
 * ID. The state and district handlers cascade by loading the next level's list. Choosing a
 * language writes the code and name into APIConstants statics, switches the AppResources culture,
 * relabels the controls, reloads the message strings and refetches the gender and state lists in
 * that language. A state or district ID above zero makes going back ask for confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PRIDALOR.Services.WebAPI.WebApiServices;
using static PRIDALOR.PCLUtils.APIConstants;
using PRIDALOR.Resx;
using PRIDALOR.Models;
using PRIDALOR.Dependencies;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.ViewModels.Authentication;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using PRIDALOR.PCLUtils;
using System.Net.Http;
using PRIDALOR.Views.BaseView;
using System.Globalization;
using PRIDALOR.Models.EnumList;

namespace PRIDALOR.Views.Authentication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationView : BasePage
    {
        /// <summary>
        /// These collections hold the server records behind each picker, because the pickers store
        /// only display names. The handlers match the selected text against these records to
        /// recover IDs.
        /// </summary>
        public ObservableCollection<ObjTitleMasterList> TitleMasterList { get; set; }
        public ObservableCollection<objGenderMasterList> GenderMasterList { get; set; }
        public ObservableCollection<ObjLanguageTypeMasterList> LanguageMasterList { get; set; }
        public ObservableCollection<objStateMasterList> StateMasterList { get; set; }
        public ObservableCollection<objDistrictMasterList> DistrictMasterList { get; set; }
        public ObservableCollection<ObjCountryCodeMasterList> CountryMasterList { get; set; }
        public ObservableCollection<objBlockMasterList> BlockMasterList { get; set; }
        public ObservableCollection<ObjAsdMasterList> ASDMasterList { get; set; }

        /// <summary>
        /// These sizes and the margin are not read anywhere in this class.
        /// </summary>
        private int _placeholderFontSize = 18;
        private int _titleFontSize = 14;
        private int _topMargin = -25;
        private List<CurrentLanguage> _CurrentLanguage = new List<CurrentLanguage>();
        /// <summary>
        /// Shared by both master fetch methods, and each call replaces it. When the two calls
        /// overlap after a language change, it ends up holding whichever response was assigned
        /// last.
        /// </summary>
        private AllMastersDataModel ObjAllMasters = new AllMastersDataModel();
        private AllMastersDataModel allMastersDataModel;
        // Server language IDs in picker index order, matching LanguagePickerItemChanged.
        private static readonly int[] _languageIDsByIndex = { 2, 1, 4, 7, 8, 9, 10, 5, 11, 12, 13, 14, 15 };

        public byte[] ProfileBytes;

        /// <summary>
        /// Zero means nothing has been chosen yet. GotoBackPage tests the state and district IDs
        /// against zero, and the language handler resets both to zero.
        /// </summary>
        public int SelectedGenderID;
        public int SelectedTitleID;
        public int SelectedLanguageID;
        public int SelectedStateID;
        public int SelectedDistrictID;
        public int SelectedBlockID;
        public int SelectedCountryID;

        /// <summary>
        /// The name fields are set together with their IDs when a matching master record is found.
        /// If no record matches, both keep their old values.
        /// </summary>
        public string SelectedGenderName = "";
        public string SelectedTitleName = "";
        public string SelectedLanguageName = "";
        public string SelectedStateName = "";
        public string SelectedDistrictName = "";
        public string SelectedBlockName = "";
        public string SelectedCountryName = "";

        public string Latitude = "";
        public string Longitude = "";

        public JArray JArrPhotoList = new JArray();

        /// <summary>
        /// These user-facing strings are filled from AppResources in the constructor.
        /// LanguagePickerItemChanged fills them again after the culture changes, so alerts follow
        /// the chosen language.
        /// </summary>
        public string AlertMsg = "";
        public string LocationAlert = "";
        public string YesMsg = "";
        public string NoMsg = "";
        public string WrongMsg = "";
        public string DouwantCan = "";
        public string StateselAlert = "";
        public string DistrictselAlert = "";
        public string PanchayatAlert = "";
        public string VillageAlert = "";
        public string checkAlert = "";

        public string BlockseAlert = "";
        public string GenderAlert = "";
        public string LanguageAlert = "";
        public string MobileNoAlert = "";
        public string MobileNumTenAlert = "";
        public string TitleAlert = "";
        public string FirstNameAlert = "";

        public string SucessMsg = "";
        public string AddLocaSuc = "";
        public string OkayMsg = "";
        public string FailMsg = "";
        public string AddLocaFail = "";
        public string PlsCheIntMsg = "";
        public string RegSucAlert = "";
        public string RegFailAlert = "";
        public string CorrectDoB = "";
        public string FutureDob = "";
        public string SelectDOB = "";

        WebAPICommonResponse Response = new WebAPICommonResponse();
        RegistrationViewModel registrationViewModel;

        /// <summary>
        /// selectedIndex is a position in the language picker and must line up with
        /// _languageIDsByIndex to pick a language ID.
        /// </summary>
        public RegistrationView(int selectedIndex)
        {
            InitializeComponent();

            registrationViewModel = new RegistrationViewModel();
            BindingContext = registrationViewModel;

            NavigationBarVisible = false;
            BottomTabBarVisible = false;
            TitleMasterList = new ObservableCollection<ObjTitleMasterList>();
            GenderMasterList = new ObservableCollection<objGenderMasterList>();
            LanguageMasterList = new ObservableCollection<ObjLanguageTypeMasterList>();
            StateMasterList = new ObservableCollection<objStateMasterList>();
            DistrictMasterList = new ObservableCollection<objDistrictMasterList>();
            BlockMasterList = new ObservableCollection<objBlockMasterList>();
            ASDMasterList = new ObservableCollection<ObjAsdMasterList> ();
            CountryMasterList = new ObservableCollection<ObjCountryCodeMasterList>();
            // ID 2 matches picker index 0 in both _languageIDsByIndex and
            // LanguagePickerItemChanged. It stays as the fallback when selectedIndex is out of
            // range.
            SelectedLanguageID = 2;  //Sets Selected Language English
            gd_GetGeo.IsEnabled = false;

              // This call is not awaited, so the constructor goes on assigning resource strings
              // while the master requests are still running.
              GetMasterDataAsync();


            OkayMsg = AppResources.Okay;
            YesMsg = AppResources.yes;
            NoMsg = AppResources.no;
            PlsCheIntMsg = AppResources.plsconnecttoInternet;
            WrongMsg = AppResources.wentwrngmsg;
            DouwantCan = AppResources.douwantcancel;
            StateselAlert = AppResources.plsstateselect;
            DistrictselAlert = AppResources.plsdistrictselect;
            PanchayatAlert = AppResources.panchayatVMsg;
            VillageAlert = AppResources.villageVMsg;
            checkAlert = AppResources.checkTerms;
            BlockseAlert = AppResources.plsblockselect;
            TitleAlert = AppResources.plsseltitl;
            GenderAlert = AppResources.plsselgender;
            FirstNameAlert = AppResources.plsentfirsname;
            MobileNoAlert = AppResources.plsentmbnum;
            MobileNumTenAlert = AppResources.plsentervaliduserid;
            LanguageAlert = AppResources.plssellang;
            RegSucAlert = AppResources.regdnsucs;
            // The index is set before the handler is attached, so opening the page does not run
            // LanguagePickerItemChanged or its reload. Only the language ID is updated here,
            // without changing Current_Lang or the culture.
            cpic_language.SelectedIndex = selectedIndex;
            cpic_language.SelectedIndexChanged += LanguagePickerItemChanged;
            // For example, selectedIndex 3 gives _languageIDsByIndex[3] = 7, the same ID the
            // change handler assigns for index 3. A negative or too-large index leaves the default
            // of 2.
            if (selectedIndex >= 0 && selectedIndex < _languageIDsByIndex.Length)
                SelectedLanguageID = _languageIDsByIndex[selectedIndex];
        }

        /// <summary>
        /// Each picker index maps to a language code, a display name and a server language ID. The
        /// code and name go into static APIConstants fields, which the master requests then send as
        /// LanguageType. An index outside 0 to 12 leaves all of these unchanged but still reloads
        /// the page.
        /// </summary>
        private async void LanguagePickerItemChanged(object sender, EventArgs e)
        {
            IsLoading = true;
            var index = ((Picker)sender).SelectedIndex;
            // The index is stored globally, so it is kept beyond this page.
            APIConstants.SelectedLanguageIndex = index;
            if (index == 0)
            {
                APIConstants.Current_Lang = "en";
                APIConstants.CurrentSelectedLang = "English";
                SelectedLanguageID = 2;
                SelectedLanguageName = APIConstants.CurrentSelectedLang;                        
            }
            else if (index == 1)
            {
                APIConstants.Current_Lang = "te";
                APIConstants.CurrentSelectedLang = "Telugu";
                SelectedLanguageID = 1;
                SelectedLanguageName = APIConstants.CurrentSelectedLang;

            }
            else if (index == 2)
            {
                APIConstants.Current_Lang = "hi";
                APIConstants.CurrentSelectedLang = "Hindi";
                SelectedLanguageID = 4;
                SelectedLanguageName = APIConstants.CurrentSelectedLang;


            }
            else if (index == 3)
            {
                APIConstants.Current_Lang = "as";
                APIConstants.CurrentSelectedLang = "Assamese";
                SelectedLanguageID = 7;
                SelectedLanguageName = APIConstants.CurrentSelectedLang;

            }
            else if (index == 4)
            {
                APIConstants.Current_Lang = "gu";
                APIConstants.CurrentSelectedLang = "Gujarati";
                SelectedLanguageID = 8;
                SelectedLanguageName = APIConstants.CurrentSelectedLang;

            }
            else if (index == 5)
            {
                APIConstants.Current_Lang = "kn";
                APIConstants.CurrentSelectedLang = "Kannada";
                SelectedLanguageID = 9;
                SelectedLanguageName = APIConstants.CurrentSelectedLang;

            }
            else if (index == 6)
            {
                APIConstants.Current_Lang = "ml";
                APIConstants.CurrentSelectedLang = "Malayalam";
                SelectedLanguageID = 10;
                SelectedLanguageName = APIConstants.CurrentSelectedLang;

            }
            else if (index == 7)
            {
                APIConstants.Current_Lang = "mr";
                APIConstants.CurrentSelectedLang = "Marathi";
                SelectedLanguageID = 5;
                SelectedLanguageName = APIConstants.CurrentSelectedLang;

            }
            else if (index == 8)
            {
                APIConstants.Current_Lang = "or";
                APIConstants.CurrentSelectedLang = "Oriya";
                SelectedLanguageID = 11;
                SelectedLanguageName = APIConstants.CurrentSelectedLang;

            }
            else if (index == 9)
            {
                APIConstants.Current_Lang = "ta";
                APIConstants.CurrentSelectedLang = "Tamil";
                SelectedLanguageID = 12;
                SelectedLanguageName = APIConstants.CurrentSelectedLang;

            }
            else if (index == 10)
            {
                APIConstants.Current_Lang = "pa";
                APIConstants.CurrentSelectedLang = "Punjabi";
                SelectedLanguageID = 13;
                SelectedLanguageName = APIConstants.CurrentSelectedLang;

            }
            else if (index == 11)
            {
                APIConstants.Current_Lang = "bn";
                APIConstants.CurrentSelectedLang = "Bengali";
                SelectedLanguageID = 14;
                SelectedLanguageName = APIConstants.CurrentSelectedLang;

            }
            else if (index == 12)
            {
                APIConstants.Current_Lang = "ar-EG";
                APIConstants.CurrentSelectedLang = "Mizoram";
                SelectedLanguageID = 15;
                SelectedLanguageName = APIConstants.CurrentSelectedLang;
            }

            // The culture is switched only after GetAllTheData returns. Every AppResources lookup
            // below then reads strings for the new language.
            await GetAllTheData();
            AppResources.Culture = new CultureInfo(APIConstants.Current_Lang);
            TitleLabel = AppResources.register_title;
            lblTitle.Text = AppResources.registerTitle;
            lblSubTitle.Text = AppResources.registerSubTitle;
            cent_fullname.Title = AppResources.firstname;
            cent_Village.Title = AppResources.village;
            cent_Panchayat.Title = AppResources.panchayat;
            cent_mobile.Title = AppResources.enterMobile;
            lbl_language.Text = AppResources.selectLanguage;
            lbl_gender.Text = AppResources.gender;
            lbl_state.Text = AppResources.selectStateMand;
            lbl_district.Text = AppResources.selectDistrictMand;
            lbl_block.Text = AppResources.selectBlockMand;
            lblBack.Text = AppResources.backTo;
            lblLogin.Text = AppResources.login_Sign_in;
            btn_register.Text = AppResources.register;
            TermsLbl.Text = AppResources.TermsLbl;
            acceptLbl.Text = AppResources.acceptTheTerms;
            cpic_state.Title = AppResources.selectStateMand;
            cpic_gender.Title = AppResources.gender;
            cpic_district.Title = AppResources.selectDistrictMand;
            cpic_block.Title = AppResources.selectBlockMand;
            // Clearing the district picker and zeroing both IDs drops a selection made in the old
            // language. That prevents a stale district from being paired with a state reloaded
            // under different names.
            cpic_district.SelectedIndex = -1;
            cpic_district.Items.Clear();
            SelectedStateID = 0;
            SelectedDistrictID = 0;

            OkayMsg = AppResources.Okay;
            YesMsg = AppResources.yes;
            NoMsg = AppResources.no;
            PlsCheIntMsg = AppResources.plsconnecttoInternet;
            WrongMsg = AppResources.wentwrngmsg;
            DouwantCan = AppResources.douwantcancel;
            StateselAlert = AppResources.plsstateselect;
            DistrictselAlert = AppResources.plsdistrictselect;
            VillageAlert = AppResources.villageVMsg;
            PanchayatAlert = AppResources.panchayatVMsg;
            checkAlert = AppResources.checkTerms;
            BlockseAlert = AppResources.plsblockselect;
            TitleAlert = AppResources.plsseltitl;
            GenderAlert = AppResources.plsselgender;
            FirstNameAlert = AppResources.plsentfirsname;
            MobileNoAlert = AppResources.plsentmbnum;
            // This assignment uses a different resource key than the constructor uses for the same
            // field.
            MobileNumTenAlert = AppResources.plsmbnum;
            LanguageAlert = AppResources.plssellang;
            RegSucAlert = AppResources.regdnsucs;

            // Both requests are started before either is awaited, so they run concurrently. Both
            // send the newly stored CurrentSelectedLang.
            var task_1 = GetGenderMasters();
            var task_2 = GetStationStateMasters();

            await Task.WhenAll(task_1, task_2);


            // Labels and the dependent grids are hidden again because the state and district
            // selections were just reset.
            lbl_state.IsVisible = lbl_gender.IsVisible = false;
            lbl_block.IsVisible = lbl_district.IsVisible = false;
            blockGrid.IsVisible = districtGrid.IsVisible = false;
            IsLoading = false;
        }

        /// <summary>
        /// Gender masters, GetAllTheData and state masters are awaited one after another. The busy
        /// flag is cleared whatever the two boolean results are.
        /// </summary>
        private async Task GetMasterDataAsync()
        {
            IsLoading = true;
            var task_2 = await GetGenderMasters();
            await GetAllTheData();
            var task_3 = await GetStationStateMasters();

            if (task_2 || task_3)
            {
                IsLoading = false;
            }
            else
            {
                IsLoading = false;
            }

        }

        /// <summary>
        /// The gender label is shown as soon as the picker changes. The ID is resolved by matching
        /// the displayed name, and the first matching record wins.
        /// </summary>
        void cpic_gender_SelectedIndexChanged(object sender, EventArgs e)
        {
            lbl_gender.IsVisible = true;
            if (cpic_gender.SelectedIndex != -1)
            {
                var index = cpic_gender.SelectedIndex;
                var title = cpic_gender.Items[index];
                foreach (var data in GenderMasterList)
                {
                    if (data.GenderName == title)
                    {
                        SelectedGenderID = data.GenderID;
                        SelectedGenderName = data.GenderName;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The district selection is cleared before the new state is looked up, so a district from
        /// the previous state is never kept.
        /// </summary>
        async void cpic_state_SelectedIndexChanged(object sender, EventArgs e)
        {
            districtGrid.IsVisible = true;
            cpic_district.IsVisible = true;
            SelectedDistrictID = 0;
            SelectedDistrictName = "";
            lbl_state.IsVisible = true;

            if (cpic_state.SelectedIndex != -1)
            {
                IsLoading = true;
                
                var index = cpic_state.SelectedIndex;
                var title = cpic_state.Items[index];
                foreach (var data in StateMasterList)
                {
                    if (data.StateName == title)
                    {
                        SelectedStateID = data.StateID;
                        SelectedStateName = data.StateName;
                        // The district list is fetched only after SelectedStateID is set, because
                        // that ID decides which districts load.
                        await GetStationDistrictMasters();

                        IsLoading = false;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// When the district matches a record, the next level depends on the state. Karnataka and
        /// Uttarakhand load ASD records into the block picker and relabel it and its alert. Every
        /// other state loads block records.
        /// </summary>
        async void cpic_district_SelectedIndexChanged(object sender, EventArgs e)
        {
            lbl_district.IsVisible = true;

            if (cpic_district.SelectedIndex != -1)
            {
                IsLoading = true;
                
                var index = cpic_district.SelectedIndex;
                var title = cpic_district.Items[index];
                foreach (var data in DistrictMasterList)
                {
                    if (data.DistrictName == title)
                    {
                        SelectedDistrictID = data.DistrictID;
                        SelectedDistrictName = data.DistrictName;                        
                        // cpic_block_SelectedIndexChanged repeats this same state test to decide
                        // which list to search.
                        if (SelectedStateID == (int)StateEnum.Karnataka || SelectedStateID == (int)StateEnum.UTTRAKHAND)
                        {
                            BlockseAlert = AppResources.plsASDSelect;
                            cpic_block.Title = lbl_block.Text = AppResources.selectASDMand;                         
                            await GetASDMasters();
                        }
                        else
                        {
                            BlockseAlert = AppResources.plsblockselect;
                            cpic_block.Title = lbl_block.Text = AppResources.selectBlockMand;
                            await GetBlockMasters();
                        }
                        IsLoading = false;
                        break;

                    }
                }
            }
        }

        /// <summary>
        /// This reads from the ASD list or the block list, using the same state test as the
        /// district handler. No break follows a match, so if two records share the selected name,
        /// the last one found sets the ID.
        /// </summary>
        async void cpic_block_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cpic_block.SelectedIndex != -1)
            {
                var index = cpic_block.SelectedIndex;
                var title = cpic_block.Items[index];
                if (SelectedStateID == (int)StateEnum.Karnataka || SelectedStateID == (int)StateEnum.UTTRAKHAND)
                {
                    foreach (var data in ASDMasterList)
                    {
                        if (data.AsdName == title)
                        {
                            SelectedBlockID = data.AsdID;
                            SelectedBlockName = data.AsdName;
                        }
                    }
                }
                else
                {
                    foreach (var data in BlockMasterList)
                    {
                        if (data.BlockName == title)
                        {
                            SelectedBlockID = data.BlockID;
                            SelectedBlockName = data.BlockName;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This pops the modal with animation and does not await the result.
        /// </summary>
        private void BackToLogin_Tapped(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// The confirmation prompt appears only when the user has picked a state or district.
        /// Otherwise the modal closes at once, without animation.
        /// </summary>
        public async void GotoBackPage()
        {
            // This static flag is cleared before the page pops.
            App.UseIos13FullScreenModal = false;
            //Showing pop up on pressing back button when state or district is selected by user
            if (SelectedStateID > 0 || SelectedDistrictID > 0)
            {
                if (await DisplayAlert("", DouwantCan, YesMsg, NoMsg))
                {
                    await Navigation.PopModalAsync(false);
                }
            }
            else
            {
                await Navigation.PopModalAsync(false);
            }
            
        }

      
        /// <summary>
        /// Each time the page appears, the platform status bar service is resolved and given the
        /// colour stored under the "WhiteColor" application resource.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            //Platform specific code for status bar color to be white
            DependencyService.Resolve<IStatusBar>().SetStatusBar((Color)Application.Current.Resources["WhiteColor"]);
        }

        #region Get Master API Integrations

        /// <summary>
        /// Get Language Master API Integrations
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetLanguageMasters()
        {
            // This returns true only when the server sends a non-empty language list. In that case
            // the picker items and LanguageMasterList are emptied and filled with the received
            // languages. Null, empty or failed responses return false and leave both as they are.
            bool result = false;
            try
            {
                // The shared field is replaced before the request. A failed call can therefore
                // leave it as an empty model or as whatever the API service returned.
                ObjAllMasters = new AllMastersDataModel();
                string baseURL = APIConstants.GetLanguageMasterList; 
                JObject obj = new JObject();
                obj.Add("LanguageID", 0);
                obj.Add("LanguageType", APIConstants.CurrentSelectedLang);
                                
                // This method sends a fixed refresh timestamp, while GetGenderMasters sends
                // APIConstants.CurrentDateTime.
                obj.Add("RefreshDateTime", "2019-01-01");
                ObjAllMasters = await UserinfoApiServices.GetLanguageMastersAPI(obj, baseURL);

                if (ObjAllMasters != null && ObjAllMasters.ObjLanguageTypeMasterList != null && ObjAllMasters.ObjLanguageTypeMasterList.Any())
                {
                    result = true;
                    cpic_language.Items.Clear();
                    // The removals iterate over a ToList snapshot because removing from an
                    // ObservableCollection while enumerating it directly throws.
                    foreach (var data in LanguageMasterList.ToList())
                    {
                        LanguageMasterList.Remove(data);
                    }
                    foreach (var data in ObjAllMasters.ObjLanguageTypeMasterList)
                    {
                        cpic_language.Items.Add(data.LanguageTypeName);
                        LanguageMasterList.Add(data);
                    }
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
            return result;
        }


        /// <summary>
        /// Get Gender Master API Integrations
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetGenderMasters()
        {
            // This returns true only when the server sends a non-empty gender list. The picker
            // items and GenderMasterList are then replaced together, keeping picker positions
            // aligned with records. A null response, an empty list or an exception returns false
            // and leaves both unchanged.
            bool result = false;
            try
            {
                ObjAllMasters = new AllMastersDataModel();
                string baseURL = APIConstants.GetGenderMasterList;
                JObject obj = new JObject();
                obj.Add("GenderID", 0);
                obj.Add("LanguageType", APIConstants.CurrentSelectedLang);
                // Unlike the language request, this sends the current date time as the refresh
                // stamp.
                obj.Add("RefreshDateTime", APIConstants.CurrentDateTime);
                ObjAllMasters = await UserinfoApiServices.GetGenderMastersAPI(obj, baseURL);
                if (ObjAllMasters != null && ObjAllMasters.ObjGenderMasterList != null && ObjAllMasters.ObjGenderMasterList.Any())
                {
                    result = true;
                    cpic_gender.Items.Clear();
                    foreach (var data in GenderMasterList.ToList())
                    {
                        GenderMasterList.Remove(data);
                    }
                    foreach (var data in ObjAllMasters.ObjGenderMasterList)
                    {
                        // The picker is enabled inside the loop, so it becomes enabled only when
                        // at least one gender arrives.
                        cpic_gender.IsEnabled = true;
                        cpic_gender.Items.Add(data.GenderName);
                        GenderMasterList.Add(data);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, and the method returns false so callers can
                // go on.
                PridalorErrorLogging.Write(ex);
            }
            return result;
        }
        
        #endregion
    }
}
