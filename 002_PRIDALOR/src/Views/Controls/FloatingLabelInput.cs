/*
 * Builds, in code, a white rounded frame holding an Entry and an optional icon, with a title label
 * laid over the frame. Title, Text, Keyboard and IsVisibleImage are bindable properties. The
 * constructor binds the inner controls to these properties with this control as the source, so
 * setting them from XAML or code updates the inner Entry, Label and Image. Border colour, title
 * background and title style are dynamic resources, so they follow later changes in the app's
 * resource dictionaries.
 */
using PRIDALOR.Effects;
using Xamarin.Forms;

namespace PRIDALOR.Views.Controls
{
    /// <summary>
    /// An entry in a rounded frame with its title floating on the frame's top border, drawn like
    /// the login page's language picker. IsVisibleImage shows a phone icon beside the entry.
    /// </summary>
    public class FloatingLabelInput : ContentView
    {
        /// <summary>
        /// Defaults to null, so the title label stays empty until a title is set.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(FloatingLabelInput), null);

        /// <summary>
        /// Two-way by default, so a binding on Text with no mode still receives what the user types
        /// through the entry binding below.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(FloatingLabelInput), string.Empty, BindingMode.TwoWay);

        public static readonly BindableProperty KeyboardProperty =
            BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(FloatingLabelInput), Keyboard.Default);

        public static readonly BindableProperty IsVisibleImageProperty =
            BindableProperty.Create(nameof(IsVisibleImage), typeof(bool), typeof(FloatingLabelInput), false);

        /// <summary>
        /// Kept as a field so Unfocus can reach it after construction.
        /// </summary>
        readonly Entry entry;

        public FloatingLabelInput()
        {
            entry = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center };
            entry.Effects.Add(new EntryEffect { IsBorderLess = true });
            entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            entry.SetBinding(InputView.KeyboardProperty, new Binding(nameof(Keyboard), source: this));

            // Shows the ic_mobile image. Its visibility follows IsVisibleImage, which is false by
            // default.
            var image = new Image { Source = "ic_mobile", VerticalOptions = LayoutOptions.Center };
            image.SetBinding(IsVisibleProperty, new Binding(nameof(IsVisibleImage), source: this));

            var frame = new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = Color.White,
                CornerRadius = 22,
                HasShadow = false,
                HeightRequest = 48,
                Content = new StackLayout
                {
                    Padding = new Thickness(18, 0),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    Children = { entry, image }
                }
            };
            // A dynamic resource rather than a fixed colour, so the border follows PrimaryColor if
            // that resource changes.
            frame.SetDynamicResource(Frame.BorderColorProperty, "PrimaryColor");

            // The negative top margin (12 on iOS, 15 elsewhere) lifts the label above the frame so
            // it sits across the border line.
            var title = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(30, -12, 0, 0) : new Thickness(30, -15, 0, 0)
            };
            // The WhiteColor background covers the part of the border line that runs behind the
            // text.
            title.SetDynamicResource(BackgroundColorProperty, "WhiteColor");
            title.SetDynamicResource(StyleProperty, "GrayRegular14");
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));

            // Both children share the grid's single cell. The title is added last, so it draws on
            // top of the frame.
            Content = new Grid { Children = { frame, title } };
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Keyboard Keyboard
        {
            get { return (Keyboard)GetValue(KeyboardProperty); }
            set { SetValue(KeyboardProperty, value); }
        }

        public bool IsVisibleImage
        {
            get { return (bool)GetValue(IsVisibleImageProperty); }
            set { SetValue(IsVisibleImageProperty, value); }
        }

        /// <summary>
        /// Takes the focus (and the keyboard) away from the entry.
        /// </summary>
        public new void Unfocus()
        {
            // Unfocus is declared with new, so it hides the base method. It runs only when called
            // through a FloatingLabelInput reference; a call through View or VisualElement reaches
            // the base Unfocus instead.
            entry.Unfocus();
        }
    }
}
