using PRIDALOR.Models;
using PRIDALOR.ViewModels.Shared;
using System.Collections.Generic;
using PRIDALOR.PCLUtils;
using PRIDALOR.Services.DataBase.DBInterfaces;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.WebAPI;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;


namespace PRIDALOR.ViewModels
{
    /// <summary>
    /// Backs the forecast screen: holds the weather collections, the selected item and the loading
    /// flags bound by the view.
    /// </summary>
    public class ForecastViewModel : BaseViewModel
    {
        #region Private Variables
        /// <summary>
        /// The weather template collections
        /// </summary>
        private ObservableCollection<WeatherTemplateCollection> _weatherTemplateCollections;

        /// <summary>
        /// The weather template
        /// </summary>
        private WeatherTemplateCollection _weatherTemplate;

        /// <summary>
        /// The weather data
        /// </summary>
        private ObjWeatherForecastList _weatherData;

        /// <summary>
        /// The location weather list
        /// </summary>
        private List<DashboardModel> LocationWeatherList = new List<DashboardModel>();

        /// <summary>
        /// The selected item
        /// </summary>
        private ObjWeatherForecastList _selectedItem;

        /// <summary>
        /// The weather collections
        /// </summary>
        private ObservableCollection<ObjWeatherForecastList> _weatherCollections;
        /// <summary>
        /// The is loading
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// The is loader running
        /// </summary>
        private bool _isLoaderRunning;
        /// <summary>
        /// The is loader indicator
        /// </summary>
        private bool _isLoaderIndicator;
        #endregion

        #region Properties


        /// <summary>
        /// Gets or sets the weather template collections.
        /// </summary>
        /// <value>
        /// The weather template collections.
        /// </value>
        public ObservableCollection<WeatherTemplateCollection> WeatherTemplateCollections
        {
            get { return _weatherTemplateCollections; }
            set
            {
                _weatherTemplateCollections = value;
                RaisePropertyChanged(() => WeatherTemplateCollections);
            }
        }


        /// <summary>
        /// Gets or sets the weather template.
        /// </summary>
        /// <value>
        /// The weather template.
        /// </value>
        public WeatherTemplateCollection WeatherTemplate
        {
            get { return _weatherTemplate; }
            set
            {
                _weatherTemplate = value;
                RaisePropertyChanged(() => WeatherTemplate);
            }
        }




        /// <summary>
        /// Gets or sets the weather data.
        /// </summary>
        /// <value>
        /// The weather data.
        /// </value>
        public ObjWeatherForecastList WeatherData
        {
            get { return _weatherData; }
            set
            {
                _weatherData = value;
                RaisePropertyChanged(() => WeatherData);
            }
        }
        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>
        /// The selected item.
        /// </value>
        public ObjWeatherForecastList SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }


        /// <summary>
        /// Gets or sets the weather collections.
        /// </summary>
        /// <value>
        /// The weather collections.
        /// </value>
        public ObservableCollection<ObjWeatherForecastList> WeatherCollections
        {
            get { return _weatherCollections; }
            set
            {
                _weatherCollections = value;
                RaisePropertyChanged(() => WeatherCollections);
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether this instance is loading.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is loading; otherwise, <c>false</c>.
        /// </value>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is loader running.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is loader running; otherwise, <c>false</c>.
        /// </value>
        public bool IsLoaderRunning
        {
            get { return _isLoaderRunning; }
            set
            {
                _isLoaderRunning = value;
                RaisePropertyChanged(() => IsLoaderRunning);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is loader indicator.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is loader indicator; otherwise, <c>false</c>.
        /// </value>
        public bool IsLoaderIndicator
        {
            get { return _isLoaderIndicator; }
            set
            {
                _isLoaderIndicator = value;
                RaisePropertyChanged(() => IsLoaderIndicator);
            }
        }


        #endregion
        #region Commands
        /// <summary>
        /// Gets the delete command allert.
        /// </summary>
        /// <value>
        /// The delete command allert.
        /// </value>
        public ICommand DeleteLocationCommand
        {
            get
            {
                // A new Command is built on every read of the property.
                return new Command<ObjWeatherForecastList>(
                    (deleteModel) =>
                    {
                        DeleteLocation(deleteModel);
                    });
            }
        }

        /// <summary>
        /// Does nothing, so DeleteLocationCommand on this screen has no effect.
        /// </summary>
        private async void DeleteLocation(ObjWeatherForecastList deleteModel)
        {

        }
        #endregion
    }
}
