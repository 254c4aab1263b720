namespace PRIDALOR.Models
{
    /// <summary>
    /// One favourite advisory. The list page shows it; on a tap every item is copied by JSON into
    /// ObjCropAdvisoryDetail for the detail page, so the advisory texts that page shows travel here
    /// under the same names. CCropImg is the category icon the page sets.
    /// </summary>
    public class ObjCropAdvisoryFavList
    {
        public int CropAdvisoryID { get; set; }
        public int CategoryID { get; set; }
        public string Category { get; set; }
        public string Title { get; set; }
        public string CreatedDate { get; set; }
        public string Location { get; set; }
        public string CropImageURL { get; set; }
        public string CCropImg { get; set; }
        public int StateID { get; set; }
        public int DistrictID { get; set; }
        public int BlockID { get; set; }
        public int AsdID { get; set; }
        public int FavouriteID { get; set; }
        public int FeedbackID { get; set; }
        public int AvgFeedback { get; set; }
        public bool NoFeedBack { get; set; }
        public bool FeedBackOne { get; set; }
        public bool FeedBackTwo { get; set; }
        public bool FeedBackThree { get; set; }
        public bool FeedBackFour { get; set; }
        public bool FeedBackFive { get; set; }
        public string VarietyName { get; set; }
        public string PeriodStartDate { get; set; }
        public string PeriodEndDate { get; set; }
        public string BriefText { get; set; }
        public string BriefTextRegional { get; set; }
        public string Recommendations { get; set; }
        public string RecommendationsRegional { get; set; }
        public string WeatherCondition { get; set; }
        public string WeatherConditionRegional { get; set; }
        public string AgroAdvisoryDetails { get; set; }
        public string AgroAdvisoryDetailsRegional { get; set; }
        public string YouTubeLink { get; set; }
    }
}
