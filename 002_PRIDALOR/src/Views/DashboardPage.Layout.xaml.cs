/*
 * Builds the dashboard page in code: a scroll view wraps a grid that layers a horizontal,
 * indicator-showing carousel over a hidden, centered no-data message. Carousel items come from a
 * template loader that is handed the page, the template and its containers.
 */
using CarouselView.FormsPlugin.Abstractions;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace PRIDALOR.Views
{
    public partial class DashboardPage : PRIDALOR.Views.BaseView.BasePage, INotifyPropertyChanged
    {
        private void InitializeComponent()
        {
            var scrollView = new ScrollView();
            var contentGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            dashBoardPage = this;
            if (StyleId == null)
                StyleId = "dashBoardPage";
            Title = TranslateKey("title1");
            BackgroundColor = (Color)LookupStaticResource("WhiteColor");

            carousel_view = new CarouselViewControl { StyleId = "carousel_view" };
            carousel_view.CurrentPageIndicatorTintColor = (Color)LookupStaticResource("DarkGreen");
            carousel_view.SetValue(CarouselViewControl.IndicatorsShapeProperty, IndicatorsShape.Square);
            carousel_view.IndicatorsTintColor = (Color)LookupStaticResource("GrayColor");
            carousel_view.SetValue(CarouselViewControl.OrientationProperty, CarouselViewOrientation.Horizontal);
            carousel_view.PositionSelected += Carousel_PositionSelected;
            carousel_view.SetValue(CarouselViewControl.ShowIndicatorsProperty, true);
            carousel_view.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);

            var templateLoader = new CardTemplateLoader { root = this };
            var itemTemplate = new DataTemplate(templateLoader.LoadDataTemplate);
            templateLoader.parentValues = new object[] { itemTemplate, carousel_view, contentGrid, scrollView, this };
            carousel_view.SetValue(CarouselViewControl.ItemTemplateProperty, itemTemplate);
            contentGrid.Children.Add(carousel_view);

            noDataLbl = new StackLayout
            {
                StyleId = "noDataLbl",
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false,
                VerticalOptions = LayoutOptions.Center
            };
            var noDataLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)LookupStaticResource("LightBlackRegular14"),
                Text = TranslateKey("nodatacur"),
                VerticalOptions = LayoutOptions.Center
            };
            noDataLbl.Children.Add(noDataLabel);
            contentGrid.Children.Add(noDataLbl);

            scrollView.Content = contentGrid;
            Content = scrollView;
        }

        private object LookupStaticResource(string key)
        {
            // A key in the page's own resources overrides the same key in the application's
            // resources.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            return Application.Current.Resources[key];
        }

        private static string TranslateKey(string key)
        {
            IMarkupExtension translation = new PRIDALOR.TranslateLanguage.TranslateExtension { Text = key };
            return (string)translation.ProvideValue(null);
        }

        private sealed partial class CardTemplateLoader
        {
            internal object[] parentValues;
            internal PRIDALOR.Views.DashboardPage root;

            public CardTemplateLoader()
            {
            }
        }
    }
}
