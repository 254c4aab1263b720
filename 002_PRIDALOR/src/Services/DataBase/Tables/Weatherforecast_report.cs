/*
 * SQLite table row for one stored weather forecast, keyed by WeatherForecastID, with the sunrise
 * and sunset values kept as long integers; UserinfoApiServices.DeleteALLTables empties this table.
 */
using SQLite;
using System;

namespace PRIDALOR.Services.DataBase.Tables
{
    public class Weatherforecast_report
    {
        [PrimaryKey]
        public int WeatherForecastID { get; set; }
        public string Description { get; set; }
        public double Avg_Temp { get; set; }
        public double Min_Temp { get; set; }
        public double Max_Temp { get; set; }
        public double Pressure { get; set; }
        public int Humidity { get; set; }
        public double Sea_Level { get; set; }
        public double Grnd_Level { get; set; }
        public double WindSpeed { get; set; }
        public double WindDegree { get; set; }
        public long Sunset { get; set; }
        public long SunRise { get; set; }
        public string CityName { get; set; }
        /// <summary>
        /// Stored as a string, so sorting or comparing rows by this column compares text, not
        /// dates.
        /// </summary>
        public string DateTime { get; set; }
        public double Rainper3hrs { get; set; }
    }
}
