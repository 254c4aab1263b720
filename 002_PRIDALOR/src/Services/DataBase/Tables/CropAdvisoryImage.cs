/*
 * Defines the SQLite row for one advisory attachment, with CAAID as key, so a second insert for
 * the same attachment cannot sit beside the first. ByteStream, ThumbnailBytes, LocalFilePath and
 * AudioPath are all nullable text columns.
 */
using SQLite;

namespace PRIDALOR.Services.DataBase.Tables
{
    /// <summary>
    /// One advisory attachment (image or audio), keyed by its attachment id CAAID.
    /// </summary>
    public class CropAdvisoryImage
    {
        [PrimaryKey]
        public int CAAID { get; set; }
        public int CropAdvisoryID { get; set; }
        public string Type { get; set; }
        public string ImagePath { get; set; }
        public string ByteStream { get; set; }
        public string ThumbnailBytes { get; set; }
        public string LocalFilePath { get; set; }
        public string AudioPath { get; set; }
        public int Createdby { get; set; }
        public int Updatedby { get; set; }
        public string RefreshDateTime { get; set; }
        public string CreatedDate { get; set; }
    }
}
