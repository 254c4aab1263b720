/*
 * Holds a crop-mapping response: a success flag, both messages, and a concrete List of
 * objPopListByCropCategoryId entries.
 */
using System.Collections.Generic;

namespace PRIDALOR.Models
{
    public class GetCropModel
    {
        public bool IsSuccessful { get; set; }
        public string SuccessMessage { get; set; }
        public string ErrorMessage { get; set; }
        public List<objPopListByCropCategoryId> ObjCropAdvisoryCropMappList { get; set; }
    }
}
