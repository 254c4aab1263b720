using System.Globalization;

namespace PRIDALOR.DI
{
    /// <summary>
    /// The culture the app's texts follow, read and set on the platform.
    /// </summary>
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
    }
}
