/*
 * SQLite row keeping an FCM token under a long key; DeleteALLTables leaves it.
 */
namespace PRIDALOR.Services.DataBase.Tables
{
   public class FCMTokenModel
    {
        [global::SQLite.PrimaryKey]
        public long Id { get; set; }
        public string FCMToken { get; set; }
    }
}
