namespace PRIDALOR.Dependencies
{
    /// <summary>
    /// The installed app's version name and build number.
    /// </summary>
    public interface IAppVersion
    {
        string GetVersionNumber();
        string GetBuildNumber();
    }
}
