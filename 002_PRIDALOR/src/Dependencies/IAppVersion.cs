namespace PRIDALOR.Dependencies
{
    /// <summary>
    /// The installed app's version name.
    /// </summary>
    public interface IAppVersion
    {
        string GetVersionNumber();
    }
}
