/*
 * Base for the app's view models. It inherits name-based property-change notification and routes
 * alerts, confirmations and toasts through delegate fields that a page assigns.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase;
using Xamarin.Forms;
using Xamarin.Essentials;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.PCLUtils;

namespace PRIDALOR.ViewModels.Shared
{
    public class BaseViewModel : ExtendedBindableObject
    {
        ObservableCollection<string> LanguagesList;

        public Func<string, string, string, Task<bool>> ShowAlertDialog;

        public Func<string, string, string, string, Task<bool>> ShowConfirmDialog;
        public Func<string, Task<bool>> ShowToastMessage;
        public Action<string> ShowToast;


        protected NavigationPage CurrentViewPage
        {
            get
            {
                // The "as" cast yields null when MainPage is not a NavigationPage.
                return Application.Current.MainPage as NavigationPage;
            }
        }
        public async Task<bool> DisplayAlerDialog(string title, string message, string cancel)
        {
            // The task comes from whatever handler the page assigned to ShowAlertDialog.
            return await ShowAlertDialog?.Invoke(title, message, cancel);
        }
        public async Task<bool> DisplayConfirmDialog(string title, string message, string accept, string cancel)
        {
            return await ShowConfirmDialog?.Invoke(title, message, accept, cancel);
        }

        public Task<bool> DisplayToastMessage(string message)
        {
            // With no ShowToastMessage handler the method returns null rather than a task, so
            // callers must check the result before awaiting it.
            if (ShowToastMessage != null)
                return ShowToastMessage(message);
            else
                return null;
        }

    }
}
