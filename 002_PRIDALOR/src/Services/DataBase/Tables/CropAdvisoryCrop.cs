using SQLite;

namespace PRIDALOR.Services.DataBase.Tables
{
    /// <summary>
    /// One crop linked to an advisory, keyed by the mapping id CACMID.
    /// </summary>
    public class CropAdvisoryCrop
    {
        [PrimaryKey]
        public int CACMID { get; set; }
        public int CropAdvisoryID { get; set; }
        public int CropID { get; set; }
        public string CropName { get; set; }
        public int Createdby { get; set; }
        public int Updatedby { get; set; }
        public string RefreshDateTime { get; set; }
    }
}
