/*
 * Carries the result of a crop-category request: a success flag, a success message, an error
 * message and a list of category entries. Each entry holds IDs and names, an image name with raw
 * thumbnail bytes, and audit fields.
 */
using System;
using System.Collections.Generic;

namespace PRIDALOR.Models
{
    public class GetCropCategoryModel
    {
        public bool IsSuccessful { get; set; }
        public string SuccessMessage { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Typed as IList, so any list implementation can be assigned. Like any reference property,
        /// it stays null until something is set.
        /// </summary>
        public IList<objCropCategoryByPop> ObjCropAdvisoryCropCategoryList { get; set; }

    }
    public partial class objCropCategoryByPop
    {
        public int CropCategoryID { get; set; }
        public string CropCategoryName { get; set; }
        public string ImageName { get; set; }
        public byte[] ThumbNailBytes { get; set; }
        public string RefreshDateTime { get; set; }
        public string LanguageType { get; set; }
        public int CropAdvisoryID { get; set; }
        public string CropCategory { get; set; }
        public int ID { get; set; }
        public string Type { get; set; }
        public int Createdby { get; set; }
        public int Updatedby { get; set; }

    }
}
