using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;

namespace PRIDALOR.Views
{
    public partial class ForecastView
    {
        // The named elements that ForecastView.Handlers' InitializeComponent builds.
        private ForecastView @this;
        private CarouselViewControl forecastCarousel;
        private readonly DayTemplateLoader weatherList = new DayTemplateLoader();

        private sealed partial class PageTemplateLoader
        {
            internal ForecastView root;
            internal object[] parentValues;
        }

        /// <summary>
        /// Loader of one day tile in a page's forecast strip: the tile that the page's
        /// LoadDataTemplate describes.
        /// </summary>
        private sealed class DayTemplateLoader
        {
            internal ForecastView root;
            internal object[] parentValues;
            internal DataTemplate DataTemplate;

            internal object LoadDataTemplate() => root.LoadDataTemplate().CreateContent();
        }
    }
}
