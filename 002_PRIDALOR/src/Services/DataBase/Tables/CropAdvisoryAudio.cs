using SQLite;

namespace PRIDALOR.Services.DataBase.Tables
{
    /// <summary>
    /// One advisory attachment as given by the reply, keyed by its attachment id CAAID.
    /// </summary>
    public class CropAdvisoryAudio
    {
        [PrimaryKey]
        public int CAAID { get; set; }
        public int CropAdvisoryID { get; set; }
        public string Type { get; set; }
        public string ImagePath { get; set; }
        public string ThumbNailImageName { get; set; }
        public int Createdby { get; set; }
        public int Updatedby { get; set; }
        public string RefreshDateTime { get; set; }
        public string CreatedDate { get; set; }
    }
}
