/*
 * Builds, in code, the view for one card of the dashboard carousel. LoadDataTemplate stacks the
 * place name, a district/block tab pair, a warning banner, a weather block with a no-weather
 * fallback, and the crop advisory list with its fallback texts. All of these bind by path to the
 * card's binding context. Helpers make the repeated pieces: styled labels, icon-and-text rows, and
 * tap recognizers whose command comes from the page and whose parameter is the card. Another
 * helper adds data triggers that hide a view while a flag is true. Styles and colours are read
 * once, when the card is built, from the page's static resources.
 */
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;

namespace PRIDALOR.Views
{
    public partial class DashboardPage
    {
        // The named elements that DashboardPage.Layout's InitializeComponent builds.
        private DashboardPage dashBoardPage;
        private CarouselViewControl carousel_view;
        private StackLayout noDataLbl;

        private sealed partial class CardTemplateLoader
        {
            /// <summary>
            /// One location card of the carousel; its binding context is a DashboardModel.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The bindings here give paths only, so they resolve against whichever card the
                // carousel gives this template.
                var placeName = new Label { HorizontalTextAlignment = TextAlignment.Center, Style = Resource("DarkGreenMedium18") };
                placeName.SetBinding(Label.TextProperty, "PlaceName");

                // Passing false means the district tab's trigger fires when IsTabCropsVisible is
                // false, so the two tabs are never highlighted together.
                var districtTab = Tab("DistrictTab", "DistrictTappedCommand", false);
                var blockTab = Tab("BlockAsdTab", "BlockTappedCommand", true);
                // Only the block tab needs a column; the district tab stays in the default column
                // 0.
                Grid.SetColumn(blockTab, 1);
                var tabs = new Grid { ColumnSpacing = 0, ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition() }, Children = { districtTab, blockTab } };

                // Warning banner
                var warning = new Label { Style = Resource("WhiteRegular14") };
                warning.SetBinding(Label.TextProperty, "WarningMessage");
                var warningStack = new StackLayout { Children = { warning } };
                // The banner shows only while IsAlertExist is true, and its colour and padding
                // come from the card as well.
                warningStack.SetBinding(VisualElement.IsVisibleProperty, "IsAlertExist");
                warningStack.SetBinding(VisualElement.BackgroundColorProperty, "ColorCode");
                warningStack.SetBinding(Xamarin.Forms.Layout.PaddingProperty, "AlertStackHeight");

                // Weather of the place; a tap opens the forecast
                var date = TextLabel("Date", "DarkGreenRegular16");
                var weatherType = TextLabel("WeatherType", "BlueRegular18");
                var minMax = new Label { Style = Resource("BlueMedium16") };
                var minSpan = new Span();
                minSpan.SetBinding(Span.TextProperty, "MinTemp");
                var maxSpan = new Span();
                maxSpan.SetBinding(Span.TextProperty, "MaxTemp");
                // The words from TranslateKey are fixed when the card is built; only the two
                // numbers follow bindings. With MinTemp 21 and MaxTemp 33 the line reads the word
                // for min, 21, a bar, the word for max, then 33.
                minMax.FormattedText = new FormattedString { Spans = { new Span { Text = TranslateKey("min") + " " }, minSpan, new Span { Text = " | " + TranslateKey("max") + " " }, maxSpan } };
                // The colour is bound on the label, not on the spans, and the spans take the
                // label's colour.
                minMax.SetBinding(Label.TextColorProperty, "TextColor");
                var windDirection = Detail("WindDirectionImage", "WindDirection");
                ((StackLayout)windDirection).Children[0].SetBinding(VisualElement.RotationProperty, "WindDirectionAngle");
                // The temperature row passes a null path and the ready-made minMax label, so
                // Detail uses that label instead of making a new one.
                var weatherStack = new StackLayout
                {
                    Padding = new Thickness(16, 10),
                    Children =
                    {
                        date, weatherType, Detail("TempImage", null, minMax), Detail("RainFallImage", "RainFall"),
                        Detail("WindSpeedImage", "WindSpeed"), Detail("HumidityImage", "Humidity"), windDirection
                    }
                };
                var cloudImage = new Image { Aspect = Aspect.AspectFill };
                cloudImage.SetBinding(Image.SourceProperty, "CloudImage");
                var weatherGrid = new Grid { Children = { cloudImage, weatherStack } };
                var forecastTap = new TapGestureRecognizer();
                // A tap anywhere on the weather block raises the page's handler directly, not
                // through a command. The sender is the grid, whose binding context is the card.
                forecastTap.Tapped += root.ForecastRecognizer_Tapped;
                weatherGrid.GestureRecognizers.Add(forecastTap);
                // The weather grid and noWeather read the same flag, so exactly one of them is
                // visible at a time.
                Hidden(weatherGrid, "IsNoWeatherVisible");
                var noWeather = new Label { HorizontalOptions = LayoutOptions.Center, Style = Resource("LightBlackRegular14"), Text = TranslateKey("weather_not") };
                noWeather.SetBinding(VisualElement.IsVisibleProperty, "IsNoWeatherVisible");

