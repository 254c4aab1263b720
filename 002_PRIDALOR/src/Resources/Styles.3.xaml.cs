/*
 * Code-behind for a XAML resource dictionary of styles. The constructor loads the entries declared
 * in its markup.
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
            InitializeComponent();
        }
    }
}
