/*
 * Builds a flat crop advisory object by copying fields from a CropAdvisoryDetails database row,
 * one assignment per property, in its single constructor. A null row is accepted and leaves every
 * property at its default. Many properties are never filled by the constructor, including the
 * nested lists, the Object-typed fields, D1 to D5, Type, SMSAlert and the variety fields. These
 * stay at their defaults unless a caller sets them afterwards.
 */
using PRIDALOR.Services.DataBase.Tables;
using System;
using System.Collections.Generic;

namespace PRIDALOR.Models
{
        /// <summary>
        /// With only the one-argument constructor declared, C# provides no parameterless
        /// constructor, so every instance is made from a CropAdvisoryDetails value or an explicit
        /// null.
        /// </summary>
        public class ObjCropAdvisoryDetail
        {
            /// <summary>
            /// The constructor copies the row field by field. Reference-typed values such as
            /// strings and ImageBytes are assigned by reference, so the byte array is shared with
            /// the source row and changing its contents on one side shows on the other.
            /// </summary>
            public ObjCropAdvisoryDetail(CropAdvisoryDetails cropAdvisoryDetails)
            {
                // Returning early on null gives an instance with zero IDs, null strings and false
                // flags rather than throwing.
                if (cropAdvisoryDetails == null)
                    return;
                this.CropAdvisoryID = cropAdvisoryDetails.CropAdvisoryID;
                this.CategoryID = cropAdvisoryDetails.CategoryID;
                this.Title = cropAdvisoryDetails.Title;
                this.ScientistID = cropAdvisoryDetails.ScientistID;
                this.Id = cropAdvisoryDetails.Id;
                this.StateID = cropAdvisoryDetails.StateID;
                this.CropID = cropAdvisoryDetails.CropID;
                this.CropName = cropAdvisoryDetails.CropName;
                this.Recommendations = cropAdvisoryDetails.Recommendations;
                this.State = cropAdvisoryDetails.State;
                this.Location = cropAdvisoryDetails.Location;
                this.Category = cropAdvisoryDetails.Category;
                // CropImageURL is filled from LocalFilePath, not from a URL field of the row, so
                // CropImageURL and LocalFilePath end up with the same value.
                this.CropImageURL = cropAdvisoryDetails.LocalFilePath;
                this.Createdby = cropAdvisoryDetails.Createdby;
                this.Updatedby = cropAdvisoryDetails.Updatedby;
                this.ImageBytes = cropAdvisoryDetails.ImageBytes;
                this.LanguageType = cropAdvisoryDetails.LanguageType;
                this.RefreshDateTime = cropAdvisoryDetails.RefreshDateTime;
                this.CreatedDate = cropAdvisoryDetails.CreatedDate;
                this.LocalFilePath = cropAdvisoryDetails.LocalFilePath;
                this.CategoryIcon = cropAdvisoryDetails.CategoryIcon;
                this.BlockID = cropAdvisoryDetails.BlockID;
                this.DistrictID = cropAdvisoryDetails.DistrictID;
                this.AsdID = cropAdvisoryDetails.AsdID;
                this.FeedbackID = cropAdvisoryDetails.FeedbackID;
                this.Rating = cropAdvisoryDetails.Rating;
                this.FavouriteID = cropAdvisoryDetails.FavouriteID;
                this.District = cropAdvisoryDetails.District;
                this.Block = cropAdvisoryDetails.Block;
                this.AsdName = cropAdvisoryDetails.AsdName;
                this.PeriodStartDate = cropAdvisoryDetails.PeriodStartDate;
                this.PeriodEndDate = cropAdvisoryDetails.PeriodEndDate;
                this.WeatherCondition = cropAdvisoryDetails.WeatherCondition;                
                this.AgroAdvisoryDetails = cropAdvisoryDetails.AgroAdvisoryDetails;
                this.BriefText = cropAdvisoryDetails.BriefText;
                this.YouTubeLink = cropAdvisoryDetails.YouTubeLink;                
                this.CAMID = cropAdvisoryDetails.CAMID;
                this.AvgFeedback = cropAdvisoryDetails.AvgFeedback;
                this.NoFeedBack = cropAdvisoryDetails.NoFeedBack;
                this.FeedBackOne = cropAdvisoryDetails.FeedBackOne;
                this.FeedBackThree = cropAdvisoryDetails.FeedBackThree;
                this.FeedBackTwo = cropAdvisoryDetails.FeedBackTwo;
                this.FeedBackFour = cropAdvisoryDetails.FeedBackFour;
                this.FeedBackFive = cropAdvisoryDetails.FeedBackFive;
                this.BriefTextRegional = cropAdvisoryDetails.BriefTextRegional;
                this.RecommendationsRegional = cropAdvisoryDetails.RecommendationsRegional;
                this.WeatherConditionRegional = cropAdvisoryDetails.WeatherConditionRegional;
                this.AgroAdvisoryDetailsRegional = cropAdvisoryDetails.AgroAdvisoryDetailsRegional;
                this.RegionalLanguage = cropAdvisoryDetails.RegionalLanguage;
            }
            public Int32 CropAdvisoryID { get; set; }


