using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;

namespace PRIDALOR.Views
{
    public partial class ForecastView
    {
        // The named elements that ForecastView.Handlers' InitializeComponent builds.
        private ForecastView @this;
        private CarouselViewControl forecastCarousel;
        private readonly fd weatherList = new fd();

        private sealed partial class fc
        {
            internal ForecastView root;
            internal object[] parentValues;
        }

        /// <summary>
        /// Loader of one day tile in a page's forecast strip: the tile that the page's
        /// LoadDataTemplate describes.
        /// </summary>
        private sealed class fd
        {
            internal ForecastView root;
            internal object[] parentValues;
            internal DataTemplate DataTemplate;

            internal object LoadDataTemplate() => root.LoadDataTemplate().CreateContent();
        }
    }
}
