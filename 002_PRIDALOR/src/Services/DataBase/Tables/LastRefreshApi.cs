/*
 * Internal SQLite row pairing an API name with its refresh time kept as text.
 */
using SQLite;

namespace PRIDALOR.Services.DataBase.Tables
{
   internal class LastRefreshApi
    {
        [PrimaryKey]
        public int ID { get; set; }
        public string ApiName { get; set; }
        public string RefreshDateTime { get; set; }
    }
}
