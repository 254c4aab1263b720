/*
 * Builds in code the forecast page's template: a three-row grid with a tappable location header, a
 * sideways-scrolling strip of days, and a details panel for the selected day, with a cloud image
 * behind it and a no-data message. Every value shown comes from bindings on the binding context
 * (Weathercollection, SelectedItem.*, IsNoWeatherDataExist), so the loader keeps no forecast data
 * of its own. Styles and colours are looked up on the root page first and then on the application,
 * and fixed captions are translated once while the tree is built. The day strip gets its own
 * DayTemplateLoader, which is handed root and a chain of parent objects. A few inner labels are
 * registered by name in a scope attached to the returned grid.
 */
using PRIDALOR.Models;
using PRIDALOR.TranslateLanguage;
using AiForms.Layouts;
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views
{
    public partial class ForecastView : global::PRIDALOR.Views.BaseView.BasePage
    {
        private sealed partial class PageTemplateLoader
        {
            /// <summary>
            /// Each call builds a new control tree and name scope and returns its root grid;
            /// nothing is cached, so controls are never shared between two uses of the template.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Row 0 is the location header. Row 1 holds both the day strip and the no-data
                // message. Row 2 holds both the cloud image and the details scroll. All three rows
                // size to their content.
                var grid = new Grid
                {
                    Padding = new Thickness(0),
                    RowSpacing = 0,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };
                // The scope is attached to the grid so the names registered near the end of this
                // method can be resolved from this instance's own tree.
                var nameScope = new NameScope();
                NameScope.SetNameScope(grid, nameScope);

                // Location header
                var locationName = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("PrimaryRegular14"),
                    VerticalOptions = LayoutOptions.Center
                };
                locationName.SetBinding(Label.TextProperty, "LocationWithConstantName");

                var locationIcon = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 25d,
                    Source = "ic_primaryDropDown",
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 25d
                };
                locationIcon.SetBinding(VisualElement.IsVisibleProperty, "IsLocationIconVisible");

                var locationTap = new TapGestureRecognizer();
                // The handler belongs to the root page, so a tap in the header is handled by the
                // page.
                locationTap.Tapped += root.TapGestureRecognizer_Tapped;

                var locationStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children = { locationName, locationIcon }
                };
                // The recognizer sits on the stack rather than on the label, so a tap on either
                // the name or the drop-down icon raises the same event.
                locationStack.GestureRecognizers.Add(locationTap);

                var locationFrame = new Frame
                {
                    Margin = new Thickness(0d, 0d, 0d, 0d),
                    Padding = new Thickness(0d, 8d),
                    BackgroundColor = (Color)FindResource("DarkGreenGray"),
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Content = locationStack
                };
                Grid.SetRow(locationFrame, 0);

                // Forecast days strip
                var weatherStack = new RepeatableStack
                {
                    Padding = new Thickness(0d, 10d),
                    BackgroundColor = (Color)FindResource("MilebexGreen"),
                    HeightRequest = 140d,
                    MinimumHeightRequest = 110d,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                weatherStack.SetBinding(RepeatableStack.ItemsSourceProperty, "Weathercollection");

                var weatherScroll = new ScrollView
                {
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                    Orientation = ScrollOrientation.Horizontal
                };
                Grid.SetRow(weatherScroll, 1);

                // The day loader shares the page's root, so its own resource lookups and handlers
                // go to the same page.
                var itemLoader = new DayTemplateLoader { root = root };
                // Only the delegate is passed here; the day loader runs when the strip builds each
                // item, after parentValues has been assigned on the next line.
                var itemTemplate = new DataTemplate(itemLoader.LoadDataTemplate);
                // The day loader's parent chain lists the innermost objects first: the template,
                // the strip, its scroll view and this grid, followed by this loader's own
                // parentValues.
                itemLoader.parentValues = new object[] { itemTemplate, weatherStack, weatherScroll, grid }.Concat(parentValues).ToArray();
                weatherStack.SetValue(RepeatableStack.ItemTemplateProperty, itemTemplate);
                // The scroll view is horizontal with its bar hidden, so a strip wider than the
                // screen can be swiped sideways.
                weatherScroll.Content = weatherStack;

                // Cloud background
                var cloudImage = new Image
                {
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                cloudImage.SetBinding(Image.SourceProperty, "SelectedItem.CloudImage");

                var cloudStack = new StackLayout
                {
                    Margin = new Thickness(0d),
                    Padding = new Thickness(0d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = { cloudImage }
                };
                // The image is placed in row 2 like the details scroll. Because it is added to the
                // grid earlier, it is drawn behind the details.
                Grid.SetRow(cloudStack, 2);
                Grid.SetRowSpan(cloudStack, 3);

                // Selected day details
                var dateLabel = new Label
                {
                    LineBreakMode = LineBreakMode.NoWrap,
                    Style = (Style)FindResource("DarkGreenRegular16")
                };
                // Text colour is taken from the selected item, so the date, the separator and
                // every caption and value change colour together when another day is selected.
                dateLabel.SetBinding(Label.TextProperty, "SelectedItem.Date");
                dateLabel.SetBinding(Label.TextColorProperty, "SelectedItem.TextColor");

                var separator = new BoxView
                {
                    HeightRequest = 1d,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                separator.SetBinding(VisualElement.BackgroundColorProperty, "SelectedItem.TextColor");

                var weatherTypeLabel = new Label
                {
                    Margin = new Thickness(10d, 10d, 0d, 0d),
                    LineBreakMode = LineBreakMode.NoWrap,
                    Style = (Style)FindResource("BlueRegular18")
                };
                weatherTypeLabel.SetBinding(Label.TextProperty, "SelectedItem.WeatherType");
                weatherTypeLabel.SetBinding(Label.TextColorProperty, "SelectedItem.TextColor");

                var tempImage = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 25d,
                    WidthRequest = 25d
                };
                tempImage.SetBinding(Image.SourceProperty, "SelectedItem.TempImage");

                // The caption text is set once, when the tree is built, and is not bound. A
                // language change after that does not alter it.
                var tempCaption = new Label
                {
                    Style = (Style)FindResource("BlueRegular16"),
                    Text = Translate("TemperL")
                };
                tempCaption.SetBinding(Label.TextColorProperty, "SelectedItem.TextColor");
                // The caption goes in row 0 and column 1. tempImage has no row or column set, so
                // it stays in cell (0,0) to the left of the caption.
                Grid.SetRow(tempCaption, 0);
                Grid.SetColumn(tempCaption, 1);

                // Only these two spans are bound; the others are fixed text. For example, with
                // MinTempDegree "12°" and MaxTempDegree "20°" the label reads the translated
                // "min", then " 12° | ", then the translated "max" and " 20°".
                var minTempSpan = new Span();
                minTempSpan.SetBinding(Span.TextProperty, "SelectedItem.MinTempDegree");
                var maxTempSpan = new Span();
                maxTempSpan.SetBinding(Span.TextProperty, "SelectedItem.MaxTempDegree");

                var minMaxLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = (Style)FindResource("BlueMedium16"),
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span { Text = Translate("min") },
                            new Span { Text = " " },
                            minTempSpan,
                            new Span { Text = " | " },
                            new Span { Text = Translate("max") },
                            new Span { Text = " " },
                            maxTempSpan
                        }
                    }
                };
                // None of the spans sets its own colour, so this bound label colour applies to the
                // whole min/max line.
                minMaxLabel.SetBinding(Label.TextColorProperty, "SelectedItem.TextColor");
                Grid.SetRow(minMaxLabel, 1);
                Grid.SetColumn(minMaxLabel, 1);

                var temperatureCell = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    Children = { tempImage, tempCaption, minMaxLabel }
                };

                // This wrapper grid exists only to add a top margin of 20 above the temperature
                // cell.
                var temperatureRow = new Grid
                {
                    Margin = new Thickness(0d, 20d, 0d, 0d),
                    Children = { temperatureCell }
                };

                // The icon output is discarded. The value label is kept so it can be registered by
                // name later.
                var rainfallCell = CreateDetailCell("SelectedItem.RainFallImage", "rainfallL", "SelectedItem.Rainfall", out _, out var rainfallLabel);
                var windSpeedCell = CreateDetailCell("SelectedItem.WindSpeedImage", "windspeedL", "SelectedItem.WindSpeed", out _, out var windSpeedLabel);
                // The right-hand cell gets a right margin of 16, so its content stays clear of the
                // screen edge.
                windSpeedCell.Margin = new Thickness(0d, 0d, 16d, 0d);
                Grid.SetColumn(windSpeedCell, 1);

                // Two equal star columns split the width in half, one cell per column.
                var rainAndWindRow = new Grid
                {
                    Margin = new Thickness(0d, 30d, 0d, 0d),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    Children = { rainfallCell, windSpeedCell }
                };

                var humidityCell = CreateDetailCell("SelectedItem.HumidityImage", "humiidityL", "SelectedItem.Humidity", out _, out var humidityLabel);
                var windDirectionCell = CreateDetailCell("SelectedItem.WindDirectionImage", "wdirectionL", "SelectedItem.WindDirection", out var windDirectionIcon, out var windDirectionLabel);
                // Only the wind-direction icon also has its rotation bound. Rotation is in degrees
                // clockwise, so an angle of 90 turns the arrow a quarter turn to the right.
                windDirectionIcon.SetBinding(VisualElement.RotationProperty, "SelectedItem.WindDirectionAngle");
                windDirectionCell.Margin = new Thickness(0d, 0d, 16d, 0d);
                Grid.SetColumn(windDirectionCell, 1);

                var humidityAndDirectionRow = new Grid
                {
                    Margin = new Thickness(0d, 30d, 0d, 0d),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    Children = { humidityCell, windDirectionCell }
                };

                var detailRows = new StackLayout
                {
                    Margin = new Thickness(5d, 0d, 0d, 0d),
                    Children = { temperatureRow, rainAndWindRow, humidityAndDirectionRow }
                };

                // The trigger is bound to the element named "this" in the root page's scope, not
                // to the binding context. When IsNoWeatherDataExist there matches "True", the
                // details stack is hidden.
                var noDataTrigger = new DataTrigger(typeof(StackLayout))
                {
                    Binding = new Binding("IsNoWeatherDataExist", source: root.FindByName("this")),
                    Value = "True"
                };
                noDataTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });

                // Padding is 16 on the left and right and 20 on the top and bottom; the date and
                // separator sit above the detail rows.
                var detailsStack = new StackLayout
                {
                    Padding = new Thickness(16d, 20d),
                    Children = { dateLabel, separator, weatherTypeLabel, detailRows }
                };
                detailsStack.Triggers.Add(noDataTrigger);
                Grid.SetRow(detailsStack, 0);

                // A transparent 20-unit box is drawn at the bottom of the details area.
                var bottomSpacer = new BoxView
                {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 20d,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End
                };

                // The spacer stack shares the single auto row of detailsGrid with the details
                // stack and is aligned to the row's end, so the two overlap.
                var spacerStack = new StackLayout
                {
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Children = { bottomSpacer }
                };
                Grid.SetRow(spacerStack, 0);

                var detailsGrid = new Grid
                {
                    RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                    Children = { detailsStack, spacerStack }
                };

                // The scroll view lets the details scroll up and down when they are taller than
                // the space left in row 2.
                var detailsScroll = new ScrollView { Content = detailsGrid };
                Grid.SetRow(detailsScroll, 2);

                // No data message
                var noDataLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Style = (Style)FindResource("WhiteRegular12"),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The message appears only when IsNoWeatherDataExist is true. It sits in row 1,
                // over the day strip.
                noDataLabel.SetBinding(Label.TextProperty, "NoDataLbl");

                var noDataStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = { noDataLabel }
                };
                noDataStack.SetBinding(VisualElement.IsVisibleProperty, "IsNoWeatherDataExist");
                Grid.SetRow(noDataStack, 1);

                // Only these seven controls can be found by name in this template. Each name is
                // used once, which matters because registering a name twice in one scope throws.
                RegisterName(nameScope, "locationName", locationName);
                RegisterName(nameScope, "locationIcon", locationIcon);
                RegisterName(nameScope, "minMaxLbl", minMaxLabel);
                RegisterName(nameScope, "Rainfall", rainfallLabel);
                RegisterName(nameScope, "Air", windSpeedLabel);
                RegisterName(nameScope, "X_Humidity", humidityLabel);
                RegisterName(nameScope, "X_direction", windDirectionLabel);

                // The order of adding sets the drawing order within a shared cell. The cloud is
                // added before the details, so it is drawn behind them, and the no-data message is
                // drawn over the day strip.
                grid.Children.Add(locationFrame);
                grid.Children.Add(weatherScroll);
                grid.Children.Add(cloudStack);
                grid.Children.Add(detailsScroll);
                grid.Children.Add(noDataStack);
                return grid;
            }

            /// <summary>
            /// Builds a 2×2 cell: the icon in (0,0) because it keeps the default row and column,
            /// the translated caption in (0,1) and the bound value in (1,1). The icon and value
            /// label are returned through out parameters so callers can add bindings (such as the
            /// rotation) or register names.
            /// </summary>
            private Grid CreateDetailCell(string imagePath, string captionKey, string valuePath, out Image icon, out Label valueLabel)
            {
                icon = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 25d,
                    WidthRequest = 25d
                };
                // imagePath and valuePath are binding paths relative to the binding context, for
                // example "SelectedItem.Rainfall", not literal image or text values.
                icon.SetBinding(Image.SourceProperty, imagePath);

                var caption = new Label
                {
                    Style = (Style)FindResource("BlueRegular16"),
                    Text = Translate(captionKey)
                };
                caption.SetBinding(Label.TextColorProperty, "SelectedItem.TextColor");
                Grid.SetRow(caption, 0);
                Grid.SetColumn(caption, 1);

                valueLabel = new Label
                {
                    Style = (Style)FindResource("BlueMedium16")
                };
                valueLabel.SetBinding(Label.TextProperty, valuePath);
                valueLabel.SetBinding(Label.TextColorProperty, "SelectedItem.TextColor");
                Grid.SetRow(valueLabel, 1);
                Grid.SetColumn(valueLabel, 1);

                return new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    Children = { icon, caption, valueLabel }
                };
            }

            /// <summary>
            /// Looks up a key in the root page's resources first, then in the application's
            /// resources. The application dictionary's indexer throws KeyNotFoundException if the
            /// key is in neither. Callers cast the result to Style or Color, so a resource of the
            /// wrong type throws InvalidCastException.
            /// </summary>
            private object FindResource(string key)
            {
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
                return Application.Current.Resources[key];
            }

            private static string Translate(string key)
            {
                // The extension is given no service provider, and its result is cast to string.
                return (string)new TranslateExtension { Text = key }.ProvideValue(null);
            }

            /// <summary>
            /// Registers the element in the template's scope. It also copies the name into StyleId,
            /// but only when StyleId is still null, so a StyleId that is already set is kept.
            /// </summary>
            private static void RegisterName(INameScope nameScope, string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                {
                    element.StyleId = name;
                }
            }
        }
    }
}
