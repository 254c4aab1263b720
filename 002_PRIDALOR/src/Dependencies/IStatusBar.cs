using Xamarin.Forms;

namespace PRIDALOR.Dependencies
{
    /// <summary>
    /// Sets the colour of the platform's status bar.
    /// </summary>
    public interface IStatusBar
    {
        void SetStatusBar(Color color);
    }
}
