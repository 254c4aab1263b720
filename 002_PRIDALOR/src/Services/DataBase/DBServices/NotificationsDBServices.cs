/*
 * Saves notifications received as ObjNotificationsDetails into the local NotificationsDetails
 * table and reads them back. InsertNotiicationsDetails copies each item onto a table row and
 * shortens long titles. It writes each row with an insert and falls back to an update when the
 * insert throws. GetNotificationsDetails and GetNotificationbyID return unawaited query tasks, or
 * null when the query cannot be built.
 */
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI.WebApiServices;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace PRIDALOR.Services.DataBase.DBServices
{
    public class NotificationsdbServices
    {
        /// <summary>
        /// Returns true if at least one item was inserted or updated, because the flag is only ever
        /// set to true inside the loop and never reset.
        /// </summary>
        public static async Task<bool> InsertNotiicationsDetails(List<ObjNotificationsDetails> objNotifList)
        {
            bool databaseinsertedit = false;
            try
            {
                // One row object is reused for every item, and each pass overwrites its fields
                // before writing. A column added to NotificationsDetails must also be copied in
                // the loop, or it will carry the previous item's value into the next row.
                NotificationsDetails _NotifDetails = new NotificationsDetails();
                if (objNotifList != null && objNotifList.Count > 0)
                {
                    for (int i = 0; i < objNotifList.Count; i++)
                    {
                        _NotifDetails.Id = objNotifList[i].Id;
                        _NotifDetails.NotificationsID = objNotifList[i].NotificationsID;

                        _NotifDetails.Title = objNotifList[i].Title;
                        _NotifDetails.CompleteMessage = objNotifList[i].CompleteMessage;
                        _NotifDetails.StateID = objNotifList[i].StateID;

                        _NotifDetails.DistrictID = objNotifList[i].DistrictID;
                        _NotifDetails.BlockID = objNotifList[i].BlockID;
                        _NotifDetails.CropID = objNotifList[i].CropID;

                        _NotifDetails.Type = objNotifList[i].Type;
                        _NotifDetails.State = objNotifList[i].State;
                        _NotifDetails.BriefText = objNotifList[i].BriefText;

                        _NotifDetails.MobileApplication = objNotifList[i].MobileApplication;
                        _NotifDetails.RefreshDateTime = objNotifList[i].RefreshDateTime;
                        _NotifDetails.SMSAlert = objNotifList[i].SMSAlert;

                        _NotifDetails.CreatedDate = objNotifList[i].CreatedDate;
                        _NotifDetails.Createdby = objNotifList[i].Createdby;
                        _NotifDetails.Updatedby = objNotifList[i].Updatedby;

                        _NotifDetails.ImageBytes = objNotifList[i].ImageBytes;
                        _NotifDetails.LanguageType = objNotifList[i].LanguageType;

                        // A title of 80 characters or more keeps its first 80 characters plus
                        // "...", so a 100-character title is stored as 83 characters. A null Title
                        // throws here; the outer catch takes it, and the remaining items are
                        // skipped.
                        if (objNotifList[i].Title.Length >= 80)
                        {
                            string NotifyTitle = objNotifList[i].Title.Substring(0, 80) + "...";
                            _NotifDetails.Title = NotifyTitle;
                        }
                        else
                        {
                            _NotifDetails.Title = objNotifList[i].Title;

                        }
                        try
                        {
                            await APIConstants._gbconnection.InsertAsync(_NotifDetails);
                            databaseinsertedit = true;
                        }
                        catch (Exception ex)
                        {
                            // An insert failure is treated as an already stored row, and the same
                            // object is written with UpdateAsync instead.
                            try
                            {
                                await APIConstants._gbconnection.UpdateAsync(_NotifDetails);
                                databaseinsertedit = true;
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

        /// <summary>
        /// Returns the unawaited query for all stored notifications, or null if building it throws.
        /// </summary>
        public static Task<List<NotificationsDetails>> GetNotificationsDetails()
        {
            Task<List<NotificationsDetails>> refreshDateTime = null;
            try
            {
                refreshDateTime = APIConstants._gbconnection.Table<NotificationsDetails>().ToListAsync();
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return refreshDateTime;
        }
        /// <summary>
        /// Matches ID against the NotificationsID column rather than Id; the resulting list can
        /// hold several rows or none.
        /// </summary>
        public static Task<List<NotificationsDetails>> GetNotificationbyID(int ID)
        {
            Task<List<NotificationsDetails>> refreshDateTime = null;
            try
            {
                refreshDateTime = APIConstants._gbconnection.Table<NotificationsDetails>().Where(x => x.NotificationsID == ID).ToListAsync();
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return refreshDateTime;
        }

    }

}
