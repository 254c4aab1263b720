namespace PRIDALOR.PCLUtils
{
    /// <summary>
    /// The bottom tab last tapped (APIConstants.PreviousClicked).
    /// </summary>
    public enum BottomTabs
    {
        Home,
        Past,
        Forecast,
        Location
    }
}
