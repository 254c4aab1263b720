/*
 * Code-behind for the master-detail page; its constructor only loads the layout defined in XAML.
 */
using PRIDALOR.Services.DataBase.DBServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPage : MasterDetailPage
    {
        public MasterPage()
        {
            InitializeComponent();
        }
    }
}
