/*
 * Code-behind for a XAML resource dictionary compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Loads the entries defined in XAML into this dictionary.
            InitializeComponent();
        }
    }
}
