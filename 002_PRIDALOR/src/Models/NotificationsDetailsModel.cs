/*
 * Bundles a notification response: a success flag, messages typed as object, and three separate
 * lists for notification details, district nowcasts and district warnings. Each list stays null
 * until it is assigned.
 */
using System.Collections.Generic;

namespace PRIDALOR.Models
{
    public class NotificationsDetailsModel
    {
        public bool IsSuccessful { get; set; }
        public object SuccessMessage { get; set; }
        public object ErrorMessage { get; set; }
        public List<ObjNotificationsDetails> ObjNotificationsDetailsList { get; set; }
        public List<ObjDistrictwiseNowcast> ObjDistrictwiseNowcastList { get; set; }

        public List<ObjDistrictWarnings> ObjDistrictWarningsList { get; set; }
    }
}
