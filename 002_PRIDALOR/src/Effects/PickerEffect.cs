/*
 * Declares a routing effect for pickers, looked up by its id string, that carries corner radius,
 * borderless flag and background color as plain properties, plus an attached alignment.
 */
using Xamarin.Forms;

namespace PRIDALOR.Effects
{
    public class PickerEffect : RoutingEffect
    {
        /// <summary>
        /// The value is stored on the view passed to the static accessors rather than on the
        /// effect, and defaults to Start.
        /// </summary>
        public static readonly BindableProperty HorizontalTextAlignmentProperty =
           BindableProperty.Create("HorizontalTextAlignment", typeof(TextAlignment), typeof(PickerEffect), TextAlignment.Start);

        /// <summary>
        /// These are plain auto-properties with no change notification and no range check.
        /// </summary>
        public int CornerRadius { get; set; }
        public bool IsBorderLess { get; set; }
        public Color PickerBackgroundColor { get; set; }

        public static TextAlignment GetHorizontalTextAlignment(BindableObject view)
        {
            return (TextAlignment)view.GetValue(HorizontalTextAlignmentProperty);
        }

        public static void SetHorizontalTextAlignment(BindableObject view, TextAlignment value)
        {
            view.SetValue(HorizontalTextAlignmentProperty, value);
        }

        public PickerEffect() : base("PRIDALOR.Effects.PickerEffect")
        {
        }
    }
}
