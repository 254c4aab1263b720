namespace PRIDALOR.Models
{
    /// <summary>
    /// One crop of the All Crops reply; VarietyName stands in for an empty CropName.
    /// </summary>
    public class objPopListByCropCategoryId
    {
        public int CropID { get; set; }
        public int CropCategoryID { get; set; }
        public string CropName { get; set; }
        public string VarietyName { get; set; }
        public string CropImageURL { get; set; }
    }
}
