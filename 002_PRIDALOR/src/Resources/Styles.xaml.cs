/*
 * Defines a resource dictionary whose entries come from XAML compiled at build time.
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
            // Fills this dictionary with the entries declared in the paired XAML.
            InitializeComponent();
        }
    }
}
