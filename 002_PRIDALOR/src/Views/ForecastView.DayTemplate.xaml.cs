/*
 * Builds, in code, the item template for the page's `weatherList`: one rounded frame per forecast
 * day, showing its date, minimum and maximum temperature and a fixed weather icon.
 * `LoadDataTemplate` installs the template on the list and returns it. The template's factory runs
 * once per item, so every resource lookup through `FindResource` and every binding is created
 * again for each day. Selection is shown by triggers on each item's `IsSelectedItem` value and by
 * a "Selected" visual state. That state reaches the labels by name through a name scope registered
 * on the root grid.
 */
using PRIDALOR.Models;
using PRIDALOR.TranslateLanguage;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using PRIDALOR.ViewModels;

namespace PRIDALOR.Views
{
    public partial class ForecastView :BaseView.BasePage
	{

        public ForecastView ()
		{
			// `weatherList` is created here, so `LoadDataTemplate` can only run after this call.
			InitializeComponent ();
		}

        /// <summary>
        /// Looks in the page's own resources first and falls back to the application's dictionary
        /// through its indexer. A key found in neither place is not caught here.
        /// </summary>
        object FindResource(string key) =>
            Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];

        /// <summary>
        /// Assigning to `weatherList.DataTemplate` inside the expression both installs the template
        /// and returns the same instance to the caller.
        /// </summary>
        public DataTemplate LoadDataTemplate() =>
        (weatherList.DataTemplate = new DataTemplate(() =>
        {
            // Each label carries its own copy of the same trigger, because a trigger object
            // belongs to one element. When `IsSelectedItem` matches "True", the trigger switches
            // the text to DarkGreen; when the value changes back, the style's colour returns.
            var weatherDay = new Label()
            {
                HorizontalOptions = LayoutOptions.Center,
                LineBreakMode  =  LineBreakMode.TailTruncation,
                Style = (Style)FindResource("WhiteRegular12"),
                StyleId = "weatherDay",
                Triggers = {
                             new DataTrigger (typeof(Label)) {
                             Binding = new Binding ("IsSelectedItem"),
                             Value = "True",
                             Setters =
                                    {
                                        new Setter {
                                            Property = Label.TextColorProperty,
                                            Value = (Color)FindResource("DarkGreen")
                                        }
                                   }
                                 }
                            },
            };
            // These paths resolve against the item's BindingContext, which is the forecast entry
            // for this row.
            weatherDay.SetBinding(Label.TextProperty, new Binding("Date"));

            var minTemp = new Label()
            {
                HorizontalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.NoWrap,
                StyleId = "minTemp",
                Style =(Style)FindResource("WhiteRegular12"),
                Triggers = {
                             new DataTrigger (typeof(Label)) {
                             Binding = new Binding ("IsSelectedItem"),
                             Value = "True",
                             Setters =
                                    {
                                        new Setter {
                                            Property = Label.TextColorProperty,
                                            Value = (Color)FindResource("DarkGreen")
                                        }
                                   }
                                 }
                            },
            };
            // NoWrap is used here, while the date label truncates at the tail, so only the date
            // shortens when space runs out.
            minTemp.SetBinding(Label.TextProperty, new Binding("MinTemp"));

            var maxTemp = new Label()
            {
                HorizontalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.NoWrap,
                StyleId = "maxTemp",
                Style =(Style)FindResource("WhiteRegular12"),
                Triggers = {
                             new DataTrigger (typeof(Label)) {
                             Binding = new Binding ("IsSelectedItem"),
                             Value = "True",
                             Setters =
                                    {
                                        new Setter {
                                            Property = Label.TextColorProperty,
                                            Value = (Color)FindResource("DarkGreen")
                                        }
                                   }
                                 }
                            },
            };
            maxTemp.SetBinding(Label.TextProperty, new Binding("MaxTemp"));

            // The source is the same fixed image name for every day; it is not bound to the item.
            var weatherImage = new Image()
            {
                StyleId = "weatherImage",
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Center,
                Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString($"ic_tempWeather"),
                WidthRequest = 20,
                Aspect = Aspect.AspectFit
            };
            Grid.SetRow(weatherImage, 0);

            var tapGesture = new TapGestureRecognizer();
            // `Source = this` makes the binding read `WeatherTappedCommand` from the page object
            // itself, not from the row's item. If that property is missing, the tap does nothing.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("WeatherTappedCommand", mode: BindingMode.OneWay) { Source = this });
            // The "." path passes the whole row item as the command parameter, which tells the
            // handler which day was tapped.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            var grid = new Grid
            {
                Padding = new Thickness(5, 10,5,10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                StyleId = "weatherGrid",
                Children =
                {
                    new Frame()
                    {
                        // With WidthRequest 55 and CornerRadius 30, the frame is drawn as a narrow
                        // pill. IsClippedToBounds keeps the content inside the rounded corners.
                        HasShadow = false,
                        BackgroundColor = (Color)FindResource("DuqqaGreen"),
                        Padding = new Thickness(10,10),
                        Margin = new Thickness(10,0),
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        WidthRequest = 55,
                        CornerRadius =30,
                        IsClippedToBounds = true,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Triggers = {
                            new DataTrigger (typeof(Frame)) {
                               Binding = new Binding ("IsSelectedItem"),
                               Value = "True",
                               Setters = {
                                 new Setter {
                                           // `Grid.BackgroundColorProperty` is the inherited
                                           // VisualElement property, so this setter changes the
                                           // frame's own background to LightYellowColor while the
                                           // item is selected.
                                           Property = Grid.BackgroundColorProperty,
                                           Value = (Color)FindResource("LightYellowColor")
                                      }
                                  }
                             }
                        },
                        GestureRecognizers = {
                            tapGesture
                        },
                        Content = new StackLayout
                        {
                            Children =
                            {
                                weatherDay,
                                minTemp,
                                maxTemp,
                                weatherImage
                            }
                        }
                    }
                }
            };

            // The list applies the "Selected" state to the template's root element, which is why
            // the group is attached to the grid and not to the frame.
            VisualStateManager.GetVisualStateGroups(grid).Add(
                new VisualStateGroup
                {
                    Name = "CommonStates",
                    States =
                    {
                        new VisualState
                        {
                            Name = "Selected",
                            Setters =
                            {
                                new Setter
                                {
                                    // This setter has no TargetName, so it colours the grid
                                    // itself; the label setters below reach their labels by name.
                                    Property = Grid.BackgroundColorProperty,
                                    Value = (Color)FindResource("DuqqaGreen")
                                },
                                new Setter
                                {
                                    TargetName = "weatherDay",
                                    Property = Label.TextColorProperty,
                                    Value = (Color)FindResource("DarkGreen")
                                },
                                new Setter
                                {
                                    TargetName = "minTemp",
                                    Property = Label.TextColorProperty,
                                    Value = (Color)FindResource("DarkGreen")
                                },
                                new Setter
                                {
                                    TargetName = "maxTemp",
                                    Property = Label.TextColorProperty,
                                    Value = (Color)FindResource("DarkGreen")
                                }
                            }
                        }
                    }
                });

            // TargetName in the visual-state setters is looked up by name, so every target has to
            // be registered in a scope attached to the grid. A fresh scope is made for each item,
            // so names repeated across rows do not collide.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(grid, nameScope);
            // The names match each element's StyleId and the TargetName strings above. Renaming
            // one without the others breaks that lookup.
            nameScope.RegisterName("weatherGrid", grid);
            nameScope.RegisterName("weatherDay", weatherDay);
            nameScope.RegisterName("minTemp", minTemp);
            nameScope.RegisterName("maxTemp", maxTemp);
            nameScope.RegisterName("weatherImage", weatherImage);

            // The grid is the root view handed to the list for this item.
            return grid;
        }));
    }
}
