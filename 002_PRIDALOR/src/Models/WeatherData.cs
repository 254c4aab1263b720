/*
 * Holds the bindable state of one weather view together with the plain data objects behind it.
 * WeatherTemplateCollection keeps load flags, labels, a forecast list and its selection, and
 * raises PropertyChanged from each setter so bound views refresh. WeatherLocationObject identifies
 * a location by ids and names. WeatherDataResponse carries a success flag, messages and three
 * forecast lists.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Forms;

namespace PRIDALOR.Models
{
    #region Weather Template Collection
    /// <summary>
    /// Each setter stores its value and then raises PropertyChanged with a literal name, even when
    /// the value is unchanged, so renaming a property means updating its string too.
    /// </summary>
    public class WeatherTemplateCollection : INotifyPropertyChanged
    {
        /// <summary>
        /// This is a plain auto-property, so assigning it raises no change notification and
        /// bindings to it will not see a replaced object.
        /// </summary>
        public WeatherLocationObject LocationObject { get; set; }

        /// <summary>
        /// These backing fields for the state flags all start false, unlike _isLoader below.
        /// </summary>
        private bool _isLoaded, _isLocationIconVisible, _isNoWeatherDataExist, _isAlertExist, _isWeatherDataExist;
        public bool IsLoaded
        {
            get { return _isLoaded; }
            set
            {
                _isLoaded = value;
                NotifyPropertyChanged("IsLoaded");
            }
        }

        /// <summary>
        /// It starts true, so a freshly created item reports loading before any data is assigned.
        /// </summary>
        private bool _isLoader = true;
        public bool IsLoader
        {
            get { return _isLoader; }
            set
            {
                _isLoader = value;
                NotifyPropertyChanged("IsLoader");
            }
        }

        public bool IsLocationIconVisible
        {
            get { return _isLocationIconVisible; }
            set
            {
                _isLocationIconVisible = value;
                NotifyPropertyChanged("IsLocationIconVisible");
            }
        }

        public bool IsNoWeatherDataExist
        {
            get { return _isNoWeatherDataExist; }
            set
            {
                _isNoWeatherDataExist = value;
                NotifyPropertyChanged("IsNoWeatherDataExist");
            }
        }

        public bool IsAlertExist
        {
            get { return _isAlertExist; }
            set
            {
                _isAlertExist = value;
                NotifyPropertyChanged("IsAlertExist");
            }
        }

        public bool IsWeatherDataExist
        {
            get { return _isWeatherDataExist; }
            set
            {
                _isWeatherDataExist = value;
                NotifyPropertyChanged("IsWeatherDataExist");
            }
        }

        /// <summary>
        /// The strings start null and the position starts at zero.
        /// </summary>
        private string _noDataLbl, _colorCode, _alertMsg;
        private int _indicatorsPosition = 0;
        public string NoDataLbl
        {
            get { return _noDataLbl; }
            set
            {
                _noDataLbl = value;
                NotifyPropertyChanged("NoDataLbl");
            }
        }


        /// <summary>
        /// The color code is kept as a string; nothing in this class parses or validates it.
        /// </summary>
        public string ColorCode
        {
            get { return _colorCode; }
            set
            {
                _colorCode = value;
                NotifyPropertyChanged("ColorCode");
            }
        }

        public string AlertMsg
        {
            get { return _alertMsg; }
            set
            {
                _alertMsg = value;
                NotifyPropertyChanged("AlertMsg");
            }
        }

        /// <summary>
        /// The value is stored as given, with no range check against IndicatorsSource.
        /// </summary>
        public int IndicatorsPosition
        {
            get { return _indicatorsPosition; }
            set
            {
                _indicatorsPosition = value;
                NotifyPropertyChanged("IndicatorsPosition");
            }
        }


        private string _locationName, _locationWithConstantName;
        public string LocationName
        {
            get { return _locationName; }
            set
            {
                _locationName = value;
                NotifyPropertyChanged("LocationName");
            }
        }

        public string LocationWithConstantName
        {
            get { return _locationWithConstantName; }
            set
            {
                _locationWithConstantName = value;
                NotifyPropertyChanged("LocationWithConstantName");
            }
        }
        
        /// <summary>
        /// Replacing the whole collection raises a notification here; adding or removing items
        /// relies on ObservableCollection's own change events.
        /// </summary>
        private ObservableCollection<ObjWeatherForecastList> _weathercollection;
        public ObservableCollection<ObjWeatherForecastList> Weathercollection
        {
            get { return _weathercollection; }
            set
            {
                _weathercollection = value;
                NotifyPropertyChanged("Weathercollection");
            }
        }

        /// <summary>
        /// Nothing checks that the selection belongs to Weathercollection, so any item or null can
        /// be assigned.
        /// </summary>
        private ObjWeatherForecastList _selectedItem;
        public ObjWeatherForecastList SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                NotifyPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// This holds items of this same class; nothing in the class itself fills or reads it.
        /// </summary>
        private ObservableCollection<WeatherTemplateCollection> _indicatorsSource;
        public ObservableCollection<WeatherTemplateCollection> IndicatorsSource
        {
            get { return _indicatorsSource; }
            set
            {
                _indicatorsSource = value;
                NotifyPropertyChanged("IndicatorsSource");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers the event is null and the call does nothing.
        /// </summary>
        void NotifyPropertyChanged(string PropertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }
    }

    /// <summary>
    /// A flat record identifying a location: numeric ids for StateID, DistrictID, BlockID and AsdID
    /// with matching names, a language tag, and a refresh time kept as a string.
    /// </summary>
    public class WeatherLocationObject
    {
        public int StateID { get; set; }
        public int DistrictID { get; set; }
        public int BlockID { get; set; }
        public int AsdID { get; set; }
        public bool IsQuickWeather { get; set; }
        public string LanguageType { get; set; }
        public string RefreshDateTime { get; set; }
        public string DistrictName { get; set; }
        public string BlockName { get; set; }
        public string LocationName { get; set; }
        public string AsdName { get; set; }
    }

    #region Response Data Classes
    /// <summary>
    /// Holds a success flag with separate success and error messages. The three forecast lists are
    /// independent and stay null until assigned, since nothing here initializes them.
    /// </summary>
    public class WeatherDataResponse
    {
        public bool IsSuccessful { get; set; }
        public string SuccessMessage { get; set; }
        public string ErrorMessage { get; set; }
        public List<ObjWeatherForecastList> ObjWeatherForecastNextList { get; set; }
        public List<ObjWeatherForecastList> ObjWeatherForecastPrevList { get; set; }
        public List<ObjWeatherForecastList> ObjWeatherForecastFinalList { get; set; }
    }
    #endregion

    #endregion
}
