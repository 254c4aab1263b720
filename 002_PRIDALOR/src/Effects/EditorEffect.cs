/*
 * Declares a routing effect for editors that the platform looks up by the id string passed to the
 * base constructor, so that id must match the platform-side registration.
 */
using Xamarin.Forms;

namespace PRIDALOR.Effects
{
    public class EditorEffect : RoutingEffect
    {
        /// <summary>
        /// The alignment is an attached property stored on the target view through the static pair
        /// below, and it defaults to Start.
        /// </summary>
        public static readonly BindableProperty HorizontalTextAlignmentProperty =
            BindableProperty.Create("HorizontalTextAlignment", typeof(TextAlignment), typeof(EditorEffect), TextAlignment.Start);

        public EditorEffect() : base("PRIDALOR.Effects.EditorEffect")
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
