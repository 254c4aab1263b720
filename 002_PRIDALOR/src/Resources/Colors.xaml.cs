/*
 * Code-behind for a resource dictionary whose entries are defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Colors : ResourceDictionary
    {
        public Colors()
        {
            // Populates this dictionary from its compiled XAML markup.
            InitializeComponent();
        }
    }
}
