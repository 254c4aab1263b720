using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase;
using PRIDALOR.Services.DataBase.DBServices;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using PRIDALOR.SQLite;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms;
using static PRIDALOR.PCLUtils.APIConstants;

namespace PRIDALOR
{
    public partial class App : Application
    {
        static SQLiteConnectionPage DBConnection;
        public static bool UseIos13FullScreenModal = false;
        List<Services.DataBase.Tables.UserLoginDetails> _Userlogindetails = new List<Services.DataBase.Tables.UserLoginDetails>();
        List<Services.DataBase.Tables.CurrentLanguage> _CurrentLanguage = new List<Services.DataBase.Tables.CurrentLanguage>();
        public App()
        {
            // Resources load first, then FlowListView and MediaManager are set up before any page
            // is built. The database tables are requested before the stored screen state is read.
            InitializeComponent();
            DLToolkit.Forms.Controls.FlowListView.Init();
            MediaManager.CrossMediaManager.Current.Init();
            CreateDb();
            // Any value other than "GetOnBoard", including null, sends a returning user back to
            // the first onboarding screen.
            string ScreenCheck = Services.DataBase.DBServices.UserinfoDbServices.GetInforScreen();
            // The first launch ever always starts at language selection, whatever the stored
            // screen state is.
            if (VersionTracking.IsFirstLaunchEver)
            {
                MainPage = new Views.OnBoard.LanguageSelectionView(false);
            }
            else
            {
                if (ScreenCheck != "GetOnBoard")
                    MainPage = new Views.OnBoard.OnBoardScreenOne(false);
                else
                    CheckUserInLogin();
            }
        }
        public void CreateDb()
        {
            try
            {
                _gbconnection = Xamarin.Forms.DependencyService.Get<ISQLite>().GetConnection();
                _gbconnection.CreateTableAsync<Services.DataBase.Tables.Weatherforecast_report>();
                _gbconnection.CreateTableAsync<Services.DataBase.Tables.UserLoginDetails>();
                _gbconnection.CreateTableAsync<Services.DataBase.Tables.CurrentLanguage>();
                _gbconnection.CreateTableAsync<Services.DataBase.Tables.LastRefreshApi>();
                _gbconnection.CreateTableAsync<Services.DataBase.Tables.CropAdvisoryDetails>();
                _gbconnection.CreateTableAsync<Services.DataBase.Tables.CropAdvisoryImage>();
                _gbconnection.CreateTableAsync<Services.DataBase.Tables.CropAdvisoryAudio>();
                _gbconnection.CreateTableAsync<Services.DataBase.Tables.CropAdvisoryCrop>();
                _gbconnection.CreateTableAsync<Services.DataBase.Tables.NotificationsDetails>();
                _gbconnection.CreateTableAsync<Services.DataBase.Tables.WeatherForecastLocation>();
                _gbconnection.CreateTableAsync<Services.DataBase.Tables.WeatherCurrentLocation>();
                _gbconnection.CreateTableAsync<Services.DataBase.Tables.CropAdvisoryCurrentDetails>();
                _gbconnection.CreateTableAsync<Services.DataBase.Tables.FCMTokenModel>();
                _gbconnection.CreateTableAsync<Services.DataBase.Tables.InfoScreenModal>();
            }
            catch (Exception ex)
            {
                var message = ex.Message.ToString();
            }
        }
        private void CheckUserInLogin()
        {
            try
            {
                _CurrentLanguage = new List<Services.DataBase.Tables.CurrentLanguage>();
                _CurrentLanguage = UserinfoDbServices.GetCurentLanguage().Result;

                // Both branches apply the language. With no stored row, CurrentSelectedLang keeps
                // its current value, and an unknown value falls back to English.
                if (_CurrentLanguage != null && _CurrentLanguage.Count > 0)
                {
                    APIConstants.CurrentSelectedLang = _CurrentLanguage[0].LanguageName;
                    GetCurrentLanguage();
                }
                else
                {
                    GetCurrentLanguage();
                }
                _Userlogindetails = new List<Services.DataBase.Tables.UserLoginDetails>();
                _Userlogindetails = UserinfoDbServices.GetUserLogindetails().Result;
                // Only the first stored row is checked. The main page opens only when that row
                // exists and is not logged out.
                if (_Userlogindetails.Count > 0 && _Userlogindetails[0].IsLogout == false)
                {
                    MainPage = new Views.MasterPage();
                }
                else
                {
                    MainPage = new Views.Authentication.LoginView();
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }
        /// <summary>
        /// Maps the display name to a culture code. Matching is exact and case-sensitive, and any
        /// unmatched name, including null, resets both values to English.
        /// </summary>
        public static void GetCurrentLanguage()
        {
            if (APIConstants.CurrentSelectedLang == "Telugu")
            {
                Current_Lang = "te";
                CurrentSelectedLang = "Telugu";
            }
            else if (APIConstants.CurrentSelectedLang == "Hindi")
            {
                Current_Lang = "hi";
                CurrentSelectedLang = "Hindi";
            }
            else if (APIConstants.CurrentSelectedLang == "Assamese")
            {
                Current_Lang = "as";
                CurrentSelectedLang = "Assamese";
            }
            else if (APIConstants.CurrentSelectedLang == "Gujarati")
            {
                Current_Lang = "gu";
                CurrentSelectedLang = "Gujarati";
            }
            else if (APIConstants.CurrentSelectedLang == "Kannada")
            {
                Current_Lang = "kn";
                CurrentSelectedLang = "Kannada";
            }
            else if (APIConstants.CurrentSelectedLang == "Malayalam")
            {
                Current_Lang = "ml";
                CurrentSelectedLang = "Malayalam";
            }
            else if (APIConstants.CurrentSelectedLang == "Marathi")
            {
                Current_Lang = "mr";
                CurrentSelectedLang = "Marathi";
            }
            else if (APIConstants.CurrentSelectedLang == "Oriya")
            {
                Current_Lang = "or";
                CurrentSelectedLang = "Oriya";
            }
            else if (APIConstants.CurrentSelectedLang == "Tamil")
            {
                Current_Lang = "ta";
                CurrentSelectedLang = "Tamil";
            }
            else if (APIConstants.CurrentSelectedLang == "Punjabi")
            {
                Current_Lang = "pa";
                CurrentSelectedLang = "Punjabi";
            }
            else if (APIConstants.CurrentSelectedLang == "Bengali")
            {
                Current_Lang = "bn";
                CurrentSelectedLang = "Bengali";
            }
            else if (APIConstants.CurrentSelectedLang == "Mizoram")
            {
                Current_Lang = "ar-EG";
                CurrentSelectedLang = "Mizoram";
            }
            else
            {
                Current_Lang = "en";
                CurrentSelectedLang = "English";
            }

            // This must follow the branch because it reads the Current_Lang just chosen. It sets
            // the culture used for resource string lookups.
            AppResources.Culture = new CultureInfo(APIConstants.Current_Lang);
        }
        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            // A shared link needs exactly four path segments. For "/s=12/d=34/b=56" the segments
            // are "/", "s=12/", "d=34/" and "b=56". Each of the last three must hold '=' followed
            // by an integer, or the parse throws.
            if (uri.Host.EndsWith(APIConstants.DataHostDeep, StringComparison.OrdinalIgnoreCase) && uri.Segments != null && uri.Segments.Length == 4)
            {
                // Replace strips the trailing slash before splitting, so "s=12/" gives 12.
                APIConstants.ShareStateId = int.Parse(uri.Segments[1].Replace("/", "").Split('=')[1]);
                APIConstants.ShareDistrictId = int.Parse(uri.Segments[2].Replace("/", "").Split('=')[1]);
                // The last segment has no trailing slash, so it is split as is.
                APIConstants.ShareBlockId = int.Parse(uri.Segments[3].Split('=')[1]);
                // This is set only after all three ids parse, so a bad link leaves IsShare
                // unchanged.
                APIConstants.IsShare = true;
                _Userlogindetails = new List<Services.DataBase.Tables.UserLoginDetails>();
                _Userlogindetails = UserinfoDbServices.GetUserLogindetails().Result;
                if (_Userlogindetails.Count > 0 && _Userlogindetails[0].IsLogout == false)
                {
                    MainPage = new Views.MasterPage();
                }
                else
                {
                    MainPage = new Views.Authentication.LoginView();
                }
            }
        }

        protected override void OnStart()
        {
            // Starts App Center with Analytics and Crashes. The string holds one key per platform,
            // separated by ';'.
            AppCenter.Start("android=ANDROID_APP_SECRET;"
                  + "ios=IOS_APP_SECRET",
                   typeof(Analytics), typeof(Crashes));
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
        /// <summary>
        /// The connection is created on first access and reused afterwards.
        /// </summary>
        public static SQLiteConnectionPage Database
        {
            get
            {
                if (DBConnection == null)
                {
                    DBConnection = new SQLiteConnectionPage();
                }
                return DBConnection;
            }
        }
    }
}
