/*
 * Holds the app's process-wide shared state and the web API endpoint addresses as public static
 * fields. Endpoint strings are built once, when the type is first initialized, by prefixing
 * BaseUrl or BaseNotifURL, so they are fixed from then on. The remaining fields are mutable flags,
 * selected ids, positions, coordinates and cached lists that any code can read or assign. Nothing
 * here locks or validates them, so their meaning and the order in which they are set depend on the
 * callers.
 */
using System.Collections.Generic;
using PRIDALOR.Models;
using PRIDALOR.Services.DataBase.Tables;
using SQLite;
using System;
using System.Collections.ObjectModel;

namespace PRIDALOR.PCLUtils
{
    public class APIConstants
    {
        /// <summary>
        /// Read from the PRIDALOR_BASE_URL environment variable, falling back to the fixed address
        /// when the variable is unset. The fallback ends with a slash, and the api paths below are
        /// appended without a leading one.
        /// </summary>
        public static string BaseUrl = Environment.GetEnvironmentVariable("PRIDALOR_BASE_URL") ?? "https://advisory-app.example:8443/";
        /// <summary>
        /// Empty at initialization, so the two notifi URLs below begin with the bare relative path.
        /// Assigning a value later does not rebuild them, because they were concatenated once.
        /// </summary>
        public static string BaseNotifURL = "";
        public const int CompressionRate = 80;
        /// <summary>
        /// Host and port only, with no scheme, unlike DeepLink, which carries a scheme and a
        /// trailing slash.
        /// </summary>
        public const string DeepLinkURL = "advisory-app.example:8445";
        public const string DataHostDeep = "www.institute.example";

        /// <summary>
        /// Static fields initialize in textual order, so BaseUrl is already set here. This field
        /// and every derived URL below copy the value BaseUrl has at that moment and do not follow
        /// later changes to it.
        /// </summary>
        public static string AdvisoryShareURL = BaseUrl +  "/web/account/AdvisoryDetails?";

        public static string DeepLink = "https://www.institute.example/";

        public static string Current_Lang = "";

        public static string CurrentSelectedLang = "";
        /// <summary>
        /// Captured once from the device clock, in local time, when the type initializes. Nothing
        /// here refreshes it, so it keeps that date for the life of the process unless some code
        /// assigns it.
        /// </summary>
        public static string CurrentDateTime = DateTime.Now.ToString("yyyy-MM-dd");
        public static string CropCategoryName = "";
        public static string CropName = "";

        public static string FromAdvisory = "";
        /// <summary>
        /// Same pattern as the one used to build CurrentDateTime above.
        /// </summary>
        public static string ServiceDateTimeFormat = "yyyy-MM-dd";

        public static string FCMToken = "";
        public static string IsDiclaimed = "";
        public static string IsCurrentLoc = "";

        public static string RefreshedToken = "";
        public static string Registration = "";
        public static string RefreshDateTime = "";
        public static string RefreshDateTime1 = "";
        public static string Value = "";

        public static bool BothBlockDistrict = false;
        public static bool CropNavigateView = false;

        public static bool FromNotify = false;
        public static bool FromFavoriteAdvi = false;
        public static bool FromCancelComment = false;

        public static bool IsFromAddLoc = false;
        public static bool IsNotAddedLocationTapped = false;
        public static bool IsNotAddedLocationCropsTapped = false;
        public static bool IsFromAddDeleteSearchLoc = false;
        public static bool IsShare = false;
        public static bool IsFromNotificationClick = false;
        public static bool IsUnauthorized = false;
        public static bool IsPopupHWBTN = false;
        public static bool IsHomeDataLoading = false;
        public static bool NearestDataChecking;
        public static bool IsProfileLoad = true;
        public static bool IsCurrentLocation = false;
        public static bool IsResumedFromSettings = false;

        public static bool NavigateWeather = false;
        public static bool NoCropsList = false;

        public static bool Navigate = false;
        public static bool NavigateCrop = false;

        public static int BlockIdCA;
        /// <summary>
        /// The search ids and Position start at -1, while the other ids start at 0 or at the int
        /// default of 0, so a test against -1 and a test against 0 are not interchangeable.
        /// </summary>
        public static int BlockSearchID = -1;

        public static int CropCategoryID = 0;
        public static int CropID = 0;
        public static int CropbyCategoryID = 0;
        public static int CurrenLocationPosition;

        public static int DistrictIdCA;
        public static int DistrictSearchID = -1;

        public static int FeedBackValue = 0;

