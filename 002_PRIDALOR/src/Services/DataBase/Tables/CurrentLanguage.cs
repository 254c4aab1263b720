/*
 * SQLite row storing a language name under an integer key, cleared by DeleteALLTables.
 */
using SQLite;

namespace PRIDALOR.Services.DataBase.Tables
{
   public class CurrentLanguage
    {
        [global::SQLite.PrimaryKey]
        public int CurrentLanguageId { get; set; }
        public string LanguageName { get; set; }
    }
}
