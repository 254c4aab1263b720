/*
 * Code-behind for the profile screen that shows the signed-in user's details and photo, lets the
 * user replace the photo, and handles logout. The constructor reads the saved login rows from the
 * local database and shows the stored photo. It then either starts a server refresh, when
 * APIConstants.IsProfileLoad is set, or fills the labels from the first local row. A photo tap
 * leads through the camera or library picker to HandleFile, which turns the image into base64 and
 * hands it to SaveProfileImage for storage and broadcast. Every handler reads and writes element 0
 * of _Userlogindetails, so that list must hold at least one row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase.DBInterfaces;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI.WebApiServices;
using PRIDALOR.ViewModels.Authentication;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PRIDALOR.Models.EnumList;

namespace PRIDALOR.Views.Authentication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileView
    {
        /// <summary>
        /// Set as the BindingContext in the constructor; its UserLoginDetails collection is seeded
        /// from the local rows.
        /// </summary>
        ProfileViewModel profileViewModel;
        /// <summary>
        /// Local database rows; element 0 is the current user for every handler. ProfileApiCall
        /// replaces the whole list after a successful refresh.
        /// </summary>
        private List<UserLoginDetails> _Userlogindetails = new List<UserLoginDetails>();
        /// <summary>
        /// Holds the latest server response from ProfileApiCall; its ObjUserList rows are written
        /// to the database.
        /// </summary>
        UserLogindetailsModel _userLoginDetails = new UserLogindetailsModel();
        WebAPICommonResponse Response = new WebAPICommonResponse();
        /// <summary>
        /// Filled from AppResources in the constructor, so the text follows the current app
        /// language.
        /// </summary>
        public string OkayMsg = "";

        public string PlsCheIntMsg = "";

        /// <summary>
        /// Raised by HandleFile with the new image before it is saved; when nothing is attached,
        /// the null-conditional call skips it.
        /// </summary>
        public Action<ImageSource> OnPicSelected { get; set; }

        public ProfileView()
        {
            try
            {
                InitializeComponent();

                profileViewModel = new ProfileViewModel();
                BindingContext = profileViewModel;
                // .Result blocks until the database read finishes, because the code below indexes
                // the list at once. An empty list makes the [0] access throw; the catch at the end
                // logs it, and the rest of the setup is skipped.
                _Userlogindetails =  UserinfoDbServices.GetUserLogindetails().Result;
                profileViewModel.UserLoginDetails =
                    new ObservableCollection<UserLoginDetails>(_Userlogindetails);
                // Placeholder shown until the ImagePath check below picks the real image.
                UserImage.Source = "ic_defaultProfile";
                OkayMsg = AppResources.Okay;
                PlsCheIntMsg = AppResources.plsconnecttoInternet;

                // These inherited properties set up the shared navigation bar: a visible title, a
                // back icon wired to GotoBackPage, and no bottom tab bar.
                NavigationBarVisible = true;

                IsTitleVisible = true;
                TitleLabel = AppResources.profile;
                LeftIconSource = "back";

                BottomTabBarVisible = false;

                LeftIconCommand = new Command(() =>
                {
                    GotoBackPage();
                });

                IsNavItem1Visible = true;
                NavItem1IconSource = "back";

                IsNavItem1IconVisible = false;


                // ImagePath holds either base64 photo bytes saved by SaveProfileImage or a plain
                // image source name.
                if (!(String.IsNullOrEmpty(_Userlogindetails[0]?.ImagePath)))
                {
                    // A length that is a multiple of 4 once spaces are removed is taken to mean
                    // base64. For example, a 12-character string is decoded as bytes, and a
                    // 10-character name is used as an image source. A 4n-length string that is not
                    // valid base64 is also used as an image source.
                    if (_Userlogindetails[0]?.ImagePath.Replace(" ", "").Length % 4 == 0 && Utils.TryDecodeBase64(_Userlogindetails[0]?.ImagePath, out var Base64Stream))
                    {
                        // The factory builds a new MemoryStream on each call, so the image can be
                        // read again whenever it reloads.
                        UserImage.Source = ImageSource.FromStream(() => new MemoryStream(Base64Stream));
                    }
                    else
                    {
                        UserImage.Source = _Userlogindetails[0]?.ImagePath;
                    }

                }
                else
                {
                    UserImage.Source = "ic_defaultProfile";
                }
                // When the flag is set, the server copy is fetched; ProfileApiCall clears it on
                // success, so later visits use the local rows. The call is async void and is not
                // awaited, so the labels fill when the response arrives.
                if (APIConstants.IsProfileLoad)
                {
                    ProfileApiCall();
                }
                else
                {
                    
                    // Each label shows "__" when its field is null or empty.
                    stateLbl.Text = string.IsNullOrEmpty(_Userlogindetails[0].StateName) ? "__" : _Userlogindetails[0].StateName;

                    districtLbl.Text = string.IsNullOrEmpty(_Userlogindetails[0].DistrictName) ? "__" : _Userlogindetails[0].DistrictName;

                    // A StateID equal to StateEnum.Karnataka or StateEnum.UTTRAKHAND shows the asd
                    // title; any other state shows the block title.
                    blockLblTitle.Text = _Userlogindetails[0].StateID == (int)StateEnum.Karnataka || _Userlogindetails[0].StateID == (int)StateEnum.UTTRAKHAND ? AppResources.asd : AppResources.block;
                    // BlockName wins when present, then AsdName, then "__". For example, an empty
                    // BlockName with AsdName "X" shows "X".
                    string block = string.IsNullOrEmpty(_Userlogindetails[0].BlockName) ? _Userlogindetails[0].AsdName : _Userlogindetails[0].BlockName;
                    blockLbl.Text = string.IsNullOrEmpty(block) ? "__" : block;

                    name.Text = string.IsNullOrEmpty(_Userlogindetails[0].FirstName) ? "__" : _Userlogindetails[0].FirstName;

                    number.Text = string.IsNullOrEmpty(_Userlogindetails[0].LogInId) ? "__" : _Userlogindetails[0].LogInId;

                    languageLbl.Text = string.IsNullOrEmpty(_Userlogindetails[0].LanguageName) ? "__" : _Userlogindetails[0].LanguageName;

                    villageLbl.Text = string.IsNullOrEmpty(_Userlogindetails[0].VillageName) ? "__" : _Userlogindetails[0].VillageName;

                    panchayatLbl.Text = string.IsNullOrEmpty(_Userlogindetails[0].PanchayatName) ? "__" : _Userlogindetails[0].PanchayatName;

                }
            }

            catch (Exception e)
            {
                PridalorErrorLogging.Write(e);
            }
        }

        /// <summary>
        /// Posts the user's LogInId and the current language to the GetUserLoginDetails endpoint.
        /// On success it fills the labels from the first returned row, writes the rows to the
        /// database, reloads _Userlogindetails, and stores the current language.
        /// </summary>
        public async void ProfileApiCall()
        {
            // The loading indicator is cleared on every path: in the catch and after it.
            IsLoading = true;
            try
            {
                string randomNo = "1234";
                string _APIType = APIConstants.GetUserLoginDetails;
                JObject Postparam = new JObject();
                Postparam.Add("LogInId", _Userlogindetails[0].LogInId);
                Postparam.Add("LogInPassword", randomNo);
                Postparam.Add("LanguageType", APIConstants.CurrentSelectedLang);
                Postparam.Add("Refreshdatetime", "2016-01-01");

                // The response counts as success only when it is non-null, IsSuccessful is set,
                // and ObjUserList has at least one row; anything else shows the
                // invalid-credentials toast.
                _userLoginDetails = await UserinfoApiServices.GettingLoginDetails(Postparam, _APIType);
                if (_userLoginDetails != null && _userLoginDetails.IsSuccessful && _userLoginDetails.ObjUserList != null && _userLoginDetails.ObjUserList.Any())
                {
                    // Cleared first, so later profile visits read the local database instead of
                    // calling the server.
                    APIConstants.IsProfileLoad = false;

                    blockLblTitle.Text = _userLoginDetails.ObjUserList[0].StateID == (int)StateEnum.Karnataka || _userLoginDetails.ObjUserList[0].StateID == (int)StateEnum.UTTRAKHAND ? AppResources.asd : AppResources.block;

                    stateLbl.Text = string.IsNullOrEmpty(_userLoginDetails.ObjUserList[0].StateName) ? "__" : _userLoginDetails.ObjUserList[0].StateName;

                    districtLbl.Text = string.IsNullOrEmpty(_userLoginDetails.ObjUserList[0].DistrictName) ? "__" : _userLoginDetails.ObjUserList[0].DistrictName;

                    string block = string.IsNullOrEmpty(_userLoginDetails.ObjUserList[0].BlockName) ? _userLoginDetails.ObjUserList[0].AsdName : _userLoginDetails.ObjUserList[0].BlockName;
                    blockLbl.Text = string.IsNullOrEmpty(block) ? "__" : block;

                    name.Text = string.IsNullOrEmpty(_userLoginDetails.ObjUserList[0].FirstName) ? "__" : _userLoginDetails.ObjUserList[0].FirstName;

                    number.Text = string.IsNullOrEmpty(_userLoginDetails.ObjUserList[0].LogInId) ? "__" : _userLoginDetails.ObjUserList[0].LogInId;

                    languageLbl.Text = string.IsNullOrEmpty(_userLoginDetails.ObjUserList[0].LanguageName) ? "__" : _userLoginDetails.ObjUserList[0].LanguageName;

                    villageLbl.Text = string.IsNullOrEmpty(_userLoginDetails.ObjUserList[0].VillageName) ? "__" : _userLoginDetails.ObjUserList[0].VillageName;

                    panchayatLbl.Text = string.IsNullOrEmpty(_userLoginDetails.ObjUserList[0].PanchayatName) ? "__" : _userLoginDetails.ObjUserList[0].PanchayatName;

                    // The database is then read again so that the
                    // in-memory copy used by the photo and logout handlers matches the server row.
                    UserinfoDbServices.InsertUserLoginDetails(_userLoginDetails.ObjUserList);
                    _Userlogindetails = new List<UserLoginDetails>();
                    _Userlogindetails = await UserinfoDbServices.GetUserLogindetails();

                    // Records the language currently selected in the app; StoreLanguageId turns
                    // the name into its numeric id.
                    CurrentLanguage langList = new CurrentLanguage();
                    langList.CurrentLanguageId = StoreLanguageId(langList);
                    langList.LanguageName = APIConstants.CurrentSelectedLang;
                    UserinfoDbServices.InsertCurrentLanguage(langList);


                }
                else
                {
                    // Reached for a null response, a failed response, or an empty user list; the
                    // labels keep whatever they held before.
                    DependencyService.Get<IAndroidToast>().ShowToast(AppResources.invalidcreds);
                }
            }

            catch (Exception ex)
            {
                IsLoading = false;
                PridalorErrorLogging.Write(ex);
            }

            // Runs after both the success path and a caught exception.
            IsLoading = false;
        }

        /// <summary>
        /// Pops only when the navigation stack has at least one page; errors are logged instead of
        /// thrown.
        /// </summary>
        public void GotoBackPage()
        {
            try
            {
                if (Navigation.NavigationStack.Count > 0)
                    Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }

        /// <summary>
        /// Shows a two-choice action sheet. Cancel or a dismissal returns a value that matches
        /// neither option, so nothing happens.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            string takePhoto = AppResources.take_Photo;
            string chooseFromLibrary = AppResources.choose_From_Library;

            var action = await DisplayActionSheet(AppResources.chooseOne, AppResources.cancel, null,
                takePhoto, chooseFromLibrary);

            if (string.Equals(action, takePhoto))
            {
                await TakeAPhoto();
            }
            else if (string.Equals(action, chooseFromLibrary))
            {
                await ChooseFromLibrary();
            }

        }


        /// <summary>
        /// Checks camera and storage permissions, and requests both together if either is missing.
        /// It goes on only when both are granted; otherwise it returns without a message.
        /// </summary>
        private async Task TakeAPhoto()
        {
            var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

            if (cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera, Permission.Storage);
                cameraStatus = results[Permission.Camera];
                storageStatus = results[Permission.Storage];
            }

            if (cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
            {
                // The photo goes into the PridalorPics directory, named by the UTC time down to
                // milliseconds, so each capture gets its own file name.
                var storecameraOption = new StoreCameraMediaOptions()
                {
                    Directory = "PridalorPics",
                    Name = string.Format("{0:yyyyMMddHHmmssfff}.jpg", DateTime.UtcNow),
                    RotateImage = true,
                    CustomPhotoSize = 40,
                    CompressionQuality = 80
                };

                // A cancelled capture yields null, which HandleFile ignores.
                var file = await CrossMedia.Current.TakePhotoAsync(storecameraOption, default);

                HandleFile(file);
            }

        }

        /// <summary>
        /// Reads the picked file into bytes for base64, while the displayed ImageSource reopens the
        /// file stream on each request. The callback is raised and the image shown before
        /// SaveProfileImage stores the string.
        /// </summary>
        private void HandleFile(MediaFile file)
        {
            if (file != null)
            {
                using (var memoryStream = new MemoryStream())
                {
                    file.GetStream().CopyTo(memoryStream);
                    var imageBytes = memoryStream.ToArray();

                    ImageSource newsource = ImageSource.FromStream(() => file.GetStream());
                    OnPicSelected?.Invoke(newsource);
                    UserImage.Source = newsource;
                    string base64String = Convert.ToBase64String(imageBytes);
                    SaveProfileImage(base64String);
                }

            }

        }

        /// <summary>
        /// Stores the image locally and broadcasts it; nothing is sent to the server. "ProfileImage"
        /// is the message other pages subscribe to, with the base64 string as the payload.
        /// </summary>
        public async Task SaveProfileImage(string imageBase)
        {
            IsLoading = true;

            try
            {
                // The base64 string replaces ImagePath; the constructor decodes this value on the
                // next visit.
                _Userlogindetails[0].ImagePath = imageBase;

                // The message is sent only after the database update, so subscribers receive the
                // image that is already stored.
                UserinfoDbServices.UpdateUserLoginDetails(_Userlogindetails[0]);
                DependencyService.Get<IAndroidToast>().ShowToast(AppResources.locsucess);

                MessagingCenter.Send(this, "ProfileImage", imageBase);

            }
            catch (Exception e)
            {
                IsLoading = false;
                PridalorErrorLogging.Write(e);
            }

            IsLoading = false;
        }

        /// <summary>
        /// Needs only the storage permission. Errors from the picker are logged, and a cancelled
        /// pick gives null, which HandleFile ignores.
        /// </summary>
        private async Task ChooseFromLibrary()
        {
            var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            if (storageStatus != PermissionStatus.Granted)
                storageStatus =
                    (await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage))[Permission.Storage];

            if (storageStatus == PermissionStatus.Granted)
            {
                var options = new PickMediaOptions()
                {
                    CompressionQuality = 80,
                    CustomPhotoSize = 40
                };

                try
                {
                    var file = await CrossMedia.Current.PickPhotoAsync(options, default);
                    HandleFile(file);
                }
                catch (Exception ex)
                {
                    PridalorErrorLogging.Write(ex);
                }
            }
        }

        /// <summary>
        /// Logout needs a connection because UpdateUserLoginDetails calls the token-removal API. It
        /// asks for confirmation only when online; offline, it shows the connect-to-internet alert.
        /// </summary>
        private async void LogoutRecognizer_Tapped(object sender, EventArgs e)
        {
            if (Utils.CheckInternet())
            {
                var istrue = await DisplayAlert("", AppResources.areusuretologour, AppResources.Okay, AppResources.cancel);
                if (istrue)
                {
                    UpdateUserLoginDetails();
                }
            }
            else
            {
                await DisplayAlert("", AppResources.plsconnecttoInternet, AppResources.Okay);
            }
        }


        /// <summary>
        /// Builds a NotificationModel from the stored FCM token and TypeOfRole parsed as an int.
        /// When that parse fails, UserProfileId keeps its default. It then removes the token on the
        /// server, marks the local row as logged out, and shows the login page. If any step throws,
        /// the later steps are skipped, the error is logged, and the user stays on this page.
        /// </summary>
        public async void UpdateUserLoginDetails()
        {
            try
            {
                NotificationModel notificationModel = new NotificationModel();
                string token = UserinfoDbServices.GetFCMToken();
                notificationModel.Token = token;
                if (int.TryParse(_Userlogindetails[0].TypeOfRole, out int userProfileId))
                {
                    notificationModel.UserProfileId = userProfileId;
                }
                await NotificationServices.DeleteMobileTokenAPI(notificationModel);
                // The ? placeholder is bound to the current user's UserId, so only that user's row
                // gets IsLogout set to '1'.
                await APIConstants._gbconnection.ExecuteAsync("Update UserLoginDetails set IsLogout = '1' where userid = ?", _Userlogindetails[0].UserId);

                // Replacing MainPage drops the whole navigation stack, so back navigation cannot
                // return to the profile.
                Application.Current.MainPage = new LoginView();
                DependencyService.Get<IAndroidToast>().ShowToast(AppResources.logoutsucc);
            }
            catch (Exception e)
            {
                PridalorErrorLogging.Write(e);
            }

        }

        /// <summary>
        /// Maps the selected language name to a numeric id, writes it into the passed object and
        /// returns it. For example, "Kannada" gives 6 and "Mizoram" gives 13. A name not in the
        /// chain keeps whatever CurrentLanguageId the object already held.
        /// </summary>
        private int StoreLanguageId(CurrentLanguage objLangList)
        {
            objLangList.CurrentLanguageId = APIConstants.CurrentSelectedLang == "English"
                ? 1
                : APIConstants.CurrentSelectedLang == "Telugu"
                    ? 2
                    : APIConstants.CurrentSelectedLang == "Hindi"
                        ? 3
                        : APIConstants.CurrentSelectedLang == "Assamese"
                            ? 4
                            : APIConstants.CurrentSelectedLang == "Gujarat"
                                ? 5
                                : APIConstants.CurrentSelectedLang == "Kannada"
                                    ? 6
                                    : APIConstants.CurrentSelectedLang == "Malayalam"
                                        ? 7
                                        : APIConstants.CurrentSelectedLang == "Marathi"
                                            ? 8
                                            : APIConstants.CurrentSelectedLang == "Oriya"
                                                ? 9
                                                : APIConstants.CurrentSelectedLang == "Tamil"
                                                    ? 10
                                                    : APIConstants.CurrentSelectedLang == "Punjabi"
                                                        ? 11
                                                        : APIConstants.CurrentSelectedLang == "Bengali"
                                                            ? 12
                                                            : APIConstants.CurrentSelectedLang == "Mizoram"
                                                                ? 13
                                                                : objLangList.CurrentLanguageId;
            return objLangList.CurrentLanguageId;
        }
    }
}
