/*
 * Runs the login page: it picks the app language, restores a saved session and signs a user in by
 * login id. On construction the page seeds the last-refresh table when it is empty and applies any
 * stored language. If a cached user is not logged out, it goes straight to MasterPage. The
 * language picker's index drives the resource culture, the relabelling of the page and the stored
 * language row. Signing in either reuses the cached user whose id matches, or clears local data
 * and asks the web API. Only a role-1 user is stored and let in.
 */
using PRIDALOR.Dependencies;
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase.DBInterfaces;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI.WebApiServices;
using PRIDALOR.ViewModels.Authentication;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views.Authentication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ContentPage
    {
        /// <summary>
        /// Stays empty until a sign-in request fills it with a fixed value before building the
        /// login JSON.
        /// </summary>
        private string Password;
        private LoginViewModel loginViewModel;

        /// <summary>
        /// Cached login rows from the local database. DoValidSignIn compares the typed id with
        /// entry 0 and reuses it without a network call when they match.
        /// </summary>
        List<UserLoginDetails> _Userlogindetails = new List<UserLoginDetails>();
        /// <summary>
        /// Used by Decrypt as both the DES key and the IV.
        /// </summary>
        static byte[] bytes = Encoding.ASCII.GetBytes("CHANGEME");
        /// <summary>
        /// The last web login response. Only its success flag and ObjUserList are read.
        /// </summary>
        UserLogindetailsModel _userLoginDetails = new UserLogindetailsModel();

        /// <summary>
        /// Stored language rows, reloaded by CheckUserInLogin. Only the first entry's name is used.
        /// </summary>
        List<CurrentLanguage> _CurrentLanguage = new List<CurrentLanguage>();
        List<LastRefreshApi> lastrefreshListitems = new List<LastRefreshApi>();

        /// <summary>
        /// Picker items. Their order is the contract between the picker index, the branches of
        /// PickerItemChanged and the 1-based numbering in StoreLanguageId, so reordering one means
        /// reordering the others.
        /// </summary>
        List<string> Languages = new List<string>()
        {
            AppResources.Language_en,
            AppResources.Language_te,
            AppResources.Language_hindi,
            AppResources.Language_assamese,
            AppResources.Language_gujarati,
            AppResources.Language_kannada,
            AppResources.Language_malayalam,
            AppResources.Language_marathi,
            AppResources.Language_oriya,
            AppResources.Language_tamil,
            AppResources.Language_Punjabi,
            AppResources.Language_Bengali ,
            AppResources.Language_Mizo
        };

        public LoginView()
        {
            // The order of the steps matters. The last-refresh defaults are seeded first, then
            // CheckUserInLogin applies the stored language and may redirect, and only then is the
            // picker filled.
            InitializeComponent();
            loginViewModel = new LoginViewModel();
            this.BindingContext = loginViewModel;
            SignInLoader.Text = AppResources.signinloader;
            Password = "";
            GetCreateLastRefresh();
            CheckUserInLogin();
            PickerCtl.Title = AppResources.language;
            PickerCtl.ItemsSource = Languages;

            // The handler is attached before SelectedIndex is set, so the assignment below fires
            // PickerItemChanged if the index changes. That stores the language again and relabels
            // the page.
            PickerCtl.SelectedIndexChanged += PickerItemChanged;
            var currentLanguages = Services.DataBase.DBServices.UserinfoDbServices.GetCurentLanguage().Result;
            // A stored language (applied by CheckUserInLogin) starts the picker: StoreLanguageId numbers
            // the languages from 1 in the order of Languages.
            if (currentLanguages != null && currentLanguages.Any())
                APIConstants.SelectedLanguageIndex = StoreLanguageId(new CurrentLanguage()) - 1;
            // Example: a stored "Hindi" maps to 3 in StoreLanguageId, which gives index 2, the
            // Language_hindi item.
            PickerCtl.SelectedIndex = APIConstants.SelectedLanguageIndex;
        }

        /// <summary>
        /// An async void method called without waiting. Everything up to the first await runs
        /// inside the constructor, including the blocking .Result read of the language. The
        /// redirect to MasterPage can happen after the constructor has returned.
        /// </summary>
        private async void CheckUserInLogin()
        {
            try
            {

                _CurrentLanguage = new List<CurrentLanguage>();
                _CurrentLanguage = UserinfoDbServices.GetCurentLanguage().Result;
                if (_CurrentLanguage != null && _CurrentLanguage.Any())
                {
                    // Sets the language name before App.GetCurrentLanguage runs, so that call sees
                    // the stored choice. With no stored row, it runs on whatever value is already
                    // there.
                    APIConstants.CurrentSelectedLang = _CurrentLanguage[0].LanguageName;
                    App.GetCurrentLanguage();
                }
                else
                {
                    App.GetCurrentLanguage();
                }

                _Userlogindetails = await UserinfoDbServices.GetUserLogindetails();
                // Auto-login needs at least one cached row whose IsLogout is false. Otherwise the
                // page stays up for a manual sign-in.
                if (_Userlogindetails != null && _Userlogindetails.Any() && !_Userlogindetails[0].IsLogout)
                {
                    // Clears the entry and hides the keyboard before MasterPage replaces the main
                    // page.
                    cent_loginid.Text = string.Empty;
                    DependencyService.Get<IAndroidToast>().KeyboardUnfocus();
                    Application.Current.MainPage = new MasterPage();


                }
                return;
            }
            catch (Exception ex)
            {
                // Errors are only logged. The page stays on login and no message is shown to the
                // user.
                PridalorErrorLogging.Write(ex);
            }
        }

        /// <summary>
        /// Makes sure the last-refresh table has rows. When it reads back empty, the default list
        /// is inserted. A failed read or insert is logged and ignored.
        /// </summary>
        public void GetCreateLastRefresh()
        {
            try
            {
                // Blocks on the database task with .Result, so it finishes before the caller goes
                // on.
                lastrefreshListitems = LastRefreshDBServices.GetLastrefreshapi().Result;
                if (lastrefreshListitems.Count == 0)
                {
                    LastRefreshDBServices.Insertapi(LastRefreshDBServices.LastrefreshDefaultList());
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }

        /// <summary>
        /// Turns a picker index into a culture code, a display name and a stored CurrentLanguage
        /// row, then re-reads every visible label from AppResources. Example: index 2 gives "hi",
        /// "Hindi" and stored id 4. Any index without a branch, such as -1, falls back to English.
        /// </summary>
        void PickerItemChanged(object sender, EventArgs e)
        {
            var auctionType = ((Picker)sender).SelectedIndex;
            // Saved globally so that OnAppearing and the constructor can restore the same index
            // later.
            APIConstants.SelectedLanguageIndex = auctionType;

            if (auctionType == 0)
            {
                APIConstants.Current_Lang = "en";
                APIConstants.CurrentSelectedLang = "English";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage { CurrentLanguageId = 2, LanguageName = APIConstants.CurrentSelectedLang });
            }
            else if (auctionType == 1)
            {
                APIConstants.Current_Lang = "te";
                APIConstants.CurrentSelectedLang = "Telugu";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage { CurrentLanguageId = 1, LanguageName = APIConstants.CurrentSelectedLang });

            }
            else if (auctionType == 2)
            {
                APIConstants.Current_Lang = "hi";
                APIConstants.CurrentSelectedLang = "Hindi";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage { CurrentLanguageId = 4, LanguageName = APIConstants.CurrentSelectedLang });

            }
            else if (auctionType == 3)
            {
                APIConstants.Current_Lang = "as";
                APIConstants.CurrentSelectedLang = "Assamese";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage { CurrentLanguageId = 7, LanguageName = APIConstants.CurrentSelectedLang });

            }
            else if (auctionType == 4)
            {
                APIConstants.Current_Lang = "gu";
                APIConstants.CurrentSelectedLang = "Gujarati";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage { CurrentLanguageId = 8, LanguageName = APIConstants.CurrentSelectedLang });

            }
            else if (auctionType == 5)
            {
                APIConstants.Current_Lang = "kn";
                APIConstants.CurrentSelectedLang = "Kannada";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage { CurrentLanguageId = 9, LanguageName = APIConstants.CurrentSelectedLang });

            }
            else if (auctionType == 6)
            {
                APIConstants.Current_Lang = "ml";
                APIConstants.CurrentSelectedLang = "Malayalam";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage { CurrentLanguageId = 10, LanguageName = APIConstants.CurrentSelectedLang });

            }
            else if (auctionType == 7)
            {
                APIConstants.Current_Lang = "mr";
                APIConstants.CurrentSelectedLang = "Marathi";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage { CurrentLanguageId = 5, LanguageName = APIConstants.CurrentSelectedLang });

            }
            else if (auctionType == 8)
            {
                APIConstants.Current_Lang = "or";
                APIConstants.CurrentSelectedLang = "Oriya";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage { CurrentLanguageId = 11, LanguageName = APIConstants.CurrentSelectedLang });

            }
            else if (auctionType == 9)
            {
                APIConstants.Current_Lang = "ta";
                APIConstants.CurrentSelectedLang = "Tamil";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage { CurrentLanguageId = 12, LanguageName = APIConstants.CurrentSelectedLang });

            }
            else if (auctionType == 10)
            {
                APIConstants.Current_Lang = "pa";
                APIConstants.CurrentSelectedLang = "Punjabi";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage { CurrentLanguageId = 12, LanguageName = APIConstants.CurrentSelectedLang });

            }
            else if (auctionType == 11)
            {
                APIConstants.Current_Lang = "bn";
                APIConstants.CurrentSelectedLang = "Bengali";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage { CurrentLanguageId = 13, LanguageName = APIConstants.CurrentSelectedLang });

            }
            else if (auctionType == 12)
            {
                APIConstants.Current_Lang = "ar-EG";
                APIConstants.CurrentSelectedLang = "Mizoram";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage { CurrentLanguageId = 14, LanguageName = APIConstants.CurrentSelectedLang });

            }
            else
            {
                APIConstants.Current_Lang = "en";
                APIConstants.CurrentSelectedLang = "English";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage { CurrentLanguageId = 2, LanguageName = APIConstants.CurrentSelectedLang });
            }
            // The culture must be set before the labels below are read, or they keep the old
            // language.
            AppResources.Culture = new CultureInfo(APIConstants.Current_Lang);
            PickerCtl.Title = AppResources.language;
            cent_loginid.Title = AppResources.enterMobile;
            btn_signUp.Text = AppResources.login_Sign_up;
            lblOR.Text = AppResources.or;
            lblTitle.Text = AppResources.loginTitle;
            lblSubTitle.Text = AppResources.registerSubTitle;
            lbl_language.Text = AppResources.selectLanguage;
            btn_signin.Text = AppResources.login_Sign_in;
            SignInLoader.Text = AppResources.signinloader;


        }

        /// <summary>
        /// Checks the conditions in order: internet first, then a login id of exactly 10
        /// characters. Each failure shows its own toast instead of calling DoValidSignIn.
        /// </summary>
        void SigninClicked()
        {
            try
            {
                // A null entry text becomes empty so the later Length check cannot throw.
                if (cent_loginid.Text == null)
                {
                    cent_loginid.Text = string.Empty;
                }
                if (Utils.CheckInternet())
                {
                    if (!string.IsNullOrEmpty(cent_loginid.Text) && cent_loginid.Text.Length == 10)
                    {
                        // Removes focus from the entry and the button so the keyboard closes
                        // before the loader overlay appears.
                        this.cent_loginid.Unfocus();
                        this.btn_signin.Unfocus();
                        DoValidSignIn();

                    }
                    else
                    {
                        DependencyService.Get<IAndroidToast>().ShowToast(AppResources.plsentervaliduserid);
                    }

                }
                else
                {
                    DependencyService.Get<IAndroidToast>().ShowToast(AppResources.plsconnecttoInternet);
                }

            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }

        }

        /// <summary>
        /// Returning true always swallows the back press. The exit confirmation runs later on the
        /// main thread, and the app closes only on Android after the user chooses yes.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DisplayAlert("", AppResources.appexitmsg, AppResources.yes, AppResources.no))
                {
                    if (Device.RuntimePlatform == Device.Android)
                        DependencyService.Get<IAndroidToast>().CloseApp();
                }
            });
            return true;

        }

        /// <summary>
        /// Shows the loader overlay, signs in and hides the overlay again at the end on every path.
        /// Because it is async void, SigninClicked does not wait for it and any failure is handled
        /// here.
        /// </summary>
        async void DoValidSignIn()
        {

            cnt_actBackgnd.IsVisible = true;
            st_Layer.IsVisible = true;

            ai_loader.IsRunning = true;
            ai_loader.IsVisible = true;
            ai_loader.IsEnabled = true;

            // Fast path: when the typed id matches cached user 0, that user's IsLogout is set to
            // '0' and the app opens MasterPage without calling the API.
            if (_Userlogindetails != null && _Userlogindetails.Any() && _Userlogindetails[0].LogInId== cent_loginid.Text.Trim())
            {               
                   await APIConstants._gbconnection.ExecuteAsync("update UserLoginDetails set IsLogout = '0' where userid = ?", _Userlogindetails[0].UserId);
                  Xamarin.Forms.Application.Current.MainPage = new MasterPage();
            }
            else
            {
                try
                {
                    // Clears local data first. GetCreateLastRefresh then runs again and re-inserts
                    // the default last-refresh rows if the table has become empty.
                    await UserinfoApiServices.DeleteALLTables();
                    GetCreateLastRefresh();
                    Password = "1234";
                    var apiUrl = APIConstants.GetUserLoginDetails;
                    JObject jObject = new JObject();
                    jObject.Add("LogInId", cent_loginid.Text);
                    jObject.Add("LogInPassword", Password);
                    jObject.Add("LanguageType", APIConstants.CurrentSelectedLang);
                    // The login request carries the id, the fixed password, the current language
                    // name and a fixed refresh date string.
                    jObject.Add("Refreshdatetime", "2016-01-01");
                    var json = jObject;
                    var result = await UserinfoApiServices.GettingLoginDetails(json, apiUrl);
                    _userLoginDetails = result;
                  
                    // A response counts only when it is non-null, successful and has at least one
                    // user. Every other outcome shows the invalid-credentials toast.
                    if (_userLoginDetails != null && _userLoginDetails.IsSuccessful && _userLoginDetails.ObjUserList != null && _userLoginDetails.ObjUserList.Any())
                    {
                        // Only role 1 is admitted. Other roles get the same invalid-credentials
                        // toast.
                        if (_userLoginDetails.ObjUserList[0].RoleId == 1)
                        {
                            UserinfoDbServices.InsertUserLoginDetails(_userLoginDetails.ObjUserList);

                            _Userlogindetails = new List<UserLoginDetails>();
                            // Reloads the cache from the database so later sign-ins and
                            // UpdateDecryptedPwd see the stored user.
                            _Userlogindetails = await UserinfoDbServices.GetUserLogindetails();
                            cent_loginid.Text = string.Empty;

                            CurrentLanguage objLangList = new CurrentLanguage();
                            // Stores the language with the 1-based numbering from StoreLanguageId,
                            // not the ids written by PickerItemChanged.
                            objLangList.CurrentLanguageId = StoreLanguageId(objLangList);
                            objLangList.LanguageName = APIConstants.CurrentSelectedLang;
                            UserinfoDbServices.InsertCurrentLanguage(objLangList);

                            this.cent_loginid.Unfocus();
                            cent_loginid.Text = string.Empty;
                            APIConstants.Registration = "yes";
                           // MasterPage is set on the main thread because this code follows
                           // awaited calls.
                           await Device.InvokeOnMainThreadAsync(() =>
                            {
                                Application.Current.MainPage = new MasterPage();
                            });
                        }

                        else
                            DependencyService.Get<IAndroidToast>().ShowToast(AppResources.invalidcreds);
                    }
                    else
                        DependencyService.Get<IAndroidToast>().ShowToast(AppResources.invalidcreds);
                }
                catch (Exception ex)
                {
                    // Hides the overlay on failure. The same lines after the try run again, which
                    // has no further effect.
                    cnt_actBackgnd.IsVisible = false;
                    st_Layer.IsVisible = false;

                    ai_loader.IsRunning = false;
                    ai_loader.IsVisible = false;
                    ai_loader.IsEnabled = false;
                    PridalorErrorLogging.Write(ex);
                }
            }



            cnt_actBackgnd.IsVisible = false;
            st_Layer.IsVisible = false;

            ai_loader.IsRunning = false;
            ai_loader.IsVisible = false;
            ai_loader.IsEnabled = false;

        }

        /// <summary>
        /// Maps the current language name to its 1-based position in Languages, writes it into the
        /// given object and returns it. Example: "Tamil" gives 10. A name that matches no branch
        /// leaves whatever id the object already carries.
        /// </summary>
        int StoreLanguageId(CurrentLanguage objLangList)
        {
            if (APIConstants.CurrentSelectedLang == "English")
            {
                objLangList.CurrentLanguageId = 1;
            }
            else if (APIConstants.CurrentSelectedLang == "Telugu")
            {
                objLangList.CurrentLanguageId = 2;
            }
            else if (APIConstants.CurrentSelectedLang == "Hindi")
            {
                objLangList.CurrentLanguageId = 3;
            }
            else if (APIConstants.CurrentSelectedLang == "Assamese")
            {
                objLangList.CurrentLanguageId = 4;
            }
            else if (APIConstants.CurrentSelectedLang == "Gujarati")
            {
                objLangList.CurrentLanguageId = 5;
            }
            else if (APIConstants.CurrentSelectedLang == "Kannada")
            {
                objLangList.CurrentLanguageId = 6;
            }
            else if (APIConstants.CurrentSelectedLang == "Malayalam")
            {
                objLangList.CurrentLanguageId = 7;
            }
            else if (APIConstants.CurrentSelectedLang == "Marathi")
            {
                objLangList.CurrentLanguageId = 8;
            }
            else if (APIConstants.CurrentSelectedLang == "Oriya")
            {
                objLangList.CurrentLanguageId = 9;
            }
            else if (APIConstants.CurrentSelectedLang == "Tamil")
            {
                objLangList.CurrentLanguageId = 10;
            }
            else if (APIConstants.CurrentSelectedLang == "Punjabi")
            {
                objLangList.CurrentLanguageId = 11;
            }
            else if (APIConstants.CurrentSelectedLang == "Bengali")
            {
                objLangList.CurrentLanguageId = 12;
            }
            else if (APIConstants.CurrentSelectedLang == "Mizoram")
            {
                objLangList.CurrentLanguageId = 13;
            }
            return objLangList.CurrentLanguageId;
        }

        /// <summary>
        /// Decrypts the given text and writes it as DecryptedPassword for cached user 0. With an
        /// empty cache, indexing [0] throws, and the exception is caught and logged.
        /// </summary>
        public void UpdateDecryptedPwd(string Password)
        {
            try
            {
                var DecryptedPwd = Decrypt(Password);
                APIConstants._gbconnection.ExecuteAsync("update UserLoginDetails set DecryptedPassword = ? where userid = ?", DecryptedPwd, _Userlogindetails[0].UserId.ToString());
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }

        /// <summary>
        /// Decodes Base64, runs DES decryption with bytes as key and IV, and reads the result as
        /// text. For null or empty input, and for any decode or decrypt failure, it logs the error
        /// and returns null.
        /// </summary>
        public static string Decrypt(string cryptedString)
        {           
            try
            {
                if (string.IsNullOrEmpty(cryptedString))
                {
                    // This exception is caught by the surrounding catch, so callers get null
                    // rather than an exception.
                    throw new ArgumentNullException("The string which needs to be decrypted can not be null.");
                }
                
                DESCryptoServiceProvider cryptProvider = new DESCryptoServiceProvider();
                StreamReader reader = new StreamReader(new CryptoStream(new MemoryStream(Convert.FromBase64String(cryptedString)), cryptProvider.CreateDecryptor(bytes, bytes), CryptoStreamMode.Read));
                return reader.ReadToEnd();
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
                Console.WriteLine(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Restores the picker to the saved language index each time the page appears. It also sets
        /// the status bar color, transparent on iOS and the WhiteColor resource elsewhere, and
        /// subscribes to "NotificKey".
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                if (APIConstants.SelectedLanguageIndex != 0)
                {
                    PickerCtl.SelectedIndex = APIConstants.SelectedLanguageIndex;
                }
                else
                {
                    PickerCtl.SelectedIndex = 0;
                }

                var navBackgroundColor = Device.RuntimePlatform == Device.iOS ? Color.Transparent : (Color)Application.Current.Resources["WhiteColor"];
                DependencyService.Resolve<IStatusBar>().SetStatusBar(navBackgroundColor);

                // Paired with the Unsubscribe in OnDisappearing, so showing the page repeatedly
                // does not stack up handlers.
                MessagingCenter.Subscribe<object, string>(this, "NotificKey", OnMessageReceived);

            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }

        /// <summary>
        /// Posts an empty action to the main thread. The message text is not used.
        /// </summary>
        void OnMessageReceived(object sender, string msg)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<object>(this, "NotificKey");
        }

        void PickerFrame_Clicked(object sender, EventArgs e)
        {
            // Focusing the picker opens its list when the frame around it is tapped.
            PickerCtl.Focus();
        }

        void btn_signin_Clicked(object sender, EventArgs e)
        {
            SigninClicked();
        }

        void btn_signUp_Clicked(object sender, EventArgs e)
        {
            App.UseIos13FullScreenModal = true;
            // Passes the current picker index so the registration page can start in the same
            // language. It is pushed modally without animation, after the full-screen modal flag
            // is set.
            Navigation.PushModalAsync(new NavigationPage(new RegistrationView(PickerCtl.SelectedIndex)),false);
        }
    }
}
