using PRIDALOR.ViewModels.Shared;

namespace PRIDALOR.ViewModels.Authentication
{
    /// <summary>
    /// Binding context of RegistrationView; the page handles its fields itself.
    /// </summary>
    public class RegistrationViewModel : BaseViewModel
    {
    }
}
