/*
 * Builds a bottom-sheet location chooser popup entirely in code. It has a title, three picker rows
 * (state, district, block) and cancel and add buttons. The popup scales in and out from the bottom
 * of the screen. InitializeComponent wires each picker, frame tap and button to this class's event
 * handlers. It uses helper factories that read styles and colors from the application resource
 * dictionary and text from translation keys.
 */
using System;
using PRIDALOR.Effects;
using PRIDALOR.TranslateLanguage;
using FFImageLoading.Forms;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;
namespace PRIDALOR.Views.Controls {
    public partial class PopUpPageFromBottom : Rg.Plugins.Popup.Pages.PopupPage {
        private Frame stateFrame;
        private Picker cpic_state;
        private Label lbl_state;
        private Grid districtGrid;
        private Frame districtFrame;
        private Picker cpic_district;
        private Label lbl_district;
        /// <summary>
        /// Kept as a field, unlike the local state grid, so the block row's visibility can be
        /// changed after construction.
        /// </summary>
        private Grid blockGrid;
        private Frame blockFrame;
        private Picker cpic_block;
        private Label lbl_block;
        private Button btn_cancel;
        private Button btn_register;

        /// <summary>
        /// The content grid stacks three auto-height rows: title, selectors, then buttons. The
        /// outer grid's EndAndExpand keeps the rounded sheet at the bottom of the screen. The block
        /// row starts hidden, and the add button starts disabled at 0.5 opacity.
        /// </summary>
        private void InitializeComponent() {
            Animation = new ScaleAnimation {
                DurationIn = 400,
                DurationOut = 300,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true,
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Bottom
            };

            var titleLabel = new Label {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = Resource<Style>("DarkGreenRegular16"),
                Text = Translate("chooseLocation")
            };
            var titleLayout = new StackLayout {
                Padding = new Thickness(0, 14),
                BackgroundColor = Resource<Color>("LightDarkTransperent"),
                Children = { titleLabel }
            };

            cpic_state = CreatePicker("selectState", cpic_state_SelectedIndexChanged);
            stateFrame = CreateSelectionFrame(cpic_state, StatesFrame_Clicked);
            lbl_state = CreateFloatingLabel("selectState");
            var stateGrid = new Grid {
                Margin = new Thickness(20, 20, 20, 0),
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children = { stateFrame, lbl_state }
            };

            cpic_district = CreatePicker("selectDistrict", cpic_district_SelectedIndexChanged);
            districtFrame = CreateSelectionFrame(cpic_district, DistrictFrame_Clicked);
            lbl_district = CreateFloatingLabel("selectDistrict");
            districtGrid = new Grid {
                Margin = new Thickness(20, 26, 20, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = { districtFrame, lbl_district }
            };

            cpic_block = CreatePicker("selectBlock", cpic_block_SelectedIndexChanged);
            blockFrame = CreateSelectionFrame(cpic_block, BlockFrame_Clicked);
            lbl_block = CreateFloatingLabel("selectBlock");
            blockGrid = new Grid {
                Margin = new Thickness(20, 26, 20, 0),
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = { blockFrame, lbl_block }
            };

            var selectionLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = { stateGrid, districtGrid, blockGrid }
            };
            Grid.SetRow(selectionLayout, 1);

            btn_cancel = new Button {
                Padding = new Thickness(30, 10, 30, 10),
                BackgroundColor = Resource<Color>("WhiteColor"),
                BorderColor = Resource<Color>("PrimaryColor"),
                BorderWidth = 1,
                CornerRadius = 22,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = Resource<Style>("PrimaryRegular16"),
                Text = Translate("cancel"),
                VerticalOptions = LayoutOptions.Center
            };
            btn_cancel.Clicked += Cancel_Clicked;
            Grid.SetColumn(btn_cancel, 0);

            btn_register = new Button {
                Padding = new Thickness(30, 10, 30, 10),
                BackgroundColor = Resource<Color>("PrimaryColor"),
                BorderColor = Resource<Color>("WhiteColor"),
                CornerRadius = 22,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsEnabled = false,
                Opacity = 0.5,
                Style = Resource<Style>("WhiteRegular16"),
                Text = Translate("add"),
                VerticalOptions = LayoutOptions.Center
            };
            btn_register.Clicked += Submit_Clicked;
            Grid.SetColumn(btn_register, 1);

            var focusedState = new VisualState { Name = "Focused" };
            focusedState.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Resource<Color>("WhiteColor") });
            var disabledState = new VisualState { Name = "Disabled" };
            disabledState.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Resource<Color>("WhiteColor") });
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(focusedState);
            commonStates.States.Add(disabledState);
            VisualStateManager.GetVisualStateGroups(btn_register).Add(commonStates);

            var buttonGrid = new Grid {
                Margin = new Thickness(0, 40, 0, 60),
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children = { btn_cancel, btn_register }
            };
            Grid.SetRow(buttonGrid, 2);

            var contentGrid = new Grid {
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children = { titleLayout, selectionLayout, buttonGrid }
            };

            var sheet = new PancakeView {
                BackgroundColor = Resource<Color>("WhiteColor"),
                CornerRadius = new CornerRadius(30, 30, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = contentGrid
            };

            Content = new Grid {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Children = { sheet }
            };
        }

        /// <summary>
        /// Produces a borderless picker whose placeholder title comes from the translation key,
        /// with the given handler attached to selection changes.
        /// </summary>
        private static Picker CreatePicker(string titleKey, EventHandler selectedIndexChanged) {
            var picker = new Picker {
                Title = Translate(titleKey),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = Resource<Style>("DarkGreenRegular14"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            picker.SelectedIndexChanged += selectedIndexChanged;
            picker.Effects.Add(new PickerEffect { IsBorderLess = true });
            return picker;
        }

        /// <summary>
        /// The tap recognizer covers the whole 48-high frame, including the dropdown arrow image
        /// placed to the right of the picker.
        /// </summary>
        private static Frame CreateSelectionFrame(Picker picker, EventHandler tapped) {
            var frame = new Frame {
                Padding = new Thickness(0, 0),
                BackgroundColor = Color.White,
                BorderColor = Resource<Color>("BorderColor"),
                CornerRadius = 22f,
                HasShadow = false,
                HeightRequest = 48
            };
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            frame.GestureRecognizers.Add(tap);
            frame.Content = new StackLayout {
                Margin = new Thickness(18, 0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { picker, new Image { Source = "dropdown" } }
            };
            return frame;
        }

        /// <summary>
        /// The label text is the translated key followed by a separate asterisk span. It starts
        /// hidden.
        /// </summary>
        private static Label CreateFloatingLabel(string textKey) {
            return new Label {
                BackgroundColor = Resource<Color>("WhiteColor"),
                HorizontalOptions = LayoutOptions.Start,
                IsVisible = false,
                Style = Resource<Style>("GrayRegular14"),
                VerticalOptions = LayoutOptions.Start,
                FormattedText = new FormattedString {
                    Spans = {
                        new Span { Text = Translate(textKey) },
                        new Span { Text = "*" }
                    }
                },
                Margin = FloatingLabelMargin()
            };
        }

        /// <summary>
        /// A negative top margin lifts the label over the frame's top border, by 12 on iOS and 15
        /// on Android. Other platforms get a zero margin.
        /// </summary>
        private static Thickness FloatingLabelMargin() {
            switch (Device.RuntimePlatform) {
                case Device.iOS:
                    return new Thickness(30, -12, 0, 0);
                case Device.Android:
                    return new Thickness(30, -15, 0, 0);
                default:
                    return default(Thickness);
            }
        }

        /// <summary>
        /// ProvideValue is called with a null service provider, so only the Text key feeds the
        /// translation.
        /// </summary>
        private static string Translate(string key) {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// The stored resource must already be of type T, or the cast fails.
        /// </summary>
        private static T Resource<T>(string key) {
            return (T)Application.Current.Resources[key];
        }
    }
}
