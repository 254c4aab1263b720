/*
 * Keeps a table of LastRefreshApi rows, one per remote API name, that records when each was last
 * refreshed. LastrefreshDefaultList builds the seed rows in memory. Insertapi and
 * UpdateLastRefreshapi write rows through the shared APIConstants._gbconnection. SelectWithApiID
 * and GetLastrefreshapi read rows back as unawaited tasks. Both writers try an insert first and
 * fall back to an update of the same object when the insert throws.
 */
using PRIDALOR.Services.DataBase.Tables;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PRIDALOR.PCLUtils;

namespace PRIDALOR.Services.DataBase.DBServices
{
    class LastRefreshDBServices
    {
        /// <summary>
        /// Builds the seed rows from three parallel arrays matched by index, so item i takes
        /// IDs[i], apiName[i] and refreshDateTime[i]; for example, i = 0 gives ID 101 with ApiName
        /// GetCropAdvisory. The loop runs to IDs.Length, so the other two arrays must stay the same
        /// length or the loop throws IndexOutOfRangeException.
        /// </summary>
        public static List<LastRefreshApi> LastrefreshDefaultList()
        {
            int[] IDs = { 101, 102, 103, 104, 105, 106, 107, 108, 109, 110, 111 };
            string[] apiName = { "GetCropAdvisory", "GetCropAdvisoryAttachments", "GetCropAdvyCropMapping", "GetNotifications",
            "GetCropAdvisoryFavouriteList", "GetCropAdvisoryFavouriteRatingList",
            "GetLanguageMasterList", "GetCountryCodeMasterList", "GetGenderMasterList",
            "GetDistrictNowCast","GetDistrictWarnings" };
            string[] refreshDateTime = { "2019-01-01", "2019-01-01", "2019-01-01", "2015-01-01", "2019-01-01",
            "2019-01-01", "2019-01-01", "2015-01-01", "2019-01-01", "2019-01-01", "2019-01-01" };

            List<LastRefreshApi> APIListlog = new List<LastRefreshApi>();
            for (int i = 0; i < IDs.Length; i++)
            {
                LastRefreshApi User = new LastRefreshApi();
                User.ID = IDs[i];
                User.ApiName = apiName[i];
                User.RefreshDateTime = refreshDateTime[i];
                APIListlog.Add(User);
            }
            return APIListlog;
        }

        /// <summary>
        /// Returns the query task unawaited; its list holds the rows whose ID equals apiid and is
        /// empty when none match. If building the query throws, the exception is dropped and null
        /// is returned, so callers must check for null before awaiting.
        /// </summary>
        public static Task<List<LastRefreshApi>> SelectWithApiID(int apiid)
        {
            Task<List<LastRefreshApi>> refreshDateTime = null;
            try
            {
                refreshDateTime = APIConstants._gbconnection.Table<LastRefreshApi>().Where(x => x.ID.Equals(apiid)).ToListAsync();
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return refreshDateTime;
        }

        public static async Task<bool> UpdateLastRefreshapi(LastRefreshApi refreshRow)
        {
            bool result = false;
            try
            {
                // A row with a null or empty RefreshDateTime is not written, and the method
                // returns false.
                if (refreshRow.RefreshDateTime != null && refreshRow.RefreshDateTime != "")
                {
                    await APIConstants._gbconnection.InsertAsync(refreshRow);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                // Reached when the insert throws: the same row is then written with UpdateAsync,
                // and false is returned only if that also fails.
                try
                {
                    await APIConstants._gbconnection.UpdateAsync(refreshRow);
                    result = true;
                }
                catch (Exception ex1)
                {
                    result = false;
                    ex1.Message.ToString();
                }
            }
            return result;
        }
        /// <summary>
        /// Reads every stored row; as in SelectWithApiID, null comes back instead of a task if the
        /// query cannot be built.
        /// </summary>
        public static Task<List<LastRefreshApi>> GetLastrefreshapi()
        {
            Task<List<LastRefreshApi>> refreshDateTime = null;
            try
            {
                refreshDateTime= APIConstants._gbconnection.Table<LastRefreshApi>().ToListAsync();
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return refreshDateTime;
        }

        /// <summary>
        /// Writes each row synchronously, blocking the caller on every insert or update through
        /// Wait(). A null or empty list writes nothing and returns false.
        /// </summary>
        public static bool Insertapi(List<LastRefreshApi> lastrefreshDataList)
        {
            bool databaseinsertedit = false;
            try
            {
                if (lastrefreshDataList != null && lastrefreshDataList.Count > 0)
                {
                    foreach (LastRefreshApi lastObj in lastrefreshDataList)
                    {
                        // Each row is copied into a new LastRefreshApi, so the caller's own
                        // objects are not the ones handed to the connection.
                        LastRefreshApi dataObj = new LastRefreshApi();
                        dataObj.ID = lastObj.ID;
                        dataObj.ApiName = lastObj.ApiName;
                        dataObj.RefreshDateTime = lastObj.RefreshDateTime;
                        try
                        {
                            APIConstants._gbconnection.InsertAsync(dataObj).Wait();
                            // The flag is overwritten for each row, so the return value reports
                            // only the final row; with three rows where just the last fails both
                            // insert and update, the result is false.
                            databaseinsertedit = true;
                        }
                        catch (Exception ex)
                        {
                            ex.Message.ToString();
                            try
                            {
                                APIConstants._gbconnection.UpdateAsync(dataObj).Wait();
                                databaseinsertedit = true;
                            }
                            catch (Exception ex1)
                            {
                                ex1.Message.ToString();
                                databaseinsertedit = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                databaseinsertedit = false;
            }
            return databaseinsertedit;
        }
    }
}
