/*
 * Holds the state behind a Xamarin.Forms dashboard view: location IDs and names, one forecast's
 * readings and their icons, warning alerts, crop advisory collections and visibility flags. Most
 * properties store the value in a backing field and then raise PropertyChanged through
 * OnPropertyChanged, so bound views refresh on assignment. The plain auto-properties raise
 * nothing. The model can hold further DashboardModel instances for district-level and block-level
 * weather, and each of those has its own PropertyChanged subscribers. The constructor creates only
 * Crops; the other collections stay null until a caller assigns them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PRIDALOR.Services.DataBase.Tables;
using Xamarin.Forms;

namespace PRIDALOR.Models
{
    /// <summary>
    /// INotifyPropertyChanged is implemented by hand here, with no base class. Each notifying
    /// setter names its property with a string literal, and that literal must match the property
    /// name exactly or bindings on that property stop updating.
    /// </summary>
    public class DashboardModel : INotifyPropertyChanged
    {
        /// <summary>
        /// These four IDs and the Temp IDs below are plain auto-properties, so assigning them
        /// raises no PropertyChanged and bound views are not told of the change.
        /// </summary>
        public Int32 StateID { get; set; }
        public Int32 DistrictID { get; set; }
        public Int32 BlockID { get; set; }
        public Int32 AsdID { get; set; }

        /// <summary>
        /// This second set of location IDs is kept apart from StateID, DistrictID, BlockID and
        /// AsdID; nothing in this class copies values between the two sets.
        /// </summary>
        public Int32 TempStateID { get; set; }
        public Int32 TempDistrictID { get; set; }
        public Int32 TempBlockID { get; set; }
        public Int32 TempAsdID { get; set; }
        public String DistrictName { get; set; }
        public String BlockName { get; set; }
        public String LocationName { get; set; }
        public String AsdName { get; set; }

        /// <summary>
        /// The setter is internal, so only code in the same assembly can assign the forecast ID,
        /// and assigning it raises no change notification.
        /// </summary>
        public Int32 WeatherForecastID { get; internal set; }

        private string _recCropName;
        /// <summary>
        /// Like every notifying property here, the setter stores the value and raises
        /// PropertyChanged unconditionally, even when the new value equals the old one, so repeated
        /// assignments trigger repeated binding updates.
        /// </summary>
        public string RecCropName
        {
            get { return _recCropName; }
            set { _recCropName = value; OnPropertyChanged("RecCropName"); }
        }

        private string _cloudImage;
        public string CloudImage
        {
            get { return _cloudImage; }
            set
            {
                _cloudImage = value;
                OnPropertyChanged("CloudImage");
            }
        }

        private string _tempImage;
        public string TempImage
        {
            get { return _tempImage; }
            set
            {
                _tempImage = value;
                OnPropertyChanged("TempImage");
            }
        }

        private string _rainFallImage;
        public string RainFallImage
        {
            get { return _rainFallImage; }
            set
            {
                _rainFallImage = value;
                OnPropertyChanged("RainFallImage");
            }
        }

        private string _humidityImage;
        public string HumidityImage
        {
            get { return _humidityImage; }
            set
            {
                _humidityImage = value;
                OnPropertyChanged("HumidityImage");
            }
        }

        private string _windSpeedImage;
        public string WindSpeedImage
        {
            get { return _windSpeedImage; }
            set
            {
                _windSpeedImage = value;
                OnPropertyChanged("WindSpeedImage");
            }
        }

        private bool _isDistrict;
        public bool IsDistrict
        {
            get { return _isDistrict; }
            set { _isDistrict = value; OnPropertyChanged("IsDistrict"); }
        }

        private string _windDirectionImage;
        public string WindDirectionImage
        {
            get { return _windDirectionImage; }
            set
            {
                _windDirectionImage = value;
                OnPropertyChanged("WindDirectionImage");
            }
        }


        public string StateName { get; set; }

        private string _placeName;
        public string PlaceName
        {
            get { return _placeName; }
            set
            {
                _placeName = value;
                OnPropertyChanged("PlaceName");
            }
        }

        private string _blockAsdTab;
        public string BlockAsdTab
        {
            get { return _blockAsdTab; }
            set
            {
                _blockAsdTab = value;
                OnPropertyChanged("BlockAsdTab");
            }
        }

        private string _districtTab;
        public string DistrictTab
        {
            get { return _districtTab; }
            set
            {
                _districtTab = value;
                OnPropertyChanged("DistrictTab");
            }
        }

        private string _minTemp;
        public string MinTemp
        {
            get { return _minTemp; }
            set
            {
                _minTemp = value;
                OnPropertyChanged("MinTemp");
            }
        }

        private string _maxTemp;
        public string MaxTemp
        {
            get { return _maxTemp; }
            set
            {
                _maxTemp = value;
                OnPropertyChanged("MaxTemp");
            }
        }

        private string _weatherType;
        public string WeatherType
        {
            get { return _weatherType; }
            set
            {
                _weatherType = value;
                OnPropertyChanged("WeatherType");
            }
        }

        private string _rainFall;
        public string RainFall
        {
            get { return _rainFall; }
            set
            {
                _rainFall = value;
                OnPropertyChanged("RainFall");
            }
        }

        private string _humidity;
        public string Humidity
        {
            get { return _humidity; }
            set
            {
                _humidity = value;
                OnPropertyChanged("Humidity");
            }
        }

        private string _windSpeed;
        public string WindSpeed
        {
            get { return _windSpeed; }
            set
            {
                _windSpeed = value;
                OnPropertyChanged("WindSpeed");
            }
        }

        private string _windDirection;
        public string WindDirection
        {
            get { return _windDirection; }
            set
            {
                _windDirection = value;
                OnPropertyChanged("WindDirection");
            }
        }

        private string _date;
        public string Date
        {
            get { return _date; }
            set
            {
                _date = value;
                OnPropertyChanged("Date");
            }
        }

        private double _windDirectionAngle;
        public double WindDirectionAngle
        {
            get { return _windDirectionAngle; }
            set
            {
                _windDirectionAngle = value;
                OnPropertyChanged("WindDirectionAngle");
            }
        }

        /// <summary>
        /// This is a List rather than an ObservableCollection: adding to or removing from the
        /// current list raises nothing, so a view only refreshes when a new list is assigned
        /// through this setter.
        /// </summary>
        private List<WarningAlert> _warningAlert;
        public List<WarningAlert> WarningAlert
        {
            get { return _warningAlert; }
            set
            {
                _warningAlert = value;
                OnPropertyChanged("WarningAlert");
            }
        }

        private string _warningMessage;
        public string WarningMessage
        {
            get { return _warningMessage; }
            set
            {
                _warningMessage = value;
                OnPropertyChanged("WarningMessage");
            }
        }

        private string _colorCode;
        public string ColorCode
        {
            get { return _colorCode; }
            set
            {
                _colorCode = value;
                OnPropertyChanged("ColorCode");
            }
        }

        /// <summary>
        /// AlertStackHeight, TextColor and IsGuideVisible are auto-properties without notification.
        /// A view bound to them reads them when the binding is applied and is not told of later
        /// assignments.
        /// </summary>
        public Thickness AlertStackHeight { get; set; }

        public Color TextColor { get; set; }

        public bool IsGuideVisible { get; set; }

        private bool _isAlertExist;
        public bool IsAlertExist
        {
            get { return _isAlertExist; }
            set
            {
                _isAlertExist = value;
                OnPropertyChanged("IsAlertExist");
            }
        }
        /// <summary>
        /// This is the only backing field with a non-default initial value: IsNoCropVisible starts
        /// true, so the no-crop state shows until a caller sets it false.
        /// </summary>
        private bool _isNoCropVisible = true;
        public bool IsNoCropVisible
        {
            get { return _isNoCropVisible; }
            set
            {
                _isNoCropVisible = value;
                OnPropertyChanged("IsNoCropVisible");
            }
        }

        private bool _isNoWeatherVisible;
        public bool IsNoWeatherVisible
        {
            get { return _isNoWeatherVisible; }
            set
            {
                _isNoWeatherVisible = value;
                OnPropertyChanged("IsNoWeatherVisible");
            }
        }

        private bool _isDistrictDataAvailable;
        public bool IsDistrictDataAvailable
        {
            get { return _isDistrictDataAvailable; }
            set
            {
                _isDistrictDataAvailable = value;
                OnPropertyChanged("IsDistrictDataAvailable");
            }
        }

        private bool _isTabCropsVisible;
        public bool IsTabCropsVisible
        {
            get { return _isTabCropsVisible; }
            set
            {
                _isTabCropsVisible = value;
                OnPropertyChanged("IsTabCropsVisible");
            }
        }

        private bool _isBlockData;
        public bool IsBlockData
        {
            get { return _isBlockData; }
            set
            {
                _isBlockData = value;
                OnPropertyChanged("IsBlockData");
            }
        }

        /// <summary>
        /// This is a plain auto-property with no notification, unlike the neighbouring flags.
        /// </summary>
        public bool IsCurrentLocation { get; set; }

        /// <summary>
        /// Replacing the whole collection raises PropertyChanged for Crops, while adding or
        /// removing items in the current collection is reported by the ObservableCollection's own
        /// CollectionChanged event instead.
        /// </summary>
        private ObservableCollection<CropAdvisoryDetails> _crops;
        public ObservableCollection<CropAdvisoryDetails> Crops
        {
            get { return _crops; }
            set
            {
                _crops = value;
                OnPropertyChanged("Crops");
            }
        }

        /// <summary>
        /// BlockCrops and DistrictCrops are not created by the constructor, so they are null until
        /// assigned and a consumer must check before enumerating them.
        /// </summary>
        private ObservableCollection<CropAdvisoryDetails> _blockCrops;
        public ObservableCollection<CropAdvisoryDetails> BlockCrops
        {
            get { return _blockCrops; }
            set
            {
                _blockCrops = value;
                OnPropertyChanged("BlockCrops");
            }
        }
        private ObservableCollection<CropAdvisoryDetails> _districtCrops;
        public ObservableCollection<CropAdvisoryDetails> DistrictCrops
        {
            get { return _districtCrops; }
            set
            {
                _districtCrops = value;
                OnPropertyChanged("DistrictCrops");
            }
        }

        /// <summary>
        /// Assigning through the Crops setter raises PropertyChanged during construction, but no
        /// handler can be attached yet, so the null-conditional invoke in OnPropertyChanged does
        /// nothing.
        /// </summary>
        public DashboardModel()
        {
            Crops = new ObservableCollection<CropAdvisoryDetails>();
        }

        /// <summary>
        /// This holds a separate DashboardModel. Changes to that nested instance's own properties
        /// raise PropertyChanged on the nested instance, while replacing the reference raises it on
        /// this one.
        /// </summary>
        private DashboardModel _districtWiseWeatherData;
        public DashboardModel DistrictWiseWeatherData
        {
            get { return _districtWiseWeatherData; }
            set { _districtWiseWeatherData = value; OnPropertyChanged("DistrictWiseWeatherData"); }
        }

        /// <summary>
        /// This second nested model notifies the same way as DistrictWiseWeatherData, and both
        /// start null.
        /// </summary>
        private DashboardModel _dummyBlockWiseWeatherData;
        public DashboardModel DummyBlockWiseWeatherData
        {
            get { return _dummyBlockWiseWeatherData; }
            set { _dummyBlockWiseWeatherData = value; OnPropertyChanged("DummyBlockWiseWeatherData"); }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The method is virtual, so a subclass can add work on each change. CallerMemberName fills
        /// in the name when the method is called with no argument from inside a property, but every
        /// setter here passes the name explicitly.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call skips raising when nobody has subscribed. The event field
            // is read once, so a handler removed on another thread between the check and the call
            // cannot cause a null reference.
            PropertyChanged?.Invoke(this,
                new PropertyChangedEventArgs(propertyName));
        }
    }
}
