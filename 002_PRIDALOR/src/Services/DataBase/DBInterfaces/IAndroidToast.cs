using System;

namespace PRIDALOR.Services.DataBase.DBInterfaces
{
    /// <summary>
    /// Platform services for toasts, the loader, the keyboard, audio playback, closing the app and
    /// starting platform screens.
    /// </summary>
    public interface IAndroidToast
    {
        Action OnFinishedPlaying { get; set; }
        void ShowLoader(string title = "");
        void HideLoader();
        void ShowToast(string message);
        void CloseApp();
        void KeyboardUnfocus();
        void PlayAudio(string AudioPath);
        void StopPlaying();
        void PauseAudio();
        void PlayPauseAudio();
        void StartCategoryActivity();
        void StartCropActivity();
        void StartVideoViewActivity();
    }
}
