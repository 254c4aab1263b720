namespace PRIDALOR.Models.EnumList
{
    /// <summary>
    /// The two states whose places below a district are agro-sub-divisions (AsdID) rather than
    /// blocks.
    /// </summary>
    public enum StateEnum
    {
        Karnataka = 28,
        UTTRAKHAND = 36
    }
}
