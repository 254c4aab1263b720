/*
 * Defines the SQLite row for a stored notification. Its members match ObjNotificationsDetails one
 * for one in name and type, so a copy by property name carries every field across.
 */
using SQLite;

namespace PRIDALOR.Services.DataBase.Tables
{
    /// <summary>
    /// One stored notification, keyed by the row Id (several rows may share a NotificationsID).
    /// </summary>
    public class NotificationsDetails
    {
        [PrimaryKey]
        public int Id { get; set; }
        public int NotificationsID { get; set; }
        public string Title { get; set; }
        public string CompleteMessage { get; set; }
        public int StateID { get; set; }
        public int DistrictID { get; set; }
        public int BlockID { get; set; }
        public int CropID { get; set; }
        public string Type { get; set; }
        public string State { get; set; }
        public string BriefText { get; set; }
        public bool MobileApplication { get; set; }
        public string RefreshDateTime { get; set; }
        public bool SMSAlert { get; set; }
        public string CreatedDate { get; set; }
        public int Createdby { get; set; }
        public int Updatedby { get; set; }
        /// <summary>
        /// A byte[] is kept as a blob in the row, and it stays null when no image was set.
        /// </summary>
        public byte[] ImageBytes { get; set; }
        public string LanguageType { get; set; }
    }
}
