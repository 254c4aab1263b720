/*
 * Declares a routing effect for entries, looked up by its id string, that carries a settable
 * borderless flag and an attached horizontal alignment.
 */
using Xamarin.Forms;

namespace PRIDALOR.Effects
{
    public class EntryEffect : RoutingEffect
    {
        /// <summary>
        /// The value lives on the view passed to the static accessors, not on the effect instance,
        /// and defaults to Start.
        /// </summary>
        public static readonly BindableProperty HorizontalTextAlignmentProperty =
            BindableProperty.Create("HorizontalTextAlignment", typeof(TextAlignment), typeof(EntryEffect), TextAlignment.Start);

        public EntryEffect() : base("PRIDALOR.Effects.EntryEffect")
        {
        }

        public bool IsBorderLess { get; set; }

        public static TextAlignment GetHorizontalTextAlignment(BindableObject view)
        {
            return (TextAlignment)view.GetValue(HorizontalTextAlignmentProperty);
        }

        public static void SetHorizontalTextAlignment(BindableObject view, TextAlignment value)
        {
            view.SetValue(HorizontalTextAlignmentProperty, value);
        }
    }
}
