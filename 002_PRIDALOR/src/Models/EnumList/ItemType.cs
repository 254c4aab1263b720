namespace PRIDALOR
{
    /// <summary>
    /// The page a side-menu item opens (MasterPageMenuItem.PageType).
    /// </summary>
    public enum ItemType
    {
        AllCrops,
        Favourites,
        NowCast,
        Notifications,
        LanguageSelection,
        Disclaimer,
        About,
        Logout
    }
}
