/*
 * Caches several things in local SQLite tables and reads them back: the signed-in user's profile,
 * the current language, the onboarding value, the push token and weather forecasts. The login,
 * language, token and onboarding tables are cleared before each write, so GetInforScreen and
 * GetFCMToken can simply take the first row. RegisterToken reads the stored login row, fills the
 * shared static Userlogindetails list and passes the token to
 * NotificationServices.AddOrUpdateMobileTokenAPI. Read methods either return unawaited tasks or
 * block on Result. Several write methods fall back to UpdateAsync when their insert throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.PCLUtils;
using PRIDALOR.Models;
using PRIDALOR.Services.WebAPI.WebApiServices;
using Newtonsoft.Json;

namespace PRIDALOR.Services.DataBase.DBServices
{
    public class UserinfoDbServices
    {
        /// <summary>
        /// Public static cache of the login rows. RegisterToken replaces it with the table contents
        /// each time it runs, so it reflects the last RegisterToken call and not later writes.
        /// </summary>
        public static List<UserLoginDetails> Userlogindetails = new List<UserLoginDetails>();

        /// <summary>
        /// Replaces the stored login with the first user in objUserList. The table is emptied first
        /// so that a single row remains, and both the delete and the insert block the caller
        /// through Wait(). A null or empty list leaves the table untouched.
        /// </summary>
        public static bool InsertUserLoginDetails(List<ObjUserList> objUserList)
        {
            bool databaseinsertedit = false;
            try
            {
                UserLoginDetails userLoginDetails = new UserLoginDetails();
                if (objUserList != null && objUserList.Any())
                {
                    APIConstants._gbconnection.ExecuteAsync("Delete from UserLoginDetails").Wait();
                    // Only objUserList[0] is used; any further users in the list are ignored.
                    UserLoginDetails loginDetails = ReturningUserDetails(objUserList);
                    try
                    {
                        APIConstants._gbconnection.InsertOrReplaceAsync(loginDetails).Wait();

                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            APIConstants._gbconnection.UpdateAsync(userLoginDetails);

                        }
                        catch (Exception ex1)
                        {
                            ex1.Message.ToString();
                        }
                        ex.Message.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return databaseinsertedit;
        }

        /// <summary>
        /// Maps the first list element onto a new UserLoginDetails row and sets IsLogout to false
        /// for every stored login. Index 0 is read without a check, so the caller must pass a
        /// non-empty list.
        /// </summary>
        public static UserLoginDetails ReturningUserDetails(List<ObjUserList> objUserList)
        {
            return new UserLoginDetails
            {
                UserId = objUserList[0].UserId,
                FirstName = objUserList[0].FirstName,
                LastName = objUserList[0].LastName,
                LogInPassword = objUserList[0].LogInPassword,
                LogInId = objUserList[0].LogInId,
                RoleId = objUserList[0].RoleId,
                ImagePath = objUserList[0].ImagePath,
                RoleType = objUserList[0].RoleType,
                TypeOfRole = objUserList[0].TypeOfRole,
                IsLogout = false,
                StateID = objUserList[0].StateID,
                DistrictID = objUserList[0].DistrictID,
                BlockID = objUserList[0].BlockID,
                AsdID = objUserList[0].AsdID,
                VillageID = objUserList[0].VillageID,
                PanchayatName = objUserList[0].PanchayatName,
                StateName = objUserList[0].StateName,
                DistrictName = objUserList[0].DistrictName,
                BlockName = objUserList[0].BlockName,
                AsdName = objUserList[0].AsdName,
                VillageName = objUserList[0].VillageName,
                Latitude = objUserList[0].Latitude,
                Longitude = objUserList[0].Longitude,
                LanguageID = objUserList[0].LanguageID,
                LanguageName = objUserList[0].LanguageName,
            };
        }

        public static bool UpdateUserLoginDetails(UserLoginDetails userLoginDetails)
        {
            bool databaseinsertedit = false;
            try
            {
                APIConstants._gbconnection.UpdateAsync(userLoginDetails);
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return databaseinsertedit;
        }

        /// <summary>
        /// Stores the push token as the only FCMTokenModel row. A null or empty token writes
        /// nothing and returns false. Failures are logged through PridalorErrorLogging and also
        /// return false.
        /// </summary>
        public static async Task<bool> InsertFCMToken(string token)
        {
            bool IsSaved = false;
            FCMTokenModel tokenModel = new FCMTokenModel();
            try
            {
                if (!string.IsNullOrEmpty(token))
                {
                    tokenModel.FCMToken = token;

                    // Clearing the table before the insert means GetFCMToken, which reads the
                    // first row, returns this token.
                    await APIConstants._gbconnection.DeleteAllAsync<FCMTokenModel>();
                    await APIConstants._gbconnection.InsertOrReplaceAsync(tokenModel);
                    IsSaved = true;
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
            return IsSaved;
        }
        /// <summary>
        /// Uses the same single-row pattern as InsertFCMToken for the OnBoard value: the
        /// InfoScreenModal table is cleared, then the string is stored. Null or empty input returns
        /// false without touching the table.
        /// </summary>
        public static async Task<bool> InseartInfoScreen(string onboard)
        {
            bool IsSaved = false;
            InfoScreenModal model = new InfoScreenModal();
            try
            {
                if (!string.IsNullOrEmpty(onboard))
                {
                    model.OnBoard = onboard;

                    await APIConstants._gbconnection.DeleteAllAsync<InfoScreenModal>();
                    await APIConstants._gbconnection.InsertOrReplaceAsync(model);
                    IsSaved = true;
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
            return IsSaved;
        }
        /// <summary>
        /// Replaces the stored language with objUserList itself, not a copy. The delete and the
        /// insert both block the caller through Wait(), and a null argument does nothing.
        /// </summary>
        public static bool InsertCurrentLanguage(CurrentLanguage objUserList)
        {
            bool databaseinsertedit = false;
            try
            {
                CurrentLanguage userLanguage = new CurrentLanguage();
                if (objUserList != null)
                {
                    try
                    {
                        APIConstants._gbconnection.ExecuteAsync("Delete from CurrentLanguage").Wait();

                        APIConstants._gbconnection.InsertAsync(objUserList).Wait();

                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            APIConstants._gbconnection.UpdateAsync(objUserList);

                        }
                        catch (Exception ex1)
                        {
                            ex1.Message.ToString();
                        }
                        ex.Message.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return databaseinsertedit;
        }

        /// <summary>
        /// Returns the unawaited query for every login row, or null if building it throws;
        /// RegisterToken reads the first of these rows.
        /// </summary>
        public static Task<List<UserLoginDetails>> GetUserLogindetails()
        {
            Task<List<UserLoginDetails>> refreshDateTime = null;
            try
            {
                refreshDateTime = APIConstants._gbconnection.Table<UserLoginDetails>().ToListAsync();
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return refreshDateTime;
        }

        /// <summary>
        /// Blocks on the query's Result and returns the OnBoard value of the first row. It returns
        /// an empty string when the table has no rows or the read throws, and the exception is
        /// logged.
        /// </summary>
        public static string GetInforScreen()
        {
            string res = "";
            Task<List<InfoScreenModal>> checkonboard = null;

            try
            {
                checkonboard = APIConstants._gbconnection.Table<InfoScreenModal>().ToListAsync();
                if (checkonboard.Result.Any())
                {
                    res = checkonboard.Result[0].OnBoard;
                }


            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
            return res;
        }
        /// <summary>
        /// Reads the token the same way GetInforScreen reads its value: the first row's FCMToken,
        /// or an empty string when there is no row or the read fails.
        /// </summary>
        public static string GetFCMToken()
        {
            string FCMToken = "";
            Task<List<FCMTokenModel>> checkonboard = null;

            try
            {
                checkonboard = APIConstants._gbconnection.Table<FCMTokenModel>().ToListAsync();
                if (checkonboard.Result.Any())
                {
                    FCMToken = checkonboard.Result[0].FCMToken;
                }


            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
            return FCMToken;
        }
        /// <summary>
        /// Sends the token to the server for the stored user. It reloads the login rows into
        /// Userlogindetails and does nothing when there is no row or the token is null or empty.
        /// </summary>
        public static async Task RegisterToken(string token)
        {
            Userlogindetails = new List<UserLoginDetails>();
            Userlogindetails = await GetUserLogindetails();
            if (Userlogindetails != null && Userlogindetails.Any())
            {
                if (!string.IsNullOrEmpty(token))
                {
                    NotificationModel obj = new NotificationModel();
                    // UserProfileId is parsed from the first row's TypeOfRole text, so "3" gives
                    // 3. A non-numeric value leaves UserProfileId unset, and the token is still
                    // sent.
                    if (int.TryParse(Userlogindetails[0].TypeOfRole, out int res))
                    {
                        obj.UserProfileId = res;
                    }
                    obj.Token = token;
                    await NotificationServices.AddOrUpdateMobileTokenAPI(obj);
                }
            }
        }
        /// <summary>
        /// Returns the unawaited query for all CurrentLanguage rows, or null if building it throws.
        /// </summary>
        public static Task<List<CurrentLanguage>> GetCurentLanguage()
        {
            Task<List<CurrentLanguage>> refreshDateTime = null;
            try
            {
                refreshDateTime = APIConstants._gbconnection.Table<CurrentLanguage>().ToListAsync();
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return refreshDateTime;

        }

        /// <summary>
        /// Sets RefreshedToken on the row whose UserId matches; the ? placeholders are bound in
        /// order, token first and userid second. The result is true whenever the statement runs,
        /// even if no row matched.
        /// </summary>
        public static async Task<bool> UpdateTokendetails(string token, int userid)
        {
            bool result = false;
            try
            {
                await APIConstants._gbconnection.ExecuteAsync("Update UserLoginDetails set RefreshedToken = ? where UserId = ?", token, userid);
                result = true;
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                result = false;
            }
            return result;
        }


        // Insert User Location Weather data to Sqlite DB
        public static async Task<bool> InsertUserLocationWeather(List<ObjWeatherForecastList> objWeatherList)
        {
            bool databaseinsertedit = false;
            try
            {
                // A null or empty list leaves the cached forecasts as they are. Otherwise the
                // whole table is cleared before the new items are written.
                if (objWeatherList != null && objWeatherList.Any())
                {
                    await APIConstants._gbconnection.DeleteAllAsync<WeatherForecastLocation>();
                    for (int i = 0; i < objWeatherList.Count; i++)
                    {
                        WeatherForecastLocation _userlocationweather = new WeatherForecastLocation();
                        // Sno records each item's position in objWeatherList, and
                        // GetUserLocationWeather sorts by it, so reads come back in the order
                        // received; the third item gets Sno 2.
                        _userlocationweather.Sno = i;
                        _userlocationweather.WeatherForecastID = objWeatherList[i].WeatherForecastID;
                        // CloudCover and WindDirections are read through .Value, so a null in
                        // either one throws. The outer catch absorbs it, and the remaining items
                        // are not written even though the table has already been cleared.
                        _userlocationweather.CloudCover = objWeatherList[i].CloudCover.Value;
                        _userlocationweather.WindDirection = objWeatherList[i].WindDirection;
                        _userlocationweather.IsCurrentLocation = objWeatherList[i].IsCurrentLocation;
                        _userlocationweather.IsDistrict = objWeatherList[i].IsDistrict;
                        _userlocationweather.StateID = objWeatherList[i].StateID;
                        _userlocationweather.DistrictID = objWeatherList[i].DistrictID;
                        _userlocationweather.BlockID = objWeatherList[i].BlockID;
                        _userlocationweather.AsdID = objWeatherList[i].AsdID;
                        _userlocationweather.StateName = objWeatherList[i].StateName;
                        _userlocationweather.DistrictName = objWeatherList[i].DistrictName;
                        _userlocationweather.BlockName = objWeatherList[i].BlockName;
                        _userlocationweather.AsdName = objWeatherList[i].AsdName;
                        _userlocationweather.TempAvg = objWeatherList[i].TempAvg;
                        _userlocationweather.TempMin = objWeatherList[i].TempMin;
                        _userlocationweather.TempMax = objWeatherList[i].TempMax;
                        _userlocationweather.HumidityI = objWeatherList[i].HumidityI;
                        _userlocationweather.HumidityII = objWeatherList[i].HumidityII;
                        _userlocationweather.WindSpeed = objWeatherList[i].WindSpeed;
                        _userlocationweather.Rainfall = objWeatherList[i].Rainfall;
                        _userlocationweather.ForeCastDate_Lang = objWeatherList[i].ForeCastDate_Lang;
                        _userlocationweather.Cloud = objWeatherList[i].Cloud;
                        _userlocationweather.WindDirections = objWeatherList[i].WindDirections.Value;
                        _userlocationweather.Createddate = objWeatherList[i].Createddate;
                        _userlocationweather.ForeCastDate = objWeatherList[i].ForeCastDate;
                        _userlocationweather.Updateddate = objWeatherList[i].Updateddate;
                        _userlocationweather.RefreshDateTime = objWeatherList[i].RefreshDateTime;
                        // WarningAlert is stored as a JSON string in AlertObject, so readers have
                        // to deserialize it with Json.NET to get the alert back.
                        string alertobj = JsonConvert.SerializeObject(objWeatherList[i].WarningAlert);
                        _userlocationweather.AlertObject = alertobj;
                        try
                        {
                            await APIConstants._gbconnection.InsertOrReplaceAsync(_userlocationweather);
                        }
                        catch (Exception ex)
                        {
                            // If InsertOrReplaceAsync throws, the same row is tried once more with
                            // UpdateAsync, and a second failure is dropped.
                            try
                            {
                                await APIConstants._gbconnection.UpdateAsync(_userlocationweather);
                            }
                            catch (Exception ex1)
                            {
                                ex1.Message.ToString();
                            }
                            ex.Message.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return databaseinsertedit;
        }

        //Method - CheckLocationExists
        public static async Task<bool> CheckLocationExists(int districtID)
        {
            List<WeatherForecastLocation> locations = null;
            try
            {
                // The method returns true when at least one cached forecast row has this
                // DistrictID.
                locations = await APIConstants._gbconnection.Table<WeatherForecastLocation>().Where(x => x.DistrictID == districtID).ToListAsync();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return locations.Any();
        }

        /// <summary>
        /// Returns all cached forecasts in Sno order, which is the order InsertUserLocationWeather
        /// received them in. It returns null if the query cannot be built.
        /// </summary>
        public static Task<List<WeatherForecastLocation>> GetUserLocationWeather()
        {
            Task<List<WeatherForecastLocation>> refreshDateTime = null;
            try
            {
                refreshDateTime = APIConstants._gbconnection.Table<WeatherForecastLocation>().OrderBy(x => x.Sno).ToListAsync();
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return refreshDateTime;
        }
        /// <summary>
        /// Returns the same rows as GetUserLocationWeather, sorted by Createddate in descending
        /// order.
        /// </summary>
        public static Task<List<WeatherForecastLocation>> GetUserLocationWeatherTest()
        {
            Task<List<WeatherForecastLocation>> refreshDateTime = null;
            try
            {
                refreshDateTime = APIConstants._gbconnection.Table<WeatherForecastLocation>().OrderByDescending(s => s.Createddate).ToListAsync();
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return refreshDateTime;
        }

        /// <summary>
        /// Returns the unawaited query for every WeatherCurrentLocation row, or null if building it
        /// throws.
        /// </summary>
        public static Task<List<WeatherCurrentLocation>> GetCurrentLocationWeather()
        {
            Task<List<WeatherCurrentLocation>> refreshDateTime = null;
            try
            {
                refreshDateTime = APIConstants._gbconnection.Table<WeatherCurrentLocation>().ToListAsync();
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return refreshDateTime;
        }

        // Insert Current Location Weather data to Sqlite DB
        public static async Task<bool> InsertCurrentLocationWeather(List<ObjWeatherForecastList> objWeatherList)
        {
            bool databaseinsertedit = false;
            try
            {
                // Unlike InsertUserLocationWeather, this method does not clear the
                // WeatherCurrentLocation table first; rows are added or replaced on top of what is
                // already stored.
                if (objWeatherList != null && objWeatherList.Any())
                {
                    for (int i = 0; i < objWeatherList.Count; i++)
                    {
                        WeatherCurrentLocation _userlocationweather = new WeatherCurrentLocation();
                        // Every item is written with WeatherForecastID 1 instead of the ID from
                        // the list.
                        _userlocationweather.WeatherForecastID = 1;
                        _userlocationweather.CloudCover = objWeatherList[i].CloudCover.Value;
                        _userlocationweather.WindDirection = objWeatherList[i].WindDirection;
                        _userlocationweather.StateID = objWeatherList[i].StateID;
                        _userlocationweather.DistrictID = objWeatherList[i].DistrictID;
                        _userlocationweather.BlockID = objWeatherList[i].BlockID;
                        _userlocationweather.AsdID = objWeatherList[i].AsdID;
                        _userlocationweather.StateName = objWeatherList[i].StateName;
                        _userlocationweather.DistrictName = objWeatherList[i].DistrictName;
                        _userlocationweather.BlockName = objWeatherList[i].BlockName;
                        _userlocationweather.AsdName = objWeatherList[i].AsdName;
                        _userlocationweather.TempAvg = objWeatherList[i].TempAvg;
                        _userlocationweather.TempMin = objWeatherList[i].TempMin;
                        _userlocationweather.TempMax = objWeatherList[i].TempMax;
                        _userlocationweather.HumidityI = objWeatherList[i].HumidityI;
                        _userlocationweather.HumidityII = objWeatherList[i].HumidityII;
                        _userlocationweather.WindSpeed = objWeatherList[i].WindSpeed;
                        _userlocationweather.Rainfall = objWeatherList[i].Rainfall;
                        _userlocationweather.ForeCastDate_Lang = objWeatherList[i].ForeCastDate_Lang;
                        _userlocationweather.Cloud = objWeatherList[i].Cloud;
                        _userlocationweather.WindDirections = objWeatherList[i].WindDirections.Value;
                        _userlocationweather.Createddate = objWeatherList[i].Createddate;
                        _userlocationweather.ForeCastDate = objWeatherList[i].ForeCastDate;
                        _userlocationweather.Updateddate = objWeatherList[i].Updateddate;
                        _userlocationweather.RefreshDateTime = objWeatherList[i].RefreshDateTime;
                        string alertobj = JsonConvert.SerializeObject(objWeatherList[i].WarningAlert);
                        _userlocationweather.AlertObject = alertobj;

                        try
                        {
                            await APIConstants._gbconnection.InsertOrReplaceAsync(_userlocationweather);
                            // The flag turns true after any successful InsertOrReplaceAsync and is
                            // never reset, so it reports whether at least one item was written
                            // directly. Items saved only through the UpdateAsync fallback do not
                            // set it.
                            databaseinsertedit = true;
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                await APIConstants._gbconnection.UpdateAsync(_userlocationweather);
                            }
                            catch (Exception ex1)
                            {
                                ex1.Message.ToString();
                            }
                            ex.Message.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return databaseinsertedit;
        }
    }
}
