namespace PRIDALOR.Models
{
    /// <summary>
    /// One attachment of an advisory reply, images and audio alike (Type "Image" or "Audio"). For
    /// images ThumbNailImageName is a data URI ("data:image/png;base64," and the base64 text).
    /// </summary>
    public class ObjCropAdvisoryImage
    {
        public int CAAID { get; set; }
        public int CropAdvisoryID { get; set; }
        public string Type { get; set; }
        public string ImagePath { get; set; }
        public string ThumbNailImageName { get; set; }
        public string ByteStream { get; set; }
        public int Createdby { get; set; }
        public int Updatedby { get; set; }
        public string RefreshDateTime { get; set; }
        public string CreatedDate { get; set; }
    }

    /// <summary>
    /// Element of ObjCropAdvisoryAudioList; the app reads no member of it.
    /// </summary>
    public class ObjCropAdvisoryAudio
    {
    }

    /// <summary>
    /// One crop linked to an advisory.
    /// </summary>
    public class ObjCropAdvisoryCrop
    {
        public int CACMID { get; set; }
        public int CropAdvisoryID { get; set; }
        public int CropID { get; set; }
        public string CropName { get; set; }
        public int Createdby { get; set; }
        public int Updatedby { get; set; }
        public string RefreshDateTime { get; set; }
    }

    /// <summary>
    /// Element of ObjCropAdvisoryDetail.ObjDistrictList; the app reads no member of it.
    /// </summary>
    public class ObjCropAdvisoryDistrict
    {
    }

    /// <summary>
    /// Element of ObjCropAdvisoryDetail.ObjAsdList; the app reads no member of it.
    /// </summary>
    public class ObjCropAdvisoryAsd
    {
    }

    /// <summary>
    /// Element of ObjCropAdvisoryDetail.ObjBlockList; the app reads no member of it.
    /// </summary>
    public class ObjCropAdvisoryBlock
    {
    }
}