                // The place's crop advisories
                var cropsTitle = new Label { Margin = new Thickness(16, 0), Style = Resource("DarkGreenMedium14"), Text = TranslateKey("reccropadv") };
                // Rows come from CropCell. The height is fixed at 300, so a long list scrolls
                // inside the card.
                var crops = new ListView { HasUnevenRows = true, HeightRequest = 300, ItemTemplate = new DataTemplate(CropCell) };
                crops.SetBinding(ListView.ItemsSourceProperty, "Crops");
                // Selection is handled by the page's handler, subscribed once for each card that
                // is built.
                crops.ItemSelected += root.lv_RecAdvisoryList_ItemSelected;
                Hidden(crops, "IsNoCropVisible");
                var noCrops = new Label { HorizontalOptions = LayoutOptions.Center, Style = Resource("LightBlackRegular14"), Text = TranslateKey("nocrpadvloc") };
                noCrops.SetBinding(VisualElement.IsVisibleProperty, "IsNoCropVisible");
                var districtCrops = new Label { HorizontalOptions = LayoutOptions.Center, Style = Resource("PrimaryRegular14"), Text = TranslateKey("gotoDistrictCrops") };
                // Shown only while IsDistrictDataAvailable is true. It runs the same
                // DistrictTappedCommand as the district tab.
                districtCrops.SetBinding(VisualElement.IsVisibleProperty, "IsDistrictDataAvailable");
                districtCrops.GestureRecognizers.Add(Command("DistrictTappedCommand"));

                return new StackLayout
                {
                    Spacing = 8,
                    Children = { placeName, tabs, warningStack, weatherGrid, noWeather, cropsTitle, crops, noCrops, districtCrops }
                };
            }

            /// <summary>
            /// The DataTemplate calls this once per row, so these bindings resolve against the crop
            /// item, not the card.
            /// </summary>
            private object CropCell()
            {
                var icon = new Image { HeightRequest = 40, WidthRequest = 40 };
                icon.SetBinding(Image.SourceProperty, "CCImg");
                var title = TextLabel("Title", "DarkGreenMedium14");
                var category = TextLabel("Category", "LightBlackRegular14");
                var date = TextLabel("CreatedDate", "LightGrayRegular12");
                return new ViewCell
                {
                    View = new StackLayout
                    {
                        Padding = new Thickness(16, 6),
                        Orientation = StackOrientation.Horizontal,
                        Children = { icon, new StackLayout { Spacing = 2, Children = { title, category, date } } }
                    }
                };
            }

            // A tab label whose tap runs the page's command with the card; the selected tab is
            // the block tab while IsTabCropsVisible is true.
            private View Tab(string textPath, string command, bool isBlockTab)
            {
                var label = new Label { HorizontalTextAlignment = TextAlignment.Center, Padding = new Thickness(0, 8), Style = Resource("DarkGreenRegular14") };
                label.SetBinding(Label.TextProperty, textPath);
                // The setters apply while the bound flag equals isBlockTab and are undone when it
                // changes.
                var selected = new DataTrigger(typeof(Label)) { Binding = new Binding("IsTabCropsVisible"), Value = isBlockTab };
                selected.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Resource<Color>("DarkGreen") });
                selected.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Resource<Color>("WhiteColor") });
                label.Triggers.Add(selected);
                label.GestureRecognizers.Add(Command(command));
                return label;
            }

            private TapGestureRecognizer Command(string command)
            {
                var tap = new TapGestureRecognizer();
                // The command is bound with root, the page, as its source, so it is looked up on
                // the page.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(command, source: root));
                // The "." binding passes the card's own binding context as the command's
                // parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                return tap;
            }

            /// <summary>
            /// When text is given, textPath is ignored. Otherwise a BlueMedium16 label bound to
            /// textPath is made.
            /// </summary>
            private View Detail(string imagePath, string textPath, Label text = null)
            {
                var image = new Image { HeightRequest = 25, WidthRequest = 25 };
                image.SetBinding(Image.SourceProperty, imagePath);
                return new StackLayout { Orientation = StackOrientation.Horizontal, Children = { image, text ?? TextLabel(textPath, "BlueMedium16") } };
            }

            private Label TextLabel(string path, string style)
            {
                var label = new Label { Style = Resource(style) };
                label.SetBinding(Label.TextProperty, path);
                // Only "Blue…" styles and DarkGreenRegular16 take TextColor from the card. For
                // example, Date and WeatherType do, but CropCell's Title in DarkGreenMedium14 does
                // not.
                if (style.StartsWith("Blue") || style == "DarkGreenRegular16")
                    label.SetBinding(Label.TextColorProperty, "TextColor");
                return label;
            }

            private static void Hidden(View view, string flag)
            {
                // The trigger's target type comes from the view itself. While the flag is true the
                // view is hidden, and the setter is undone when the flag turns false.
                var trigger = new DataTrigger(view.GetType()) { Binding = new Binding(flag), Value = true };
                trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                view.Triggers.Add(trigger);
            }

            private Style Resource(string key) => Resource<Style>(key);

            /// <summary>
            /// The unchecked cast runs while the card is built, so a resource of the wrong type
            /// throws at that point.
            /// </summary>
            private T Resource<T>(string key) => (T)root.LookupStaticResource(key);
        }
    }
}
