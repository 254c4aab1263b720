/*
 * Derives from the Xamarin.Forms Label and adds no members or behavior of its own.
 */
using Xamarin.Forms;

namespace PRIDALOR.CustomControls
{
    public class CustomLabel : Label
    {
        public CustomLabel()
        {

        }
    }
}
