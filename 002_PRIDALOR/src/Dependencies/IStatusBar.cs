using Xamarin.Forms;

namespace PRIDALOR.Dependencies
{
    /// <summary>
    /// Sets the colour and visibility of the platform's status bar.
    /// </summary>
    public interface IStatusBar
    {
        void SetStatusBar(Color color);
        void HideStatusBar(bool value);
        void SetTransperentStatusBar();
        void Show(string title = "");
        void Hide();
    }
}