        public static int Position = -1;

        public static int PositionIdCA;
        public static int PositionStateID = 0;
        public static int PositionDistrictID = 0;
        public static int PositionBlockID = 0;
        public static int PositionAsdId = 0;
        public static int ShareStateId;
        public static int ShareDistrictId;
        public static int ShareBlockId;
        public static int StateIdCA;
        public static int StateSearchID = -1;
        public static int SelectedLanguageIndex=0;
        public static int weatherLocationCount;

        public static double Longitude = 0;
        public static double Latitude = 0;
        public static double lat; //For Current Location Latitude
        public static double lon; //For Current Location Longitude

        /// <summary>
        /// These lists are created at initialization, so they start empty rather than null and can
        /// be cleared and refilled in place.
        /// </summary>
        public static List<ObjCropAdvisoryDetail> CropAdvisoryDetailsALLList = new List<ObjCropAdvisoryDetail>();
        public static List<ObjCropAdvisoryDetail> CropAdvisoryDetailCurrLocList = new List<ObjCropAdvisoryDetail>();
        public static List<CropAdvisoryDetails> CropAdvisoryDBList = new List<CropAdvisoryDetails>();
        public static List<ObjCropAdvisoryFavList> CropAdvisoryFavouriteList = new List<ObjCropAdvisoryFavList>();
        public static List<ObjCropAdvisoryDetail> CropAdvisoryDetailFavouriteList = new List<ObjCropAdvisoryDetail>();
        public static List<objPopListByCropCategoryId> CropAdvisoryCropMappALList = new List<objPopListByCropCategoryId>();
        public static List<ObjDistrictwiseNowcast> NotificationDetailsALLList = new List<ObjDistrictwiseNowcast>();
        public static List<ObjDistrictWarnings> NotifyDetailswarningsList = new List<ObjDistrictWarnings>();
        public static List<ObjCropAdvisoryDetail> SearchCropAdvisoryDetailLocList = new List<ObjCropAdvisoryDetail>();

        /// <summary>
        /// Unlike the lists above, these four lists and SearchDashBoardModalData start null until
        /// some code assigns them, so reading them before that needs a null check.
        /// </summary>
        public static List<DashboardModel> ForeCastWeatherList;
        public static List<DashboardModel> LocationWeatherList;

        public static List<IBlockWiseDashboardModel> TotalLocationsWeatherList;
        public static List<CropAdvisoryDetails> TotalCropAdvisoryList;

        public static DashboardModel SearchDashBoardModalData;

        public static WeatherForecastLocation CurrentLocObj = new WeatherForecastLocation();
        /// <summary>
        /// An ObservableCollection raises collection-changed events, so views bound to it update
        /// when items are added or removed, which the plain lists above do not do.
        /// </summary>
        public static ObservableCollection<CropAdvisoryDetails> CropSearchAdvisoryDetailsALLList = new ObservableCollection<CropAdvisoryDetails>();

        public static BottomTabs PreviousClicked = BottomTabs.Home;


        #region WebAPI Url's

        /// <summary>
        /// Shared SQLite async connection, declared without an initializer and therefore null until
        /// assigned.
        /// </summary>
        public static SQLiteAsyncConnection _gbconnection;

        /// <summary>
        /// These four values are const, so each caller gets a copy of the value when it is built.
        /// Unlike the URL fields, they carry no BaseUrl prefix.
        /// </summary>
        public const string GetToken = "getToken";
        public const string GetOnBoard = "GetOnBoard";
        public const string GetLanguage = "GetLanguage";
        public const string NotificationKey = "NotificKey";

        public static string GetCropAdvisory = BaseUrl + "api/CropAdvisory/GetCropAdvisory";
        public static string GetCropAdvyCropMapping = BaseUrl + "api/CropAdvisory/GetCropAdvyCropMapping";
        public static string GetCropAdvisoryByID = BaseUrl + "api/CropAdvisory/GetCropAdvisoryByID";
        public static string GetCropAdvisoryAttachments = BaseUrl + "api/CropAdvisory/GetCropAdvisoryAttachments";
        public static string GetCropCategory = BaseUrl + "api/CropAdvisory/GetCropCategory";
        public static string GetCrops = BaseUrl + "api/CropAdvisory/GetCrops";
        public static string GetCropAdvisoryFavouriteList = BaseUrl + "api/CropAdvisory/GetCropAdvisoryFavouriteList";
        public static string SaveCropAdvisoryFavouriteList = BaseUrl + "api/CropAdvisory/SaveCropAdvisoryFavouriteList";
        public static string SaveCropAdvisoryFeedbackList = BaseUrl + "api/CropAdvisory/SaveCropAdvisoryFeedbackList";
        public static string GetCropAdvisoryTopValues = BaseUrl + "api/CropAdvisory/GetCropAdvisoryTopValues";
        public static string GetGPSCropAdvisoryTopValues = BaseUrl + "api/CropAdvisory/GetGPSCropAdvisoryTopValues";
        public static string GetCropAdvisoryFavouriteRatingList = BaseUrl + "api/CropAdvisory/GetCropAdvisoryFavouriteRatingList";
        /// <summary>
        /// The field name and the path differ: DeleteCropAdvFavLocations points at the
        /// RemoveCropAdvisoryFavouriteList action.
        /// </summary>
        public static string DeleteCropAdvFavLocations = BaseUrl + "api/CropAdvisory/RemoveCropAdvisoryFavouriteList";

