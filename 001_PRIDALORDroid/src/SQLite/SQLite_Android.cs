/*
 * Supplies SQLite connections to the shared code on Android, each pointing at the same database
 * file in the app's personal documents folder.
 */
using SQLite;
using System.IO;
using Xamarin.Forms;
using PRIDALOR.DI;
using PRIDALOR.Services.DataBase;
using PRIDALOR.SQLite;
using Plugin.CurrentActivity;

[assembly: Dependency(typeof(PRIDALOR.Droid.SQLite.SQLite_Android))]
namespace PRIDALOR.Droid.SQLite
{
    public class SQLite_Android : ISQLite
    {
        public SQLite_Android()
        {

        }
        #region ISQLite implementation
        /// <summary>
        /// Each call creates a new async connection, so callers get separate connection objects to
        /// one file. The true argument stores DateTime values as ticks.
        /// </summary>
        public SQLiteAsyncConnection GetConnection()
        {
            var sqliteFilename = "Pridalorsql.db3";
            string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            string path = Path.Combine(documentsPath, sqliteFilename);
            var conn = new SQLiteAsyncConnection(path, true);

            return conn;
        }
        #endregion
    }
}
