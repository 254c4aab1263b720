/*
 * Platform side of EditorEffect. When attached to a Forms editor whose EditorEffect has
 * IsBorderLess set, it removes the native text box's background, which also drops the underline.
 * Detaching does not restore it.
 */
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using PRIDALOR.Effects;
using Image = Android.Graphics.Drawables.Drawable;
using PRIDALOR.Droid.Effects;

[assembly: ResolutionGroupName("PRIDALOR.Effects")]
[assembly: ExportEffect(typeof(EditorEffectAndroid), "EditorEffect")]
namespace PRIDALOR.Droid.Effects
{
    public class EditorEffectAndroid : PlatformEffect
    {
        protected override void OnAttached()
        {
            // Only FormsEditText controls are changed; other controls are left as they are.
            if ((Control as FormsEditText) != null)
            {
                var entryEffect = Element.Effects.FirstOrDefault(e => e is EditorEffect) as EditorEffect;

                if (entryEffect != null && entryEffect.IsBorderLess)
                {
                    Control.Background = null;
                }
            }
        }

        protected override void OnDetached()
        {
            
        }
    }
}
