/*
 * Carries one crop advisory reply: a success flag, messages typed as object rather than string,
 * and separate lists of advisory details, images, audio, crop mappings and favourites, each null
 * unless assigned.
 */
using System.Collections.Generic;

namespace PRIDALOR.Models
{
    public class CropAdvisoryDetailsModel
    {
        public bool IsSuccessful { get; set; }
        public object SuccessMessage { get; set; }
        public object ErrorMessage { get; set; }

        public List<ObjCropAdvisoryDetail> ObjCropAdvisoryDetailsList { get; set; }
        public List<ObjCropAdvisoryImage> ObjCropAdvisoryImageList { get; set; }
        public List<ObjCropAdvisoryAudio> ObjCropAdvisoryAudioList { get; set; }
        public List<ObjCropAdvisoryCrop> ObjCropAdvisoryCropMappList { get; set; }
        public List<ObjCropAdvisoryFavList> ObjCropAdvisoryFavList { get; set; }
    }
}
