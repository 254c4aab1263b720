/*
 * The common write-result response: a success flag and messages plus NewID and FileUrl. NewID is
 * int here, while NotificationResponse holds it as a long.
 */
namespace PRIDALOR.Models
{
    public class WebAPICommnonResponse
    {
        #region -- Public Properties --
        public bool IsSuccessful { get; set; }
        public string SuccessMessage { get; set; }
        public string ErrorMessage { get; set; }

        public int NewID { get; set; }

        public string FileUrl { get; set; }
        #endregion

    }
}
