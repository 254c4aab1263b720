using System.Collections.ObjectModel;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.ViewModels.Shared;

namespace PRIDALOR.ViewModels.Authentication
{
    /// <summary>
    /// Binding context of ProfileView: the stored login rows the page shows.
    /// </summary>
    public class ProfileViewModel : BaseViewModel
    {
        private ObservableCollection<UserLoginDetails> _userLoginDetails;

        public ObservableCollection<UserLoginDetails> UserLoginDetails
        {
            get { return _userLoginDetails; }
            set
            {
                _userLoginDetails = value;
                RaisePropertyChanged(() => UserLoginDetails);
            }
        }
    }
}
