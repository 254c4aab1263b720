/*
 * Gathers what one dashboard card shows for a location: state, district, block and Asd
 * identifiers, current weather readings and icon paths, warning alerts, crop advisory lists and
 * visibility flags. The type is split across three partial declarations: plain ID properties,
 * bindable state, and the constructors with the change-notification plumbing. Only properties
 * whose setter calls OnPropertyChanged notify a bound view, and changes to the plain
 * auto-properties raise no event. The copy constructor fills an instance from a DashboardModel, so
 * a new card can be built from existing data in one step.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PRIDALOR.Services.DataBase.Tables;
using Xamarin.Forms;

namespace PRIDALOR.Models
{
    public partial class IBlockWiseDashboardModel : INotifyPropertyChanged
    {
        public int StateID { get; set; }

        public int DistrictID { get; set; }
        public string DistrictName { get; set; }
        public string BlockName { get; set; }
        public string AsdName { get; set; }
        public int BlockID { get; set; }
        public int AsdID { get; set; }
        /// <summary>
        /// The Temp IDs are kept apart from StateID, DistrictID, BlockID and AsdID. The copy
        /// constructor copies both sets from DashboardModel unchanged.
        /// </summary>
        public int TempStateID { get; set; }
        public int TempDistrictID { get; set; }
        public int TempBlockID { get; set; }
        public int TempAsdID { get; set; }

        /// <summary>
        /// Settable only from within this assembly. The copy constructor does not fill it, so it
        /// stays 0 unless it is set elsewhere.
        /// </summary>
        public int WeatherForecastID { get; internal set; }
    }
    public partial class IBlockWiseDashboardModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the notifying properties below. Every such setter stores the value
        /// and then raises PropertyChanged with the property's name, even when the value is
        /// unchanged.
        /// </summary>
        private ObservableCollection<CropAdvisoryDetails> _crops;
        private ObservableCollection<CropAdvisoryDetails> _districtCrops;
        private ObservableCollection<CropAdvisoryDetails> _blockCrops;
        private DashboardModel _districtWiseWeatherData;
        private DashboardModel _dummyBlockWiseWeatherData;
        private string _recCropName;
        private string _cloudImage;
        private string _tempImage;
        private string _rainFallImage;
        private string _humidityImage;
        private string _windSpeedImage;
        private string _windDirectionImage;
        private bool _isBlockData;

        /// <summary>
        /// Replacing the whole collection raises PropertyChanged for Crops. Adding or removing
        /// items instead raises the ObservableCollection's own collection-changed events.
        /// </summary>
        public ObservableCollection<CropAdvisoryDetails> Crops
        {
            get => _crops;
            set
            {
                _crops = value;
                OnPropertyChanged("Crops");
            }
        }

        public ObservableCollection<CropAdvisoryDetails> DistrictCrops
        {
            get => _districtCrops;
            set
            {
                _districtCrops = value;
                OnPropertyChanged("DistrictCrops");
            }
        }

        public ObservableCollection<CropAdvisoryDetails> BlockCrops
        {
            get => _blockCrops;
            set
            {
                _blockCrops = value;
                OnPropertyChanged("BlockCrops");
            }
        }

        public DashboardModel DistrictWiseWeatherData
        {
            get => _districtWiseWeatherData;
            set
            {
                _districtWiseWeatherData = value;
                OnPropertyChanged("DistrictWiseWeatherData");
            }
        }

        public DashboardModel DummyBlockWiseWeatherData
        {
            get => _dummyBlockWiseWeatherData;
            set
            {
                _dummyBlockWiseWeatherData = value;
                OnPropertyChanged("DummyBlockWiseWeatherData");
            }
        }

        public string RecCropName
        {
            get => _recCropName;
            set
            {
                _recCropName = value;
                OnPropertyChanged("RecCropName");
            }
        }


        /// <summary>
        /// CloudImage and TempImage notify on set, but the copy constructor does not fill them,
        /// unlike the other image properties.
        /// </summary>
        public string CloudImage
        {
            get => _cloudImage;
            set
            {
                _cloudImage = value;
                OnPropertyChanged("CloudImage");
            }
        }

        public string TempImage
        {
            get => _tempImage;
            set
            {
                _tempImage = value;
                OnPropertyChanged("TempImage");
            }
        }
        public string RainFallImage
        {
            get => _rainFallImage;
            set
            {
                _rainFallImage = value;
                OnPropertyChanged("RainFallImage");
            }
        }
        public string HumidityImage
        {
            get => _humidityImage;
            set
            {
                _humidityImage = value;
                OnPropertyChanged("HumidityImage");
            }
        }
        public string WindSpeedImage
        {
            get => _windSpeedImage;
            set
            {
                _windSpeedImage = value;
                OnPropertyChanged("WindSpeedImage");
            }
        }
        public string WindDirectionImage
        {
            get => _windDirectionImage;
            set
            {
                _windDirectionImage = value;
                OnPropertyChanged("WindDirectionImage");
            }
        }

        /// <summary>
        /// From here on, IsBlockData is the only notifying property. Setting any of the others
        /// after a view has bound raises no PropertyChanged.
        /// </summary>
        public string StateName { get; set; }
        public string PlaceName { get; set; }
        public string BlockAsdTab { get; set; }
        public string DistrictTab { get; set; }
        public string MinTemp { get; set; }
        public string MaxTemp { get; set; }
        public string WeatherType { get; set; }
        public string RainFall { get; set; }
        public string Humidity { get; set; }
        public string WindSpeed { get; set; }
        public string WindDirection { get; set; }
        public string Date { get; set; }
        /// <summary>
        /// A numeric angle kept next to the WindDirection text. The copy constructor takes it
        /// through an explicit cast from the source value.
        /// </summary>
        public double WindDirectionAngle { get; set; }
        public List<WarningAlert> WarningAlert { get; set; }

        public string WarningMessage { get; set; }
        public string ColorCode { get; set; }
        /// <summary>
        /// Thickness and Color are Xamarin.Forms layout and colour types, so this model depends on
        /// the UI framework.
        /// </summary>
        public Thickness AlertStackHeight { get; set; }
        public bool IsAlertExist { get; set; }
        public Color TextColor { get; set; }
        public bool IsGuideVisible { get; set; }
        public bool IsBlockData
        {
            get => _isBlockData;
            set
            {
                _isBlockData = value;
                OnPropertyChanged("IsBlockData");
            } 
        }
        public bool IsNoCropVisible { get; set; }
        public bool IsNoWeatherVisible { get; set; }
        public bool IsTabCropsVisible { get; set; }
        public bool IsCurrentLocation { get; set; }
        public bool IsDistrictDataAvailable { get; set; }

    }

    public partial class IBlockWiseDashboardModel : INotifyPropertyChanged
    {
        #region Constructors

        /// <summary>
        /// Leaves every property at its default: null references, zero IDs, false flags, and
        /// default Thickness and Color.
        /// </summary>
        public IBlockWiseDashboardModel()
        {
        }

        /// <summary>
        /// Copies weather readings, image paths, alerts, flags, IDs, names, crop lists and nested
        /// weather data from a DashboardModel. A null argument skips the whole body and leaves the
        /// instance as the parameterless constructor would.
        /// </summary>
        public IBlockWiseDashboardModel(DashboardModel tempData)
        {
            // Because of this check, each tempData?. access below always reaches the member, so
            // the null-conditional operator never short-circuits inside this block.
            if (tempData != null)
            {
                PlaceName = tempData?.PlaceName;
                Date = tempData?.Date;

                TextColor = tempData.TextColor;
                MinTemp = tempData?.MinTemp;
                MaxTemp = tempData?.MaxTemp;
                WeatherType = tempData?.WeatherType;
                // Assigning through notifying properties, such as RecCropName, the image paths,
                // IsBlockData, the crop lists and the weather data, raises PropertyChanged during
                // construction, before any handler can have subscribed.
                RecCropName = tempData?.RecCropName;

                RainFallImage = tempData?.RainFallImage;
                RainFall = tempData?.RainFall;
                Humidity = tempData?.Humidity;
                HumidityImage = tempData?.HumidityImage;

                WindSpeed = tempData?.WindSpeed;
                WindSpeedImage = tempData?.WindSpeedImage;
                WindDirection = tempData?.WindDirection;
                WindDirectionAngle = (double)tempData?.WindDirectionAngle;
                WindDirectionImage = tempData?.WindDirectionImage;

                AlertStackHeight = (Thickness)tempData?.AlertStackHeight;

                ColorCode = tempData?.ColorCode;
                WarningAlert = tempData?.WarningAlert;
                WarningMessage = tempData?.WarningMessage;
                IsNoCropVisible = (bool)(tempData?.IsNoCropVisible);
                IsBlockData = tempData.IsBlockData;
                
                IsNoWeatherVisible = (bool)(tempData?.IsNoWeatherVisible);
                IsDistrictDataAvailable =(bool)(tempData?.IsDistrictDataAvailable);
                IsAlertExist = (bool)(tempData?.IsAlertExist); 
         
               
                // Both the current and the Temp ID sets are copied as they are, so an instance
                // built here carries the same location identifiers as tempData.
                StateID = (int)(tempData?.StateID);
                DistrictID = (int)(tempData?.DistrictID);
                AsdID = (int)(tempData?.AsdID);
                BlockID =(int)( tempData?.BlockID);
                TempStateID = (int)(tempData?.TempStateID);
                TempAsdID = (int)(tempData?.TempAsdID);
                TempBlockID = (int)(tempData?.TempBlockID);
                TempDistrictID = (int)(tempData?.TempDistrictID);

                StateName = tempData.StateName;
                DistrictName = tempData.DistrictName;
                BlockName = tempData.BlockName;
                AsdName = tempData.AsdName;

                // ObservableCollection is a reference type, so this instance and tempData share
                // the same collection objects. Items added through one are seen through the other.
                BlockCrops = tempData.BlockCrops;
                DistrictCrops = tempData.DistrictCrops;
                Crops = tempData.Crops;

                DummyBlockWiseWeatherData = tempData.DummyBlockWiseWeatherData; 
                DistrictWiseWeatherData = tempData.DistrictWiseWeatherData;
            }
        }
        #endregion

        #region INotifyPropertyChanged Implementation
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name. With no argument the name is null, which by
        /// the INotifyPropertyChanged convention signals that every property may have changed.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName = null)
        {
            // The ?. skips the call when no handler is subscribed, so setters can raise before any
            // view has subscribed without throwing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
