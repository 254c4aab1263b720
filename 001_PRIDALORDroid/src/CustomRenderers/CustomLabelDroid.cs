/*
 * Android renderer for the shared CustomLabel control. After the standard label renderer builds
 * its native text view, it switches that view to inter-word justification on devices that support
 * it. Older devices keep the default alignment.
 */
using Android.Content;
using Android.Text;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(PRIDALOR.CustomControls.CustomLabel), typeof(PRIDALOR.Droid.CustomRenderers.CustomLabelDroid))]
namespace PRIDALOR.Droid.CustomRenderers
{
    public class CustomLabelDroid : Xamarin.Forms.Platform.Android.LabelRenderer
    {
        public CustomLabelDroid(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);
            // Control is null until the base renderer has created the native view, so the
            // justification step is skipped in that case.
            if (Control != null)
            {
                // set justification mode
                // 'Control.SetJustificationMode(JustificationMode.InterWord);' doesn't exist before Android 8.0 and causes a 'NoSuchMethodError' at run time.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
                {
                    Control.JustificationMode = JustificationMode.InterWord;
                }
            }
        }
    }
}
