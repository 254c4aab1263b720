/*
 * Derives from the Xamarin.Forms ListView and adds no members or behavior of its own.
 */
using Xamarin.Forms;

namespace PRIDALOR.CustomControls
{
    public class CustomListView : ListView
    {
        public CustomListView()
        {

        }
    }
}
