/*
 * Styles the native EditText behind a picker from the element's PickerEffect. It can remove the
 * background, then paints either a rounded rectangle or a flat color in PickerBackgroundColor.
 * Nothing is undone on detach.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Widget;
using Android.Graphics.Drawables;
using Plugin.CurrentActivity;
using PRIDALOR.Effects;
using PRIDALOR.Droid.Effects;

[assembly: ExportEffect(typeof(PickerEffectAndroid), "PickerEffect")]
namespace PRIDALOR.Droid.Effects
{
    public class PickerEffectAndroid : PlatformEffect
    {
        protected override void OnAttached()
        {
            var _pickerEffect = Element.Effects.FirstOrDefault(e => e is PickerEffect) as PickerEffect;

            if (_pickerEffect != null)
            {
                var _nativeCntrl = Control as EditText;
                if (_nativeCntrl != null)
                {
                    if (_pickerEffect.IsBorderLess)
                        _nativeCntrl.Background = null;
                    if (_pickerEffect.CornerRadius > 0)
                    {
                        var GradientDrawable = new GradientDrawable();
                        GradientDrawable.SetShape(ShapeType.Rectangle);
                        GradientDrawable.SetColor(_pickerEffect.PickerBackgroundColor.ToAndroid());
                        // The 1-pixel stroke uses the fill color, so the edge blends into the
                        // fill.
                        GradientDrawable.SetStroke(1, _pickerEffect.PickerBackgroundColor.ToAndroid());
                        // CornerRadius is in density-independent units, and multiplying by the
                        // display density gives pixels. Example: a radius of 8 on a density 2.0
                        // screen gives 16 px.
                        GradientDrawable.SetCornerRadius(_pickerEffect.CornerRadius * CrossCurrentActivity.Current.Activity.Resources.DisplayMetrics.Density);
                        _nativeCntrl.SetBackground(GradientDrawable);
                    }
                    else
                    {
                        _nativeCntrl.SetBackgroundColor(_pickerEffect.PickerBackgroundColor.ToAndroid());
                    }
                }
            }
        }

        protected override void OnDetached()
        {
        }
    }
}