            public Int32 CategoryID { get; set; }


            public String Title { get; set; }


            public Int32 ScientistID { get; set; }


            public Int32 Id { get; set; }


            public Int32 StateID { get; set; }


            public Int32 CropID { get; set; }


            public String CropName { get; set; }


            public String Recommendations { get; set; }


            public String State { get; set; }


            public String Location { get; set; }


            public String Category { get; set; }


            /// <summary>
            /// This holds whatever path the constructor copied from LocalFilePath; writing one of
            /// the two later does not update the other.
            /// </summary>
            public String CropImageURL { get; set; }


            public Int32 Createdby { get; set; }


            public Int32 Updatedby { get; set; }


            public Byte[] ImageBytes { get; set; }


            public String LanguageType { get; set; }


            public String RefreshDateTime { get; set; }


            public String CreatedDate { get; set; }

           
            /// <summary>
            /// The constructor does not set this, so it stays null unless assigned afterwards.
            /// </summary>
            public String Type { get; set; }


            public String LocalFilePath { get; set; }


            public String CategoryIcon { get; set; }


            public Int32 DistrictID { get; set; }


            public Int32 BlockID { get; set; }


            public Int32 AsdID { get; set; }

           
            public Int32 FeedbackID { get; set; }


            public Int32 Rating { get; set; }


            /// <summary>
            /// This stays false after construction, because the constructor copies no SMS alert
            /// value from the row.
            /// </summary>
            public Boolean SMSAlert { get; set; }


            public Int32 FavouriteID { get; set; }


            /// <summary>
            /// These list properties are never created or filled here and stay null, so a consumer
            /// must check before iterating them.
            /// </summary>
            public List<ObjCropAdvisoryDistrict> ObjDistrictList { get; set; }


            public List<ObjCropAdvisoryAsd> ObjAsdList { get; set; }


            public List<ObjCropAdvisoryBlock> ObjBlockList { get; set; }


            public List<ObjCropAdvisoryCrop> ObjCropList { get; set; }

            public List<ObjCropAdvisoryImage> ObjCropAdvisoryImageList { get; set; }


            public String District { get; set; }


            public String Block { get; set; }


            public String AsdName { get; set; }


            public String BriefText { get; set; }


            /// <summary>
            /// These Object-typed properties are untouched by the constructor and stay null.
            /// </summary>
            public Object SMSLanguage { get; set; }


            public Object BlocksList { get; set; }


            public Object DistricsList { get; set; }


            public Object BlockList { get; set; }


            public Object DistrictList { get; set; }


            public Object PhoneNumber { get; set; }


            public Object Institution { get; set; }


            public String PeriodStartDate { get; set; }


            public String PeriodEndDate { get; set; }


            public String WeatherCondition { get; set; }


            public String AgroAdvisoryDetails { get; set; }

           
            public String YouTubeLink { get; set; }


            public Int32 CAMID { get; set; }


            public Int32 AvgFeedback { get; set; }


            /// <summary>
            /// D1 to D5 are not copied from the row and stay false after construction.
            /// </summary>
            public Boolean D1 { get; set; }


            public Boolean D2 { get; set; }


            public Boolean D3 { get; set; }


            public Boolean D4 { get; set; }


            public Boolean D5 { get; set; }


            public Object ObjCropAdvisoryAudio { get; set; }


            /// <summary>
            /// Unlike D1 to D5, NoFeedBack and FeedBackOne to FeedBackFive are copied straight from
            /// the row, so they reflect the stored values.
            /// </summary>
            public Boolean NoFeedBack { get; set; }


            public Boolean FeedBackOne { get; set; }


            public Boolean FeedBackTwo { get; set; }


            public Boolean FeedBackThree { get; set; }


            public Boolean FeedBackFour { get; set; }

           
            public Boolean FeedBackFive { get; set; }


            /// <summary>
            /// VarietyName and VarietyId are not copied and stay null and zero after construction.
            /// </summary>
            public String VarietyName { get; set; }


            public Int32 VarietyId { get; set; }


            /// <summary>
            /// The four regional text fields and RegionalLanguage are copied from the row alongside
            /// their non-regional counterparts, so both forms are present in one instance.
            /// </summary>
            public String BriefTextRegional { get; set; }


            public String RecommendationsRegional { get; set; }


            public String WeatherConditionRegional { get; set; }


            public String AgroAdvisoryDetailsRegional { get; set; }


            public string RegionalLanguage { get; set; }
        }
    
}
