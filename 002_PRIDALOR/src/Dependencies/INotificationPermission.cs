namespace PRIDALOR.Dependencies
{
    /// <summary>
    /// Asks the user for leave to show notifications, where the platform needs it.
    /// </summary>
    public interface INotificationPermission
    {
        void AskForPermission();
    }
}