        public static string GetTitleMasterList = BaseUrl + "api/Masters/GetTitleMasterList";
        public static string GetStateMasterList = BaseUrl + "api/Masters/GetStateMasterList";
        public static string GetDistrictMasterList = BaseUrl + "api/Masters/GetDistrictMasterList";
        public static string GetBlockMasterList = BaseUrl + "api/Masters/GetBlockMasterList";
        public static string GetASDMasterList = BaseUrl + "api/Masters/GetASDMasterList";
        public static string GetLanguageMasterList = BaseUrl + "api/Masters/GetLanguageMasterList";
        public static string GetCountryCodeMasterList = BaseUrl + "api/Masters/GetCountryCodeMasterList";
        public static string GetGenderMasterList = BaseUrl + "api/Masters/GetGenderMasterList";
        public static string GetStationDistrictMasters = BaseUrl + "api/Masters/GetStationDistrictMasters";
        public static string GetStationStateMasters = BaseUrl + "api/Masters/GetStationStateMasters";

        public static string GetNotifications = BaseUrl + "api/Notifications/GetNotifications";
        public static string GetDistrictNowCast = BaseUrl + "api/Notifications/GetDistrictNowCast";
        public static string GetDistrictWarnings = BaseUrl + "api/Notifications/GetDistrictWarnings";
        public static string AddorUpdateMobileToken = BaseUrl + "api/Notifications/AddOrUpdateMobileTokens";
        public static string DeleteMobileToken = BaseUrl + "api/Notifications/DeleteMobileTokens";
        /// <summary>
        /// Built from BaseNotifURL rather than BaseUrl, as NotificationRegistrationURL is.
        /// </summary>
        public static string NotificationSendURL = BaseNotifURL + "notifi/SendPushNotification";
        public static string GetMobileToken = BaseUrl + "api/Notifications/GetMobileTokens";
        /// <summary>
        /// The string ends with an empty userProfileId query value, so an id must be appended to
        /// form a complete request. The same holds for NowCastAPI and ClearNotificationUrl.
        /// </summary>
        public static string UserNotificationAPI = BaseUrl + "api/Notifications/GetNotificationDetails?userProfileId=";
        public static string NowCastAPI = BaseUrl + "api/Notifications/GetValidNowCastNowDetails?userProfileId=";
        public static string ClearNotificationUrl = BaseUrl + "api/Notifications/ClearNotificationDetails?userProfileId=";
        public static string NotificationRegistrationURL = BaseNotifURL + "notifi/UserRegistration";

        public static string GetUserLoginDetails = BaseUrl + "api/Users/GetUserLoginDetails";
        public static string PostUserProfile = BaseUrl + "api/Users/SaveUserProfilImage";
        public static string SaveUserLocations = BaseUrl + "api/Users/SaveUserLocations";
        /// <summary>
        /// DeleteUserLocations maps to the RemoveUserLocations action, not a Delete action.
        /// </summary>
        public static string DeleteUserLocations = BaseUrl + "api/Users/RemoveUserLocations";
        public static string SaveFarmer = BaseUrl + "api/Users/SaveFarmer";

        public static string GetObservedWeatherDetails = BaseUrl + "api/Weather/GetObservedWeather";
        public static string GetWeatherForecastDetails = BaseUrl + "api/Weather/GetWeatherForecastDetails";
        public static string GetWeatherDetailsByLocation = BaseUrl + "api/Weather/GetWeatherForecastDetailsByLocation";
        public static string GetTodayWeather = BaseUrl + "api/Weather/GetTodayWeather";

        #endregion

    }
}
