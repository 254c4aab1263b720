using System.Collections.ObjectModel;
using PRIDALOR.ViewModels.Shared;

namespace PRIDALOR.ViewModels.Authentication
{
    /// <summary>
    /// Binding context of LoginView; the page fills its language picker itself.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        public ObservableCollection<string> Languages { get; set; }
    }
}
