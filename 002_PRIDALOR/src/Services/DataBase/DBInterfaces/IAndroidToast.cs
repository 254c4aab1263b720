namespace PRIDALOR.Services.DataBase.DBInterfaces
{
    /// <summary>
    /// Platform services for toasts, the keyboard, audio playback, closing the app and starting the
    /// category screen.
    /// </summary>
    public interface IAndroidToast
    {
        void ShowToast(string message);
        void CloseApp();
        void KeyboardUnfocus();
        void PlayAudio(string AudioPath);
        void StopPlaying();
        void StartCategoryActivity();
    }
}
