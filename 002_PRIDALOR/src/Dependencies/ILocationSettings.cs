using System.Threading.Tasks;

namespace PRIDALOR.Dependencies
{
    /// <summary>
    /// Checks the device's GPS, asks the user to turn it on, or opens the location settings.
    /// </summary>
    public interface ILocationSettings
    {
        bool IsGpsEnable();
        void OpenSettings();
        Task<bool> TurnOnGPS();
    }
}
