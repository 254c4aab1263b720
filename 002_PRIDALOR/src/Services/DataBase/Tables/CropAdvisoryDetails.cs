/*
 * Defines the SQLite row shape for the dashboard's advisories, and each public property becomes a
 * column of the same name. It carries every column of CropAdvisoryCurrentDetails. It adds AsdID
 * and AsdName, category icon texts, an image blob and regional-language copies of four advisory
 * texts.
 */
using SQLite;

namespace PRIDALOR.Services.DataBase.Tables
{
    /// <summary>
    /// One stored advisory of the dashboard list, keyed by the row Id of the reply (several rows
    /// may share a CropAdvisoryID).
    /// </summary>
    public class CropAdvisoryDetails
    {
        /// <summary>
        /// Keyed by Id rather than CropAdvisoryID, so inserting the same advisory under a new Id
        /// adds a row instead of replacing one.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        public int CropAdvisoryID { get; set; }
        public int CategoryID { get; set; }
        public string Category { get; set; }
        public int CropID { get; set; }
        public string CropName { get; set; }
        public string Title { get; set; }
        public int StateID { get; set; }
        public string State { get; set; }
        public int DistrictID { get; set; }
        public string District { get; set; }
        public int BlockID { get; set; }
        public string Block { get; set; }
        public string Location { get; set; }
        public int Createdby { get; set; }
        public int Updatedby { get; set; }
        public string CreatedDate { get; set; }
        public string RefreshDateTime { get; set; }
        public string LocalFilePath { get; set; }
        public string Recommendations { get; set; }
        public string BriefText { get; set; }
        public string PeriodStartDate { get; set; }
        public string PeriodEndDate { get; set; }
        public string WeatherCondition { get; set; }
        public string AgroAdvisoryDetails { get; set; }
        public string YouTubeLink { get; set; }
        public int FeedbackID { get; set; }
        public int Rating { get; set; }
        public int FavouriteID { get; set; }
        public int CAMID { get; set; }
        public int AvgFeedback { get; set; }
        public bool NoFeedBack { get; set; }
        public bool FeedBackOne { get; set; }
        public bool FeedBackTwo { get; set; }
        public bool FeedBackThree { get; set; }
        public bool FeedBackFour { get; set; }
        public bool FeedBackFive { get; set; }
        public int ScientistID { get; set; }
        /// <summary>
        /// Like every int column here, AsdID reads 0 when it was never set.
        /// </summary>
        public int AsdID { get; set; }
        public string AsdName { get; set; }
        public string StateName { get; set; }
        public string CategoryIcon { get; set; }
        public string CCImg { get; set; }
        public string Type { get; set; }
        public string LanguageType { get; set; }
        /// <summary>
        /// The SQLite library stores a byte[] as a blob, so the image is kept inside the row
        /// itself.
        /// </summary>
        public byte[] ImageBytes { get; set; }
        /// <summary>
        /// Each Regional text pairs with the base column of the same stem, such as BriefText and
        /// BriefTextRegional. RegionalLanguage is a separate text column beside them.
        /// </summary>
        public string RecommendationsRegional { get; set; }
        public string BriefTextRegional { get; set; }
        public string WeatherConditionRegional { get; set; }
        public string AgroAdvisoryDetailsRegional { get; set; }
        public string RegionalLanguage { get; set; }
    }
}
