using PRIDALOR.Models;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.WebAPI;
using PRIDALOR.Services.WebAPI.WebApiServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using PRIDALOR.PCLUtils;
using PRIDALOR.ViewModels.Shared;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace PRIDALOR.ViewModels
{
    /// <summary>
    /// Backs the notifications screen: loads, expands or collapses, and clears the user's alert
    /// messages.
    /// </summary>
    public class NotificationViewModel : BaseViewModel
    {
        #region Private Varaibles
        private bool _isUserNotifications;
        private bool _isNoData;
        private bool _isClearVisible;
        private string _notificationsCountLbl;
        private ObservableCollection<UserNotifications> _notificationList;

        #endregion

        #region Constructors
        public NotificationViewModel()
        {

        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is user notifications.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is user notifications; otherwise, <c>false</c>.
        /// </value>
        public bool IsUserNotifications
        {
            get { return _isUserNotifications; }
            set
            {
                _isUserNotifications = value;
                RaisePropertyChanged(() => IsUserNotifications);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is no data.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is no data; otherwise, <c>false</c>.
        /// </value>
        public bool IsNoData
        {
            get { return _isNoData; }
            set
            {
                _isNoData = value;
                RaisePropertyChanged(() => IsNoData);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is clear visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is clear visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsClearVisible
        {
            get { return _isClearVisible; }
            set
            {
                _isClearVisible = value;
                RaisePropertyChanged(() => IsClearVisible);
            }
        }
        /// <summary>
        /// Gets or sets the notifications count LBL.
        /// </summary>
        /// <value>
        /// The notifications count LBL.
        /// </value>
        public string NotificationsCountLbl
        {
            get { return _notificationsCountLbl;  }
            set
            {
                _notificationsCountLbl = value;
                RaisePropertyChanged(() => NotificationsCountLbl);
            }
        }
        /// <summary>
        /// Gets or sets the notification list.
        /// </summary>
        /// <value>
        /// The notification list.
        /// </value>
        public ObservableCollection<UserNotifications> NotificationList
        {
            get { return _notificationList; }
            set
            {
                _notificationList = value;
                RaisePropertyChanged(() => NotificationList);
            }
        }
        #endregion
        #region Commands
        /// <summary>
        /// Gets the see more comment clicked.
        /// </summary>
        /// <value>
        /// The see more comment clicked.
        /// </value>
        public ICommand SeeMoreCommandClicked
        {
            get
            {
                return new Command<UserNotifications>(
                    (model) =>
                    {
                        SeeMoreClicked(model);
                    });
            }
        }
        /// <summary>
        /// Gets the see less clicked.
        /// </summary>
        /// <value>
        /// The see less clicked.
        /// </value>
        public ICommand SeeLessCommandClicked
        {
            get
            {
                return new Command<UserNotifications>(
                    (model) =>
                    {
                        SeeLessClicked(model);
                    });
            }
        }

        /// <summary>
        /// Sees the less clicked.
        /// </summary>
        /// <param name="model">The model.</param>
        private async void SeeLessClicked(UserNotifications model)
        {
            // FirstOrDefault returns null when the model is no longer in the list, and the next
            // line then throws; nothing in this method catches it.
            var data = NotificationList.FirstOrDefault(c => c.NotificationId == model.NotificationId);
            data.MaxLines = 2;
        }

        /// <summary>
        /// Sees the more clicked.
        /// </summary>
        /// <param name="model">The model.</param>
        private async void SeeMoreClicked(UserNotifications model)
        {


            var data = NotificationList.FirstOrDefault(c => c.NotificationId == model.NotificationId);
            // The toggle follows the tapped item's label text, so VisibilityText must hold exactly
            // the resource strings that GetData set.
            if (string.Equals(model.VisibilityText, AppResources.readMore))
            {
                // Expanded view shows up to 10 lines and collapsed view shows 2; keep these
                // matching the 2 used in GetData and SeeLessClicked.
                data.MaxLines = 10;
                data.VisibilityText = AppResources.readLess;
            }
            else
            {
                data.MaxLines = 2;
                data.VisibilityText = AppResources.readMore;
            }
        }
        /// <summary>
        /// Gets the clear command.
        /// </summary>
        /// <value>
        /// The clear command.
        /// </value>
        public ICommand ClearCommand
        {
            get
            {
                return new Command(async () => await ClearNotifications());
            }
        }

        /// <summary>
        /// Clears the notifications.
        /// </summary>
        private async Task ClearNotifications()
        {
            try
            {
                if (NotificationList != null && NotificationList.Any())
                {
                    int roleID;
                    // Uses the first stored login row, whose TypeOfRole must parse as an int role
                    // ID; if it does not, nothing is cleared and nothing is shown to the user.
                    var res = int.TryParse((await UserinfoDbServices.GetUserLogindetails())[0].TypeOfRole, out roleID);
                    if (res)
                    {
                        var clearNotifications = await NotificationServices.ClearNotificationsAPI(roleID);

                        if (clearNotifications.IsSuccessful)
                        {
                            NotificationList.Clear();
                            // The count label is set directly to "0 ..." because the list is known
                            // to be empty here.
                            NotificationsCountLbl = "0 " + AppResources.NotificationCount;
                            IsClearVisible = false;
                            IsNoData = true;
                        }

                    }
                }
                else
                {
                    IsClearVisible = false;
                    IsNoData = true;
                }


            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }

        }
        #endregion
        #region Methods
        /// <summary>
        /// Gets the data.
        /// </summary>
        public async Task GetData(bool IsNowCastAPI)
        {
            try
            {
                var loginDetails = await UserinfoDbServices.GetUserLogindetails();
                // Stays empty when there is no login or the role does not parse, so the screen
                // then binds to an empty collection rather than null.
                List<UserNotifications> notificationsList = new List<UserNotifications>();

                if (loginDetails != null && loginDetails.Any())
                {

                    if (IsNowCastAPI)
                    {
                        int roleID;
                        var res = int.TryParse(loginDetails[0].TypeOfRole, out roleID);
                        if (res)
                        {
                            notificationsList = await NotificationServices.NowCastAPI(roleID);
                            
                        }
                    }
                    else
                    {
                        int roleID;
                        var res = int.TryParse(loginDetails[0].TypeOfRole, out roleID);
                        if (res)
                        {
                            notificationsList = await NotificationServices.UserNotificationsAPI(roleID);
                        }
                    }
                }
                foreach (var item in notificationsList)
                {
                   
                    // LineLength is left at its default when the message is null or empty.
                    if (!string.IsNullOrEmpty(item.NotificationMessage))
                    {
                        item.LineLength = item.NotificationMessage.Length;
                    }
                    // Every item starts collapsed at 2 lines with the read-more label, which the
                    // see-more toggle depends on.
                    item.VisibilityText = AppResources.readMore;
                    item.MaxLines = 2;
                }
                // A new collection is assigned in place of an update to the old one, so the list
                // view rebinds in a single change.
                NotificationList = new ObservableCollection<UserNotifications>(notificationsList);


            }
            catch (Exception ex)
            {
                // If a call throws, NotificationList keeps its earlier value, which may be null.
                PridalorErrorLogging.Write(ex);
            }

        }


        #endregion
    }
}
