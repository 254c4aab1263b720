/*
 * Describes weather forecast responses and the rows they carry. WeatherForcastModel holds four
 * lists of the same row type for next, previous, final and observed weather. Each row mixes
 * forecast values, location IDs and names, dates in several formats, icon paths and alert data.
 * The selection flag, IDs, rainfall, temperatures and district name raise change notifications
 * through ExtendedBindableObject, while the rest are plain properties. WarningAlert holds one
 * message with its colour code and record date, and WeatherModel holds a single day string.
 */
using System;
using System.Collections.Generic;
using PRIDALOR.ViewModels.Shared;
using Xamarin.Forms;

namespace PRIDALOR.Models
{
    /// <summary>
    /// Besides the success flag and messages, the four lists share one row type, so a row can move
    /// between them without conversion.
    /// </summary>
    public class WeatherForcastModel
    {
        public bool IsSuccessful { get; set; }
        public string SuccessMessage { get; set; }
        public string ErrorMessage { get; set; }
        public List<ObjWeatherForecastList> ObjWeatherForecastNextList { get; set; }
        public List<ObjWeatherForecastList> ObjWeatherForecastPrevList { get; set; }
        public List<ObjWeatherForecastList> ObjWeatherForecastFinalList { get; set; }
        public List<ObjWeatherForecastList> ObjObservedWeatherList { get; set; }
    }
    public partial class ObjWeatherForecastList : ExtendedBindableObject
    {
        #region Public Variables

        /// <summary>
        /// Backing fields for the properties below that raise a change notification on every set.
        /// </summary>
        private bool _isSelectedItem;
        private int _stateID;
        private int _districtID;
        private int _blockID;
        private int _asdID;
        private string _rainfall;
        private string _tempMax;
        private string _tempMin;
        private string _districtName;

        public bool IsSelectedItem
        {
            get
            {
                return _isSelectedItem;
            }
            set
            {
                _isSelectedItem = value;
                RaisePropertyChanged(() => IsSelectedItem);
            }
        }
        /// <summary>
        /// WeatherForecastID is a plain property, so unlike StateID through AsdID, changing it
        /// raises no notification.
        /// </summary>
        public int WeatherForecastID { get; set; }
        public int StateID
        {
            get
            {
                return _stateID;
            }
            set
            {
                _stateID = value;
                RaisePropertyChanged(() => StateID);
            }
        }
        public int DistrictID
        {
            get
            {
                return _districtID;
            }
            set
            {
                _districtID = value;
                RaisePropertyChanged(() => DistrictID);
            }
        }
        public int BlockID
        {
            get
            {
                return _blockID;
            }
            set
            {
                _blockID = value;
                RaisePropertyChanged(() => BlockID);
            }
        }
        public int AsdID
        {
            get
            {
                return _asdID;
            }
            set
            {
                _asdID = value;
                RaisePropertyChanged(() => AsdID);
            }
        }
        /// <summary>
        /// Rainfall and the two temperatures are held as strings, not numbers, so any arithmetic on
        /// them needs parsing first.
        /// </summary>
        public string Rainfall
        {
            get
            {
                return _rainfall;
            }
            set
            {
                _rainfall = value;
                RaisePropertyChanged(() => Rainfall);
            }
        }

        public string TempMax
        {
            get
            {
                return _tempMax;
            }
            set
            {
                _tempMax = value;
                RaisePropertyChanged(() => TempMax);
            }
        }
        public string TempMin
        {
            get
            {
                return _tempMin;
            }
            set
            {
                _tempMin = value;
                RaisePropertyChanged(() => TempMin);
            }
        }

        public string TempAvg { get; set; }
        public string HumidityI { get; set; }
        public string HumidityII { get; set; }
        public string WindSpeed { get; set; }
        public string WindDirection { get; set; }
        public string MinTempDegree { get; set; }
        public string MaxTempDegree { get; set; }
        /// <summary>
        /// Wind direction appears three ways: WindDirection as text, WindDirections as a nullable
        /// decimal and WindDirectionAngle as a nullable double. A null means no value was set.
        /// </summary>
        public decimal? WindDirections { get; set; }
        public double? WindDirectionAngle { get; set; }
        public decimal? CloudCover { get; set; }
        public string Cloud { get; set; }
        public bool Flag { get; set; }
        public string Createddate { get; set; }
        public string StateName { get; set; }
        public string DistrictName
        {
            get
            {
                return _districtName;
            }
            set
            {
                _districtName = value;
                RaisePropertyChanged(() => DistrictName);
            }
        }
        public string BlockName { get; set; }
        public string AsdName { get; set; }
        /// <summary>
        /// Several date strings sit side by side: ForeCastDate, KisanDate and their _Lang, _Web and
        /// _format variants. Each is stored as text, with no parsing here.
        /// </summary>
        public string ForeCastDate { get; set; }
        public string KisanDate { get; set; }
        public string KisanDate_Lang { get; set; }
        public string ForeCastDate_Web { get; set; }
        public string Updateddate { get; set; }
        public int Createdby { get; set; }
        public int Updatedby { get; set; }
        public string RefreshDateTime { get; set; }
        /// <summary>
        /// A row can carry several alerts. The list is null until it is assigned.
        /// </summary>
        public List<WarningAlert> WarningAlert { get; set; }
        public string LanguageType { get; set; }
        public string Type { get; set; }
        public string ForeCastDate_Lang { get; set; }

        public string ForeCastDate_format { get; set; }
        public string MinandMaxtemp { get; set; }
        public string WindDirectionIcon { get; set; }
        public string CloudImage { get; set; }
        public string TempImage { get; set; }
        public bool IsCurrentLocation { get; set; }
        public bool IsDistrict { get; set; }
        public string RainFallImage { get; set; }
        public string HumidityImage { get; set; }
        public string WindSpeedImage { get; set; }
        public string WindDirectionImage { get; set; }
        #region - Cloud Data -
        /// <summary>
        /// This group repeats display fields found in IBlockWiseDashboardModel, such as text
        /// colour, place, temperatures, humidity and alert state, as plain properties that raise no
        /// notification.
        /// </summary>
        public Color TextColor { get; set; }
        public string PlaceName { get; set; }
        public string MinTemp { get; set; }
        public string MaxTemp { get; set; }
        public string WeatherType { get; set; }
        public string Humidity { get; set; }
        public string Date { get; set; }
        public string WarningMessage { get; set; }
        public string ColorCode { get; set; }
        public bool IsAlertExist { get; set; }
        public Thickness AlertStackHeight { get; set; }
        #endregion

        #endregion
    }

    public partial class WarningAlert
    {
        /// <summary>
        /// One alert: its message, colour code and record date, all as strings.
        /// </summary>
        public string WarningMessage { get; set; }
        public string ColorCode { get; set; }
        public string RecordDate { get; set; }
    }

    /// <summary>
    /// Holds only a day string.
    /// </summary>
    public class WeatherModel
    {
        public string Day { get; set; }
    }
}
