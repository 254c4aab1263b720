/*
 * Extends Picker with two bindable string properties for its dialog's Cancel and Done button
 * texts. Each CLR property only wraps GetValue and SetValue on its BindableProperty, so XAML,
 * bindings and styles all reach the one stored value.
 */
using Xamarin.Forms;

namespace PRIDALOR.CustomControls
{
    /// <summary>
    /// A Picker whose dialog buttons carry these texts (the Android renderer reads them).
    /// </summary>
    public class CustomPicker : Picker
    {
        /// <summary>
        /// Null by default, until a page sets a text.
        /// </summary>
        public static readonly BindableProperty CancelButtonTextProperty =
            BindableProperty.Create(nameof(CancelButtonText), typeof(string), typeof(CustomPicker), null);

        public static readonly BindableProperty DoneButtonTextProperty =
            BindableProperty.Create(nameof(DoneButtonText), typeof(string), typeof(CustomPicker), null);

        public string CancelButtonText
        {
            get { return (string)GetValue(CancelButtonTextProperty); }
            set { SetValue(CancelButtonTextProperty, value); }
        }

        public string DoneButtonText
        {
            get { return (string)GetValue(DoneButtonTextProperty); }
            set { SetValue(DoneButtonTextProperty, value); }
        }
    }
}
