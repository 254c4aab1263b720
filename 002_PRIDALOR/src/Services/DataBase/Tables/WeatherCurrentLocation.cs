/*
 * Defines the SQLite row for the current location's weather. Its columns are those of
 * WeatherForecastLocation without Sno, IsCurrentLocation and IsDistrict.
 */
using SQLite;

namespace PRIDALOR.Services.DataBase.Tables
{
    /// <summary>
    /// Weather of the current location, keyed by WeatherForecastID (the insert always gives 1, so
    /// one row remains).
    /// </summary>
    public class WeatherCurrentLocation
    {
        [PrimaryKey]
        public int WeatherForecastID { get; set; }
        public int StateID { get; set; }
        public int DistrictID { get; set; }
        public int BlockID { get; set; }
        public int AsdID { get; set; }
        public string StateName { get; set; }
        public string DistrictName { get; set; }
        public string BlockName { get; set; }
        public string AsdName { get; set; }
        /// <summary>
        /// Temperatures, humidity, wind and rain are text columns, so any sum or comparison needs a
        /// parse first.
        /// </summary>
        public string TempAvg { get; set; }
        public string TempMin { get; set; }
        public string TempMax { get; set; }
        public string HumidityI { get; set; }
        public string HumidityII { get; set; }
        public string WindSpeed { get; set; }
        public string Rainfall { get; set; }
        public string Cloud { get; set; }
        /// <summary>
        /// CloudCover and WindDirections hold decimals beside the text columns Cloud and
        /// WindDirection, and the type does not keep each pair in step.
        /// </summary>
        public decimal CloudCover { get; set; }
        public string WindDirection { get; set; }
        public decimal WindDirections { get; set; }
        public string ForeCastDate { get; set; }
        /// <summary>
        /// ForeCastDate_Lang is a second text column beside ForeCastDate, and neither is parsed
        /// here.
        /// </summary>
        public string ForeCastDate_Lang { get; set; }
        public string Createddate { get; set; }
        public string Updateddate { get; set; }
        public string RefreshDateTime { get; set; }
        public string AlertObject { get; set; }
    }
}
