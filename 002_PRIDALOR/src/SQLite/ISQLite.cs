using SQLite;

namespace PRIDALOR.SQLite
{
    /// <summary>
    /// Gives the connection to the app's database file; each platform supplies it.
    /// </summary>
    public interface ISQLite
    {
        SQLiteAsyncConnection GetConnection();
    }
}
