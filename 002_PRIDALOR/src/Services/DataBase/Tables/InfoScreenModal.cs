/*
 * Holds a single OnBoard string and declares no primary key attribute.
 */
namespace PRIDALOR.Services.DataBase.Tables
{
   public class InfoScreenModal
    {
        public string OnBoard { get; set; }
    }
}
