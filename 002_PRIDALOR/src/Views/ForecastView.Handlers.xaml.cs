/*
 * Turns raw forecast rows into display rows for the forecast carousel and handles the page's user
 * events. GetWeatherData picks cloud, icon and text-colour values per row. It then builds a new
 * ObjWeatherForecastList with fallback text, appends it to
 * forecastViewModel.WeatherTemplate.Weathercollection and marks the first row selected. Carousel
 * swipes load a location page on demand, and row taps move the selection inside the matching
 * location page. The bottom popup passes the chosen state, district and block to
 * ParticularLocationApiCall, and InitializeComponent builds the layout in code, so
 * forecastCarousel exists only after it runs.
 */
using PRIDALOR.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using PRIDALOR.ViewModels;
using CarouselView.FormsPlugin.Abstractions;
using PRIDALOR.PCLUtils;
using PRIDALOR.Views.Controls;
using Rg.Plugins.Popup.Extensions;

namespace PRIDALOR.Views
{
    public partial class ForecastView : BaseView.BasePage
    {
        /// <summary>
        /// Appends rows rather than replacing the collection, so rows already in
        /// WeatherTemplate.Weathercollection stay. Any exception is logged and swallowed, including
        /// the one from selecting the first row when the collection is still empty.
        /// </summary>
        private void GetWeatherData(List<ObjWeatherForecastList> objWeathers)
        {
            // These two cloud-cover values switch a row to the white icon set and white text;
            // every other value gets the past-style icons and the dark blue text.
            int DetioratingSkyConditionStatus = 3;
            int SlightImprovementStatus = 4;

            // Declared outside the loop but set on every pass, so each row gets its own date.
            string date = "";
            
            try
            {
                foreach (var locationformat in objWeathers)
                {
                    if (locationformat.CloudCover.HasValue)
                    {
                        // Maps the cover value to a cloud image name. For example, 2 gives
                        // Mainly_Clear, 6 gives generally_cloudy, and 8 or any value outside 0 to
                        // 8 falls to the default Cloudy.
                        switch (locationformat.CloudCover.Value)
                        {
                            case 0:
                                locationformat.CloudImage = "Clearsky_new";
                                break;

                            case 1:
                            case 2:
                                locationformat.CloudImage = "Mainly_Clear";
                                break;

                            case 3:
                            case 4:
                                locationformat.CloudImage = "Partly_Cloudy";
                                break;

                            case 5:
                            case 6:
                            case 7:
                                locationformat.CloudImage = "generally_cloudy";
                                break;

                            case 8:
                            default:
                                locationformat.CloudImage = "Cloudy";
                                break;

                        }

                        // HasValue was checked above, so the nullable comparison is safe to read
                        // as a plain value test, and only 3 and 4 take this branch.
                        if (locationformat.CloudCover == DetioratingSkyConditionStatus || locationformat.CloudCover == SlightImprovementStatus)
                        {
                            locationformat.RainFallImage = "ic_rainfall";
                            locationformat.HumidityImage = "ic_humidity";
                            locationformat.WindSpeedImage = "ic_windspeed";
                            locationformat.WindDirectionImage = "wind_direction_wh";
                            locationformat.TempImage = "temp_wh";
                            locationformat.TextColor = Color.FromRgb(255, 255, 255);
                        }
                        else
                        {
                            locationformat.RainFallImage = "ic_pastRainfall";
                            locationformat.HumidityImage = "ic_pastHumidity";
                            locationformat.WindSpeedImage = "ic_pastWindSpeed";
                            locationformat.WindDirectionImage = "east";
                            locationformat.TempImage = "temp_blue";
                            locationformat.TextColor = Color.FromRgb(34, 60, 103);
                        }
                    }
                    else
                    {
                        // Rows without a cover value get the clear-sky image, with the same icons
                        // and colour as the non-matching branch above.
                        locationformat.CloudImage = "Clearsky_new";
                        locationformat.RainFallImage = "ic_pastRainfall";
                        locationformat.HumidityImage = "ic_pastHumidity";
                        locationformat.WindSpeedImage = "ic_pastWindSpeed";
                        locationformat.WindDirectionImage = "east";
                        locationformat.TempImage = "temp_blue";
                        locationformat.TextColor = Color.FromRgb(34, 60, 103);
                    }

                    // Prefers KisanDate_Lang and falls back to ForeCastDate_Lang when it is null
                    // or empty.
                    if (!string.IsNullOrEmpty(locationformat.KisanDate_Lang))
                    {
                        date = locationformat.KisanDate_Lang;
                    }
                    else
                    {
                        date = locationformat.ForeCastDate_Lang;
                    }

                    // The direction text from Utils fills WindDirection and is also the input for
                    // WindDirectionAngle, so the text and the angle come from the same value.
                    string direction = Utils.GetWindDirection((decimal)locationformat.WindDirections);
                    // Builds a new object instead of adding the source row, copying the images and
                    // colour set on it above. PlaceName takes BlockName, else AsdName, else
                    // DistrictName. MinTemp and MaxTemp trim trailing C and space characters, so
                    // "32 C" becomes "32", while the Degree variants keep the raw text. Humidity
                    // puts HumidityII before HumidityI, as in "80 / 45", and uses "--" for any
                    // missing part.
                    ObjWeatherForecastList weatherlocation = new ObjWeatherForecastList
                    {
                        StateID = locationformat.StateID,
                        WeatherForecastID = locationformat.WeatherForecastID,
                        PlaceName = string.IsNullOrEmpty(locationformat.BlockName) ? string.IsNullOrEmpty(locationformat.AsdName) ? locationformat.DistrictName : locationformat.AsdName : locationformat.BlockName,
                        MinTemp = !string.IsNullOrEmpty(locationformat.TempMin) ? locationformat.TempMin.TrimEnd(new char[] { 'C', ' ' }) : "--",
                        MaxTemp = !string.IsNullOrEmpty(locationformat.TempMax) ? locationformat.TempMax.TrimEnd(new char[] { 'C', ' ' }) : "--",
                        MinTempDegree = !string.IsNullOrEmpty(locationformat.TempMin) ? locationformat.TempMin : "--",
                        MaxTempDegree = !string.IsNullOrEmpty(locationformat.TempMax) ? locationformat.TempMax : "--",
                        Humidity = ("" + (!string.IsNullOrEmpty(locationformat.HumidityII) ? locationformat.HumidityII : "--") + " / " + (!string.IsNullOrEmpty(locationformat.HumidityI) ? locationformat.HumidityI : "--")),
                        WindSpeed = !string.IsNullOrEmpty(locationformat.WindSpeed) ? locationformat.WindSpeed : "--",
                        Rainfall = !string.IsNullOrEmpty(locationformat.Rainfall) ? locationformat.Rainfall : "--",
                        WeatherType = !string.IsNullOrEmpty(locationformat.Cloud) ? locationformat.Cloud : "--",
                        WindDirection = direction,
                        WindDirectionAngle = Utils.GetWindDirectionAngle(direction),
                        Date = date,
                        CloudImage = locationformat.CloudImage,
                        RainFallImage = locationformat.RainFallImage,
                        HumidityImage = locationformat.HumidityImage,
                        WindSpeedImage = locationformat.WindSpeedImage,
                        WindDirectionImage = locationformat.WindDirectionImage,
                        TempImage = locationformat.TempImage,
                        TextColor = locationformat.TextColor
                    };

                    // Warning data is shown only for current forecasts; past weather always gets
                    // the empty alert state.
                    if (!IsPastWeather)
                    {
                        weatherlocation.WarningAlert = locationformat.WarningAlert;
                        // The first alert supplies the colour. With two or more alerts, only the
                        // first two messages are joined by a newline, and any later ones are not
                        // shown.
                        if (weatherlocation.WarningAlert?.Count > 0)
                        {
                            weatherlocation.ColorCode = locationformat.WarningAlert[0].ColorCode;
                            weatherlocation.WarningMessage = weatherlocation.WarningAlert.Count > 1 ? (locationformat.WarningAlert[0].WarningMessage + "\n" + locationformat.WarningAlert[1]?.WarningMessage) : (locationformat.WarningAlert[0].WarningMessage ?? string.Empty);
                            weatherlocation.AlertStackHeight = new Thickness(5);
                            weatherlocation.IsAlertExist = true;
                        }
                        else
                        {
                            // The no-alert state is a white colour, an empty message, zero
                            // thickness and IsAlertExist false.
                            weatherlocation.ColorCode = "#ffffff";
                            weatherlocation.WarningMessage = string.Empty;
                            weatherlocation.AlertStackHeight = new Thickness(0);
                            weatherlocation.IsAlertExist = false;
                        }

                    }
                    else
                    {
                        weatherlocation.ColorCode = "#ffffff";
                        weatherlocation.WarningMessage = string.Empty;
                        weatherlocation.AlertStackHeight = new Thickness(0);
                        weatherlocation.IsAlertExist = false;
                    }

                    forecastViewModel.WeatherTemplate.Weathercollection.Add(weatherlocation);
                }

                // Clears every selection flag, then marks the first row and makes it the selected
                // item on both the template and the view model.
                forecastViewModel.WeatherTemplate.Weathercollection.ForEach(a => a.IsSelectedItem = false);
                var objWeatherForecastCollection = forecastViewModel.WeatherTemplate.Weathercollection;
                forecastViewModel.WeatherTemplate.Weathercollection = objWeatherForecastCollection;
                forecastViewModel.WeatherTemplate.Weathercollection[0].IsSelectedItem = true;
                forecastViewModel.WeatherTemplate.SelectedItem = forecastViewModel.WeatherTemplate.Weathercollection[0];
                forecastViewModel.SelectedItem = forecastViewModel.WeatherTemplate.Weathercollection[0];
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }

        private async void ForecastCarousel_PositionSelected(object sender, PositionSelectedEventArgs e)
        {
            try
            {
                // Does nothing until the view is loaded and at least one location page exists;
                // e.NewValue is used directly as the index into WeatherTemplateCollections.
                if (IsViewLoaded && forecastViewModel.WeatherTemplateCollections.Count > 0)
                {
                    var collection = forecastViewModel.WeatherTemplateCollections[e.NewValue];
                    // Only pages whose IsLoaded is false are passed to LoadData, so returning to a
                    // loaded page does not load it again.
                    if (collection != null && !collection.IsLoaded)
                    {
                        await LoadData(collection);
                    }
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }

        private void WeatherRecognizer_Tapped(ObjWeatherForecastList objWeatherForecastList)
        {
            var cordinates = APIConstants.CurrenLocationPosition;
            if (objWeatherForecastList != null)
            {
                // Matches the tapped row's place name against the page's LocationName, or else the
                // LocationObject name, both upper-cased.
                var locationWeather = forecastViewModel.WeatherTemplateCollections.FirstOrDefault(a => string.Equals((!string.IsNullOrEmpty(a?.LocationName) ? a?.LocationName : a?.LocationObject?.LocationName)?.ToUpper(), objWeatherForecastList?.PlaceName?.ToUpper()));
                // The tapped row is applied only when a location page matches; otherwise the tap
                // has no effect.
                if (locationWeather != null)
                {
                    locationWeather.SelectedItem = objWeatherForecastList;

                    // Clears every flag in that page, then flags the row whose Date text equals
                    // the tapped row's Date.
                    locationWeather.Weathercollection.ForEach(a => a.IsSelectedItem = false);
                    locationWeather.Weathercollection.FirstOrDefault(a => string.Equals(a?.Date, objWeatherForecastList?.Date)).IsSelectedItem = true;

                }
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The popup gets 1 for past weather and 2 otherwise; the chosen item comes back
            // through OnDataSelected.
            int popupTypeFlag = IsPastWeather ? 1 : 2;
            await this.Navigation.PushPopupAsync(new PopUpPageFromBottom(3, OnDataSelected, popupTypeFlag));
        }

        private async void OnDataSelected(PopupItem obj)
        {
            // An IsPast value of 1 is passed on as the national flag, and the IDs are cast to int
            // for the call.
            bool isNational = obj.IsPast == 1;
            ParticularLocationApiCall((int)obj.StateID, (int)obj.DistrictID, (int)obj.BlockID, isNational);
        }

        protected override bool OnBackButtonPressed()
        {
            // While the popup flag is set, a back press only clears it, and returning true keeps
            // the page open; the next press goes to the base handling.
            if (APIConstants.IsPopupHWBTN)
            {
                APIConstants.IsPopupHWBTN = false;
                return true;
            }
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Builds the layout in code. It registers the page under the name "this" in a new name
        /// scope, sets the white background from app resources and places a single carousel in row
        /// 0 of a grid. Each carousel item is created through PageTemplateLoader with this page as
        /// its root.
        /// </summary>
        private void InitializeComponent()
        {
            this.@this = this;
            INameScope nameScope = new NameScope(); NameScope.SetNameScope(this, nameScope); nameScope.RegisterName("this", this);
            BackgroundColor = (Color)Application.Current.Resources["WhiteColor"];

            var grid = new Grid
            {
                Margin = new Thickness(0, 0),
                Padding = new Thickness(0, 0)
            };

            forecastCarousel = new CarouselViewControl
            {
                Margin = new Thickness(0),
                BackgroundColor = Color.Transparent,
                CurrentPageIndicatorTintColor = (Color)Application.Current.Resources["DarkGreen"],
                IndicatorsShape = IndicatorsShape.Square,
                IndicatorsTintColor = (Color)Application.Current.Resources["GrayColor"],
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(new PageTemplateLoader { root = this, parentValues = new object[] { this } }.LoadDataTemplate)
            };
            Grid.SetRow(forecastCarousel, 0);

            grid.Children.Add(forecastCarousel);
            Content = grid;
        }
    }
}
