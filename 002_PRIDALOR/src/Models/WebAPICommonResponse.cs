/*
 * Generic reply to API calls: a success flag, messages, a NewID that defaults to 0, and a file
 * URL.
 */
namespace PRIDALOR.Models
{    
    public class WebAPICommonResponse
    {
        public bool IsSuccessful { get; set; }
        public string SuccessMessage { get; set; }
        public string ErrorMessage { get; set; }

        public int NewID { get; set; } = 0;
        public string FileUrl { get; set; }
    }
}
