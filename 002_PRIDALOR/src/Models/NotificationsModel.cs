/*
 * Defines the notification-related shapes: a NotificationResponse with a new ID and file URL,
 * bindable UserNotifications and PopupItem objects built on ExtendedBindableObject, a
 * NotificationMessage payload, and a NotificationModel pairing a token with a user profile.
 * UserNotifications is split into two partial parts. One holds display state that notifies bound
 * views: line count, visibility text and length. The other holds plain data fields for the
 * notification itself.
 */
using SQLite;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.ViewModels.Shared;

namespace PRIDALOR.Models
{
    public partial class NotificationResponse
    {
        public long NewID { get; set; }
        public string FileUrl { get; set; }
    }

    public partial class UserNotifications : ExtendedBindableObject
    {
        /// <summary>
        /// Display state kept apart from the notification data. MaxLines, VisibilityText and
        /// LineLength each raise a change notification on every set, naming the property through a
        /// lambda expression rather than a string.
        /// </summary>
        private int _maxLines;
        private string _visibilityText;
        private int _lineLength;
        #region Public

        public int MaxLines
        {
            get
            {
                return _maxLines;
            }
            set
            {
                _maxLines = value;
                RaisePropertyChanged(() => MaxLines);
            }
        }

        public string VisibilityText
        {
            get
            {
                return _visibilityText;
            }
            set
            {
                _visibilityText = value;
                RaisePropertyChanged(() => VisibilityText);
            }
        }

        public int LineLength
        {
            get
            {
                return _lineLength;
            }
            set
            {
                _lineLength = value;
                RaisePropertyChanged(() => LineLength);
            }
        }
        #endregion
    }
    public partial class UserNotifications : ExtendedBindableObject
    {
        #region Constuctors
        public UserNotifications()
        {
        }
        #endregion
        #region Public
        public long NotificationId { get; set; }
        public string NotificationTitle { get; set; }
        public string NotificationMessage { get; set; }
        public int UserProfileId { get; set; }
        public string ColorCode { get; set; }
        public bool Flag { get; set; }
        public string CreatedDate { get; set; }
        public string UpdatedDate { get; set; }
        public string TimeOfIssueMessage { get; set; }
        public string IssueDate { get; set; }
        public string ValidUpToMessage { get; set; }
        #endregion
    }
    public partial class NotificationMessage
    {
        #region -- Constructors --
        public NotificationMessage()
        {
        }
        #endregion
        #region -- Public Properties --
        public string UniqueID { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string ColorCode { get; set; }
        #endregion
    }

    public partial class NotificationModel
    {
        /// <summary>
        /// Pairs Token with UserProfileId. Id is long while UserProfileId is int, as in
        /// UserNotifications.
        /// </summary>
        public long Id { get; set; }
        public string Token { get; set; }
        public int UserProfileId { get; set; }
    }

    public partial class PopupItem : ExtendedBindableObject
    {
        public long StateID { get; set; }
        public long DistrictID { get; set; }
        public long BlockID { get; set; }
        /// <summary>
        /// IsPast is an int, not a bool, so callers pass a number here.
        /// </summary>
        public int IsPast { get; set; }

        /// <summary>
        /// The only constructor takes all four values, so a PopupItem cannot be created without a
        /// state ID, a district ID, a block ID and an IsPast value. The setters stay public for
        /// later changes.
        /// </summary>
        public PopupItem(long stateID, long districtID, long blockID, int _ispast)
        {
            StateID = stateID;
            DistrictID = districtID;
            BlockID = blockID;
            IsPast = _ispast;
        }
    }
}
