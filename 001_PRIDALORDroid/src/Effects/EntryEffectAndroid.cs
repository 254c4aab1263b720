/*
 * Same as the editor effect, but for entries. When the element carries an EntryEffect marked
 * IsBorderLess, the native FormsEditText loses its background and underline. OnDetached leaves the
 * control unchanged.
 */
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Views.InputMethods;
using PRIDALOR.Droid.Effects;
using PRIDALOR.Effects;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportEffect(typeof(EntryEffectAndroid), "EntryEffect")]
namespace PRIDALOR.Droid.Effects
{
    public class EntryEffectAndroid : PlatformEffect
    {
        protected override void OnAttached()
        {
            if ((Control as FormsEditText) != null)
            {
                // The first EntryEffect in the element's effect list supplies the settings.
                var entryEffect = Element.Effects.FirstOrDefault(e => e is EntryEffect) as EntryEffect;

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
