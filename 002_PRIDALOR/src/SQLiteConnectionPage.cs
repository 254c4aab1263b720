namespace PRIDALOR
{
    /// <summary>
    /// The object behind App.Database, created on first access. The app's tables are reached
    /// through APIConstants._gbconnection, so it holds nothing else.
    /// </summary>
    public class SQLiteConnectionPage
    {
    }
}
