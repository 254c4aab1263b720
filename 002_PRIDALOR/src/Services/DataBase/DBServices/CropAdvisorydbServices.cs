/*
 * Copies crop advisory records, their image and audio entries and their crop links from model
 * objects into tables on the shared connection APIConstants._gbconnection, and reads them back
 * with simple filters. Each insert method walks its input list, fills one reused table object per
 * item, tries an insert, falls back to an update when the insert throws, and returns true once any
 * row has been written. Only the full advisory insert clears its table first; the
 * current-location, image, audio and crop inserts add to what is already stored. Image bytes and
 * base64 thumbnails are written to files through Utils, and the row keeps the returned file path.
 * The read methods return the connection's query task without awaiting it, so a failure while the
 * query runs reaches the caller at its await, while a failure while building the query makes the
 * method return null.
 */
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Services.DataBase.Tables;
using PCLStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PRIDALOR.Services.DataBase.DBServices
{
    /// <summary>
    /// Every member is static, so the class keeps no per-instance state and all methods share
    /// APIConstants._gbconnection; if that connection is not ready, the insert methods catch the
    /// exception and return false, and the read methods return null.
    /// </summary>
    public class CropAdvisorydbServices
    {
        /// <summary>
        /// Static, so one list is shared by every caller for the life of the process; it starts
        /// empty and nothing in this class adds to it.
        /// </summary>
        public static List<CropAdvisoryCrop> AdvisoryCropsList = new List<CropAdvisoryCrop>();

        /// <summary>
        /// Replaces the whole CropAdvisoryDetails table with the given items: it deletes all rows,
        /// then writes each item in turn. It returns true if at least one row was written, and
        /// false for a null or empty list or when every write failed. Exceptions are caught and not
        /// rethrown, so the caller learns of failures only through the returned flag.
        /// </summary>
        public static async Task<bool> InsertCropAdvisoryDetails(List<ObjCropAdvisoryDetail> objCrpAdvsList)
        {
            // Set to true on each successful write and never set back to false, so a later failed
            // item does not undo an earlier success.
            bool res = false;
            try
            {
                // One object is reused for every item. Each write is awaited before the next item
                // overwrites the fields, so each row gets its own values. Any field not assigned
                // in a given pass keeps the previous item's value.
                CropAdvisoryDetails _CropAdvisoryDetails = new CropAdvisoryDetails();
                if (objCrpAdvsList != null)
                {
                    // The delete sits inside this check, so a null or empty list leaves the stored
                    // advisories untouched instead of wiping them.
                    if (objCrpAdvsList.Count > 0)
                    {
                        // Clears the table before the loop, so rows from an earlier download that
                        // are missing from this list do not survive. If the delete throws, the
                        // outer catch skips the whole loop and the method returns false.
                        var oldData = await APIConstants._gbconnection.DeleteAllAsync<CropAdvisoryDetails>();
                        for (int i = 0; i < objCrpAdvsList.Count; i++)
                        {
                            _CropAdvisoryDetails.Id = objCrpAdvsList[i].Id;
                            _CropAdvisoryDetails.CropAdvisoryID = objCrpAdvsList[i].CropAdvisoryID;
                            _CropAdvisoryDetails.CropID = objCrpAdvsList[i].CropID;
                            _CropAdvisoryDetails.CategoryID = objCrpAdvsList[i].CategoryID;
                            _CropAdvisoryDetails.Category = objCrpAdvsList[i].Category;
                            _CropAdvisoryDetails.Createdby = objCrpAdvsList[i].Createdby;
                            _CropAdvisoryDetails.Updatedby = objCrpAdvsList[i].Updatedby;
                            _CropAdvisoryDetails.CreatedDate = objCrpAdvsList[i].CreatedDate;
                            _CropAdvisoryDetails.Title = objCrpAdvsList[i].Title;
                            _CropAdvisoryDetails.StateID = objCrpAdvsList[i].StateID;
                            _CropAdvisoryDetails.DistrictID = objCrpAdvsList[i].DistrictID;
                            _CropAdvisoryDetails.BlockID = objCrpAdvsList[i].BlockID;
                            _CropAdvisoryDetails.AsdID = objCrpAdvsList[i].AsdID;
                            _CropAdvisoryDetails.CropID = objCrpAdvsList[i].CropID;
                            // The same URL goes into both CCImg and LocalFilePath. Unlike the
                            // current-location method, no image file is stored here, so
                            // LocalFilePath holds a URL, not a path on the device.
                            _CropAdvisoryDetails.CCImg = objCrpAdvsList[i].CropImageURL;
                            _CropAdvisoryDetails.ImageBytes = objCrpAdvsList[i].ImageBytes;
                            _CropAdvisoryDetails.LanguageType = objCrpAdvsList[i].LanguageType;

                            _CropAdvisoryDetails.RegionalLanguage = objCrpAdvsList[i].RegionalLanguage;

                            _CropAdvisoryDetails.CropName = objCrpAdvsList[i].CropName;
                            _CropAdvisoryDetails.State = objCrpAdvsList[i].State;
                            _CropAdvisoryDetails.District = objCrpAdvsList[i].District;
                            _CropAdvisoryDetails.Block = objCrpAdvsList[i].Block;
                            _CropAdvisoryDetails.AsdName = objCrpAdvsList[i].AsdName;
                            _CropAdvisoryDetails.Location = objCrpAdvsList[i].Location;
                            _CropAdvisoryDetails.Recommendations = objCrpAdvsList[i].Recommendations;

                            _CropAdvisoryDetails.RecommendationsRegional = objCrpAdvsList[i].RecommendationsRegional;
                            _CropAdvisoryDetails.FeedbackID = objCrpAdvsList[i].FeedbackID;
                            _CropAdvisoryDetails.Rating = objCrpAdvsList[i].Rating;
                            _CropAdvisoryDetails.BriefText = objCrpAdvsList[i].BriefText;

                            _CropAdvisoryDetails.BriefTextRegional = objCrpAdvsList[i].BriefTextRegional;
                            _CropAdvisoryDetails.PeriodStartDate = objCrpAdvsList[i].PeriodStartDate;
                            _CropAdvisoryDetails.PeriodEndDate = objCrpAdvsList[i].PeriodEndDate;
                            _CropAdvisoryDetails.WeatherCondition = objCrpAdvsList[i].WeatherCondition;

                            _CropAdvisoryDetails.WeatherConditionRegional = objCrpAdvsList[i].WeatherConditionRegional;
                            _CropAdvisoryDetails.AgroAdvisoryDetails = objCrpAdvsList[i].AgroAdvisoryDetails;
                            _CropAdvisoryDetails.AgroAdvisoryDetailsRegional = objCrpAdvsList[i].AgroAdvisoryDetailsRegional;
                            _CropAdvisoryDetails.FavouriteID = objCrpAdvsList[i].FavouriteID;
                            _CropAdvisoryDetails.CAMID = objCrpAdvsList[i].CAMID;
                            _CropAdvisoryDetails.AvgFeedback = objCrpAdvsList[i].AvgFeedback;

                            _CropAdvisoryDetails.YouTubeLink = objCrpAdvsList[i].YouTubeLink;
                            _CropAdvisoryDetails.RefreshDateTime = objCrpAdvsList[i].RefreshDateTime;
                            _CropAdvisoryDetails.LocalFilePath = objCrpAdvsList[i].CropImageURL;
                            // An empty or null URL is replaced by a fixed image name, so the row
                            // never stores an empty LocalFilePath from this step.
                            if (string.IsNullOrEmpty(_CropAdvisoryDetails.LocalFilePath))
                            {
                                _CropAdvisoryDetails.LocalFilePath = "defult_crop_plane";
                            }

                            try
                            {
                                // Turns AvgFeedback into six flags, exactly one of which is true
                                // after a matching branch. For example, FeedbackID 12 with
                                // AvgFeedback 3 sets FeedBackThree only. FeedbackID 0 or below
                                // takes the else branch and sets NoFeedBack whatever the average
                                // is.
                                if (_CropAdvisoryDetails.FeedbackID > 0)
                                {
                                    // These are separate ifs, not else-ifs, so each value is
                                    // tested against all six. A value that equals none of 0
                                    // through 5 matches no branch, and the flags keep what the
                                    // reused object last held.
                                    if (_CropAdvisoryDetails.AvgFeedback == 0)
                                    {
                                        _CropAdvisoryDetails.NoFeedBack = true;
                                        _CropAdvisoryDetails.FeedBackOne = false;
                                        _CropAdvisoryDetails.FeedBackTwo = false;
                                        _CropAdvisoryDetails.FeedBackThree = false;
                                        _CropAdvisoryDetails.FeedBackFour = false;
                                        _CropAdvisoryDetails.FeedBackFive = false;
                                    }
                                    if (_CropAdvisoryDetails.AvgFeedback == 1)
                                    {
                                        _CropAdvisoryDetails.NoFeedBack = false;
                                        _CropAdvisoryDetails.FeedBackOne = true;
                                        _CropAdvisoryDetails.FeedBackTwo = false;
                                        _CropAdvisoryDetails.FeedBackThree = false;
                                        _CropAdvisoryDetails.FeedBackFour = false;
                                        _CropAdvisoryDetails.FeedBackFive = false;
                                    }
                                    if (_CropAdvisoryDetails.AvgFeedback == 2)
                                    {
                                        _CropAdvisoryDetails.NoFeedBack = false;
                                        _CropAdvisoryDetails.FeedBackOne = false;
                                        _CropAdvisoryDetails.FeedBackTwo = true;
                                        _CropAdvisoryDetails.FeedBackThree = false;
                                        _CropAdvisoryDetails.FeedBackFour = false;
                                        _CropAdvisoryDetails.FeedBackFive = false;
                                    }
                                    if (_CropAdvisoryDetails.AvgFeedback == 3)
                                    {
                                        _CropAdvisoryDetails.NoFeedBack = false;
                                        _CropAdvisoryDetails.FeedBackOne = false;
                                        _CropAdvisoryDetails.FeedBackTwo = false;
                                        _CropAdvisoryDetails.FeedBackThree = true;
                                        _CropAdvisoryDetails.FeedBackFour = false;
                                        _CropAdvisoryDetails.FeedBackFive = false;
                                    }
                                    if (_CropAdvisoryDetails.AvgFeedback == 4)
                                    {
                                        _CropAdvisoryDetails.NoFeedBack = false;
                                        _CropAdvisoryDetails.FeedBackOne = false;
                                        _CropAdvisoryDetails.FeedBackTwo = false;
                                        _CropAdvisoryDetails.FeedBackThree = false;
                                        _CropAdvisoryDetails.FeedBackFour = true;
                                        _CropAdvisoryDetails.FeedBackFive = false;
                                    }
                                    if (_CropAdvisoryDetails.AvgFeedback == 5)
                                    {
                                        _CropAdvisoryDetails.NoFeedBack = false;
                                        _CropAdvisoryDetails.FeedBackOne = false;
                                        _CropAdvisoryDetails.FeedBackTwo = false;
                                        _CropAdvisoryDetails.FeedBackThree = false;
                                        _CropAdvisoryDetails.FeedBackFour = false;
                                        _CropAdvisoryDetails.FeedBackFive = true;
                                    }


                                }
                                else
                                {
                                    // With no feedback record (FeedbackID not above zero),
                                    // NoFeedBack is forced on even if AvgFeedback is nonzero.
                                    _CropAdvisoryDetails.NoFeedBack = true;
                                    _CropAdvisoryDetails.FeedBackOne = false;
                                    _CropAdvisoryDetails.FeedBackTwo = false;
                                    _CropAdvisoryDetails.FeedBackThree = false;
                                    _CropAdvisoryDetails.FeedBackFour = false;
                                    _CropAdvisoryDetails.FeedBackFive = false;
                                }

                            }
                            catch (Exception ex)
                            {
                                // If setting the flags throws, the message is discarded and
                                // LocalFilePath is cleared; the row is still written below.
                                string tst = ex.Message.ToString();
                                _CropAdvisoryDetails.LocalFilePath = "";
                            }

                            try
                            {
                                // InsertOrReplaceAsync overwrites any row with the same primary
                                // key instead of failing. In practice, the update below runs only
                                // for other write errors.
                                await APIConstants._gbconnection.InsertOrReplaceAsync(_CropAdvisoryDetails);
                                res = true;
                            }
                            catch (System.Exception ex)
                            {
                                try
                                {
                                    // This second attempt runs only if the insert threw. If it
                                    // also throws, both messages are dropped and res keeps its
                                    // earlier value.
                                    await APIConstants._gbconnection.UpdateAsync(_CropAdvisoryDetails);
                                    res = true;
                                }
                                catch (System.Exception ex2)
                                {
                                    string tst = ex2.Message.ToString();
                                }

                                string tst1 = ex.Message.ToString();
                            }
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                // An exception outside the per-item try blocks, such as from the delete or from
                // reading the list, ends the loop early. Rows already written stay, and res
                // reports whether any were.
                string ser = ex.Message.ToString();
            }

            // True means one or more rows were written. It does not mean every item was stored.
            return res;
        }

        /// <summary>
        /// Writes advisories for the current location into CropAdvisoryCurrentDetails. Unlike
        /// InsertCropAdvisoryDetails, it does not delete old rows first. Each item is inserted, or
        /// updated if the insert throws, so repeated calls with the same keys update rows and new
        /// keys add rows. Returns true if any row was written, and false for a null or empty list
        /// or when every write failed.
        /// </summary>
        public static async Task<bool> InsertCurrentLocationCropAdvDetails(List<ObjCropAdvisoryDetail> objCrpAdvsList)
        {
            bool res = false;
            try
            {
                // A single object is reused across items, as in the full advisory insert.
                // LocalFilePath in particular can carry over from the previous item when no branch
                // below sets it.
                CropAdvisoryCurrentDetails _CropAdvisoryDetails = new CropAdvisoryCurrentDetails();
                if (objCrpAdvsList != null)
                {
                    if (objCrpAdvsList.Count > 0)
                    {
                        // There is no delete here, so the table grows across calls unless the keys
                        // collide and the update path overwrites them.
                        for (int i = 0; i < objCrpAdvsList.Count; i++)
                        {
                            _CropAdvisoryDetails.Id = objCrpAdvsList[i].Id;
                            _CropAdvisoryDetails.CropAdvisoryID = objCrpAdvsList[i].CropAdvisoryID;
                            _CropAdvisoryDetails.CropID = objCrpAdvsList[i].CropID;
                            _CropAdvisoryDetails.CategoryID = objCrpAdvsList[i].CategoryID;
                            _CropAdvisoryDetails.Category = objCrpAdvsList[i].Category;
                            _CropAdvisoryDetails.Createdby = objCrpAdvsList[i].Createdby;
                            _CropAdvisoryDetails.Updatedby = objCrpAdvsList[i].Updatedby;
                            _CropAdvisoryDetails.CreatedDate = objCrpAdvsList[i].CreatedDate;
                            _CropAdvisoryDetails.Title = objCrpAdvsList[i].Title;
                            _CropAdvisoryDetails.StateID = objCrpAdvsList[i].StateID;
                            _CropAdvisoryDetails.DistrictID = objCrpAdvsList[i].DistrictID;
                            _CropAdvisoryDetails.BlockID = objCrpAdvsList[i].BlockID;
                            _CropAdvisoryDetails.CropID = objCrpAdvsList[i].CropID;
                            _CropAdvisoryDetails.CropName = objCrpAdvsList[i].CropName;
                            _CropAdvisoryDetails.State = objCrpAdvsList[i].State;
                            _CropAdvisoryDetails.District = objCrpAdvsList[i].District;
                            _CropAdvisoryDetails.Block = objCrpAdvsList[i].Block;

                            _CropAdvisoryDetails.Location = objCrpAdvsList[i].Location;
                            _CropAdvisoryDetails.Recommendations = objCrpAdvsList[i].Recommendations;
                            _CropAdvisoryDetails.FeedbackID = objCrpAdvsList[i].FeedbackID;
                            _CropAdvisoryDetails.Rating = objCrpAdvsList[i].Rating;
                            _CropAdvisoryDetails.BriefText = objCrpAdvsList[i].BriefText;
                            _CropAdvisoryDetails.PeriodStartDate = objCrpAdvsList[i].PeriodStartDate;
                            _CropAdvisoryDetails.PeriodEndDate = objCrpAdvsList[i].PeriodEndDate;

                            _CropAdvisoryDetails.WeatherCondition = objCrpAdvsList[i].WeatherCondition;
                            _CropAdvisoryDetails.AgroAdvisoryDetails = objCrpAdvsList[i].AgroAdvisoryDetails;
                            _CropAdvisoryDetails.FavouriteID = objCrpAdvsList[i].FavouriteID;
                            _CropAdvisoryDetails.CAMID = objCrpAdvsList[i].CAMID;
                            _CropAdvisoryDetails.AvgFeedback = objCrpAdvsList[i].AvgFeedback;
                            _CropAdvisoryDetails.YouTubeLink = objCrpAdvsList[i].YouTubeLink;

                            // Fewer fields are copied than in the full advisory insert; the
                            // regional-language and AsdID/AsdName fields are left at their
                            // defaults or at what the reused object last held.
                            _CropAdvisoryDetails.RefreshDateTime = objCrpAdvsList[i].RefreshDateTime;
                            // Chooses LocalFilePath: a stored file when the item has image bytes,
                            // a bundled image name on Android and iOS otherwise, and an empty
                            // string if storing fails.
                            try
                            {
                                // Both a null array and a zero-length array count as no image, so
                                // no empty file is written.
                                if (objCrpAdvsList[i].ImageBytes != null && objCrpAdvsList[i].ImageBytes.Length != 0)
                                {
                                    // The folder is created or opened for each item that has
                                    // bytes. Every image from this method goes to the same
                                    // "CropPhotoCurrLoc" folder.
                                    IFolder CropAdvisoryCurrLocFolder = await Utils.CreateThumbnailBytesImagesFolder("CropPhotoCurrLoc");
                                    // Utils returns the name under which it saved the bytes, and
                                    // that name becomes the row's LocalFilePath.
                                    string filename = await Utils.StoreThumbnailImagesWithPath(CropAdvisoryCurrLocFolder, objCrpAdvsList[i].ImageBytes);
                                    _CropAdvisoryDetails.LocalFilePath = filename.ToString();
                                }
                                else
                                {
                                    // On platforms other than Android and iOS with no image bytes,
                                    // LocalFilePath is not assigned, so the row keeps the previous
                                    // item's path, or the default for the first item.
                                    if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
                                    {
                                        string filename;
                                        filename = "defult_crop.png";
                                        _CropAdvisoryDetails.LocalFilePath = filename.ToString();
                                    }
                                }
                            }
                            catch (System.Exception ex)
                            {
                                string tst = ex.Message.ToString();
                                // A failure while creating the folder or writing the file clears
                                // the path, but the item is still written to the table.
                                _CropAdvisoryDetails.LocalFilePath = "";
                            }

                            try
                            {
                                // Same mapping as in the full advisory insert: FeedbackID above
                                // zero uses AvgFeedback 0 to 5 to pick one flag, and anything else
                                // sets NoFeedBack.
                                if (_CropAdvisoryDetails.FeedbackID > 0)
                                {
                                    if (_CropAdvisoryDetails.AvgFeedback == 0)
                                    {
                                        _CropAdvisoryDetails.NoFeedBack = true;
                                        _CropAdvisoryDetails.FeedBackOne = false;
                                        _CropAdvisoryDetails.FeedBackTwo = false;
                                        _CropAdvisoryDetails.FeedBackThree = false;
                                        _CropAdvisoryDetails.FeedBackFour = false;
                                        _CropAdvisoryDetails.FeedBackFive = false;
                                    }
                                    if (_CropAdvisoryDetails.AvgFeedback == 1)
                                    {
                                        _CropAdvisoryDetails.NoFeedBack = false;
                                        _CropAdvisoryDetails.FeedBackOne = true;
                                        _CropAdvisoryDetails.FeedBackTwo = false;
                                        _CropAdvisoryDetails.FeedBackThree = false;
                                        _CropAdvisoryDetails.FeedBackFour = false;
                                        _CropAdvisoryDetails.FeedBackFive = false;
                                    }
                                    if (_CropAdvisoryDetails.AvgFeedback == 2)
                                    {
                                        _CropAdvisoryDetails.NoFeedBack = false;
                                        _CropAdvisoryDetails.FeedBackOne = false;
                                        _CropAdvisoryDetails.FeedBackTwo = true;
                                        _CropAdvisoryDetails.FeedBackThree = false;
                                        _CropAdvisoryDetails.FeedBackFour = false;
                                        _CropAdvisoryDetails.FeedBackFive = false;
                                    }
                                    if (_CropAdvisoryDetails.AvgFeedback == 3)
                                    {
                                        _CropAdvisoryDetails.NoFeedBack = false;
                                        _CropAdvisoryDetails.FeedBackOne = false;
                                        _CropAdvisoryDetails.FeedBackTwo = false;
                                        _CropAdvisoryDetails.FeedBackThree = true;
                                        _CropAdvisoryDetails.FeedBackFour = false;
                                        _CropAdvisoryDetails.FeedBackFive = false;
                                    }
                                    if (_CropAdvisoryDetails.AvgFeedback == 4)
                                    {
                                        _CropAdvisoryDetails.NoFeedBack = false;
                                        _CropAdvisoryDetails.FeedBackOne = false;
                                        _CropAdvisoryDetails.FeedBackTwo = false;
                                        _CropAdvisoryDetails.FeedBackThree = false;
                                        _CropAdvisoryDetails.FeedBackFour = true;
                                        _CropAdvisoryDetails.FeedBackFive = false;
                                    }
                                    if (_CropAdvisoryDetails.AvgFeedback == 5)
                                    {
                                        _CropAdvisoryDetails.NoFeedBack = false;
                                        _CropAdvisoryDetails.FeedBackOne = false;
                                        _CropAdvisoryDetails.FeedBackTwo = false;
                                        _CropAdvisoryDetails.FeedBackThree = false;
                                        _CropAdvisoryDetails.FeedBackFour = false;
                                        _CropAdvisoryDetails.FeedBackFive = true;
                                    }


                                }
                                else
                                {
                                    _CropAdvisoryDetails.NoFeedBack = true;
                                    _CropAdvisoryDetails.FeedBackOne = false;
                                    _CropAdvisoryDetails.FeedBackTwo = false;
                                    _CropAdvisoryDetails.FeedBackThree = false;
                                    _CropAdvisoryDetails.FeedBackFour = false;
                                    _CropAdvisoryDetails.FeedBackFive = false;
                                }

                            }
                            catch (Exception ex)
                            {
                                string tst = ex.Message.ToString();
                                _CropAdvisoryDetails.LocalFilePath = "";
                            }

                            try
                            {
                                // Plain InsertAsync throws when a row with the same key exists,
                                // and the catch below then updates that row instead. A re-sent
                                // advisory therefore replaces its stored copy.
                                await APIConstants._gbconnection.InsertAsync(_CropAdvisoryDetails);
                                res = true;
                            }
                            catch (System.Exception ex)
                            {
                                try
                                {
                                    // If the update also fails, the item is skipped silently and
                                    // the loop goes on to the next one.
                                    await APIConstants._gbconnection.UpdateAsync(_CropAdvisoryDetails);
                                    res = true;
                                }
                                catch (System.Exception ex2)
                                {
                                    string tst = ex2.Message.ToString();
                                }

                                string tst1 = ex.Message.ToString();
                            }
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                string ser = ex.Message.ToString();
            }

            // True once any item was inserted or updated, even if later items failed.
            return res;
        }

        /// <summary>
        /// Returns every stored full advisory. The task is returned unawaited; if starting the
        /// query throws, the exception is swallowed and null is returned, so a caller that awaits
        /// the result without a null check will fail there.
        /// </summary>
        public static Task<List<CropAdvisoryDetails>> GetAdvisoryDetails()
        {
            Task<List<CropAdvisoryDetails>> res = null;
            try
            {
                res = APIConstants._gbconnection.Table<CropAdvisoryDetails>().ToListAsync();

            }
            catch (Exception ex)
            {
                string tst1 = ex.Message.ToString();
            }
            return res;
        }

        /// <summary>
        /// Same pattern as GetAdvisoryDetails, but it reads the current-location table written by
        /// InsertCurrentLocationCropAdvDetails.
        /// </summary>
        public static Task<List<CropAdvisoryCurrentDetails>> GetCurrentLocAdvisoryDetails()
        {
            Task<List<CropAdvisoryCurrentDetails>> res = null;
            try
            {
                res = APIConstants._gbconnection.Table<CropAdvisoryCurrentDetails>().ToListAsync();

            }
            catch (Exception ex)
            {
                string tst1 = ex.Message.ToString();
            }
            return res;
        }

        /// <summary>
        /// Filters on CropAdvisoryID, not on the Id key, so the list can hold zero, one or several
        /// rows for that advisory. An unknown ID gives an empty list, not null.
        /// </summary>
        public static Task<List<CropAdvisoryDetails>> GetAdvisoryDetailsbyId(int ID)
        {
            Task<List<CropAdvisoryDetails>> res = null;
            try
            {
                // The Where predicate is applied by the connection's query, so only the matching
                // rows are loaded.
                res = APIConstants._gbconnection.Table<CropAdvisoryDetails>().Where(x => x.CropAdvisoryID == ID).ToListAsync();

            }
            catch (Exception ex)
            {
                string tst1 = ex.Message.ToString();
            }
            return res;
        }

        /// <summary>
        /// Stores the media entries attached to advisories in CropAdvisoryImage. Every entry gets a
        /// row, including "Audio" entries. For entries that are not "Audio", the base64 thumbnail
        /// carried in ThumbNailImageName is decoded and written as a file into Folder, and the row
        /// keeps that file's path. Rows are inserted, or updated if the insert throws. Returns true
        /// if any row was written.
        /// </summary>
        public static async Task<bool> InsertCropAdvisoryImages(List<ObjCropAdvisoryImage> objCrpAdvsImage, IFolder Folder)
        {
            bool res = false;
            try
            {
                // Reused across entries, so an "Audio" entry, or one with no thumbnail text, keeps
                // the ThumbnailBytes and LocalFilePath set for the previous entry.
                CropAdvisoryImage _CropAdvisoryImage = new CropAdvisoryImage();
                if (objCrpAdvsImage != null)
                {
                    if (objCrpAdvsImage.Count > 0)
                    {
                        for (int i = 0; i < objCrpAdvsImage.Count; i++)
                        {
                            _CropAdvisoryImage.CAAID = objCrpAdvsImage[i].CAAID;
                            _CropAdvisoryImage.CropAdvisoryID = objCrpAdvsImage[i].CropAdvisoryID;
                            _CropAdvisoryImage.Type = objCrpAdvsImage[i].Type;
                            _CropAdvisoryImage.ImagePath = objCrpAdvsImage[i].ImagePath;
                            _CropAdvisoryImage.ByteStream = objCrpAdvsImage[i].ByteStream;
                            _CropAdvisoryImage.Createdby = objCrpAdvsImage[i].Createdby;
                            _CropAdvisoryImage.Updatedby = objCrpAdvsImage[i].Updatedby;
                            _CropAdvisoryImage.RefreshDateTime = objCrpAdvsImage[i].RefreshDateTime;
                            _CropAdvisoryImage.CreatedDate = objCrpAdvsImage[i].CreatedDate;
                            // The test is an exact, case-sensitive match. A null Type or any other
                            // value, such as "Image", goes through thumbnail handling.
                            if (objCrpAdvsImage[i].Type != "Audio")
                            {
                                // Drops the first 22 characters of ThumbNailImageName and keeps
                                // the rest as base64 text. A null name, or a name shorter than 22
                                // characters, gives an empty remainder.
                                string tbyte = (objCrpAdvsImage[i].ThumbNailImageName != null && objCrpAdvsImage[i].ThumbNailImageName.Length >= 22) ? objCrpAdvsImage[i].ThumbNailImageName.Substring(22, objCrpAdvsImage[i].ThumbNailImageName.Length - 22) : "";
                                // The remaining base64 text is also kept in the row, so the
                                // decoded image can be rebuilt from the table as well as from the
                                // file.
                                _CropAdvisoryImage.ThumbnailBytes = tbyte;
                                try
                                {
                                    // A name of exactly 22 characters leaves an empty remainder
                                    // and skips the file step. For example, a 30-character name
                                    // keeps its last 8 characters and tries to decode those.
                                    if (_CropAdvisoryImage.ThumbnailBytes != "" && _CropAdvisoryImage.ThumbnailBytes.Length > 0)
                                    {
                                        // Convert.FromBase64String throws a FormatException when
                                        // the remainder is not valid base64; the catch below then
                                        // clears LocalFilePath and the row is still saved.
                                        string filename = await Utils.StoreThumbnailImagesWithPath(Folder, Convert.FromBase64String(_CropAdvisoryImage.ThumbnailBytes));
                                        _CropAdvisoryImage.LocalFilePath = filename.ToString();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // The row is still written with its base64 text but with no
                                    // file path.
                                    _CropAdvisoryImage.LocalFilePath = "";
                                }
                            }
                            try
                            {
                                // If the insert throws, for example on a duplicate key, the catch
                                // retries as an update of the existing row.
                                await APIConstants._gbconnection.InsertAsync(_CropAdvisoryImage);
                                res = true;
                            }
                            catch (System.Exception ex)
                            {
                                try
                                {
                                    await APIConstants._gbconnection.UpdateAsync(_CropAdvisoryImage);
                                    res = true;
                                }
                                catch (System.Exception ex2)
                                {
                                    string tst = ex2.Message.ToString();
                                }

                                string tst1 = ex.Message.ToString();
                            }
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                string ser = ex.Message.ToString();
            }

            return res;
        }

        /// <summary>
        /// Writes every entry in the list to CropAdvisoryAudio as-is, with no Type filter and no
        /// file storage; ThumbNailImageName is copied over unchanged. Returns true if any row was
        /// inserted or updated, and false for a null or empty list.
        /// </summary>
        public static async Task<bool> InsertCropAdvisoryAudio(List<ObjCropAdvisoryImage> objCrpAdvsImage)
        {
            bool res = false;
            try
            {
                // One object is reused for all entries. Each write is awaited before the next
                // entry overwrites it, so each row gets that entry's values.
                CropAdvisoryAudio _CropAdvisoryAudio = new CropAdvisoryAudio();
                if (objCrpAdvsImage != null)
                {
                    if (objCrpAdvsImage.Count > 0)
                    {
                        for (int i = 0; i < objCrpAdvsImage.Count; i++)
                        {
                            _CropAdvisoryAudio.CAAID = objCrpAdvsImage[i].CAAID;
                            _CropAdvisoryAudio.CropAdvisoryID = objCrpAdvsImage[i].CropAdvisoryID;
                            _CropAdvisoryAudio.Type = objCrpAdvsImage[i].Type;
                            _CropAdvisoryAudio.ImagePath = objCrpAdvsImage[i].ImagePath;
                            _CropAdvisoryAudio.ThumbNailImageName = objCrpAdvsImage[i].ThumbNailImageName;
                            _CropAdvisoryAudio.Createdby = objCrpAdvsImage[i].Createdby;
                            _CropAdvisoryAudio.Updatedby = objCrpAdvsImage[i].Updatedby;
                            _CropAdvisoryAudio.RefreshDateTime = objCrpAdvsImage[i].RefreshDateTime;
                            _CropAdvisoryAudio.CreatedDate = objCrpAdvsImage[i].CreatedDate;

                            // The insert is tried first and the update is the fallback, so a
                            // repeated entry replaces the stored row instead of adding a second
                            // one.
                            try
                            {
                                await APIConstants._gbconnection.InsertAsync(_CropAdvisoryAudio);
                                res = true;
                            }
                            catch (System.Exception ex)
                            {
                                try
                                {
                                    await APIConstants._gbconnection.UpdateAsync(_CropAdvisoryAudio);
                                    res = true;
                                }
                                catch (System.Exception ex2)
                                {
                                    string tst = ex2.Message.ToString();
                                }

                                string tst1 = ex.Message.ToString();
                            }
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                string ser = ex.Message.ToString();
            }

            return res;
        }

        /// <summary>
        /// Stores the links between advisories and crops in CropAdvisoryCrop, one row per link,
        /// inserting or updating on failure. Old links are not cleared first, so rows from earlier
        /// calls remain unless their keys are written again.
        /// </summary>
        public static async Task<bool> InsertCropAdvisoryCrop(List<ObjCropAdvisoryCrop> objCrpAdvsImage)
        {
            bool res = false;
            try
            {
                // Reused across items; each item's seven fields are assigned before its awaited
                // write.
                CropAdvisoryCrop _CropAdvisoryCrop = new CropAdvisoryCrop();
                if (objCrpAdvsImage != null)
                {
                    if (objCrpAdvsImage.Count > 0)
                    {
                        for (int i = 0; i < objCrpAdvsImage.Count; i++)
                        {
                            _CropAdvisoryCrop.CACMID = objCrpAdvsImage[i].CACMID;
                            _CropAdvisoryCrop.CropAdvisoryID = objCrpAdvsImage[i].CropAdvisoryID;
                            _CropAdvisoryCrop.CropName = objCrpAdvsImage[i].CropName;
                            _CropAdvisoryCrop.CropID = objCrpAdvsImage[i].CropID;
                            _CropAdvisoryCrop.Createdby = objCrpAdvsImage[i].Createdby;
                            _CropAdvisoryCrop.Updatedby = objCrpAdvsImage[i].Updatedby;
                            _CropAdvisoryCrop.RefreshDateTime = objCrpAdvsImage[i].RefreshDateTime;

                            try
                            {
                                // The method's result only says some link was saved; a caller
                                // cannot tell which items failed.
                                await APIConstants._gbconnection.InsertAsync(_CropAdvisoryCrop);
                                res = true;
                            }
                            catch (System.Exception ex)
                            {
                                try
                                {
                                    await APIConstants._gbconnection.UpdateAsync(_CropAdvisoryCrop);
                                    res = true;
                                }
                                catch (System.Exception ex2)
                                {
                                    string tst = ex2.Message.ToString();
                                }

                                string tst1 = ex.Message.ToString();
                            }
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                string ser = ex.Message.ToString();
            }

            return res;
        }

        /// <summary>
        /// Despite the parameter's use, the filter is on CropAdvisoryID, so it returns the crop
        /// links of one advisory. An ID with no links gives an empty list, and a failure while
        /// building the query gives null.
        /// </summary>
        public static Task<List<CropAdvisoryCrop>> GetAdvisoryCropbyCropId(int ID)
        {
            Task<List<CropAdvisoryCrop>> res = null;
            try
            {
                res = APIConstants._gbconnection.Table<CropAdvisoryCrop>().Where(x => x.CropAdvisoryID == ID).ToListAsync();
            }
            catch (Exception ex)
            {
                string tst1 = ex.Message.ToString();
            }
            return res;
        }

        /// <summary>
        /// Returns only rows whose Type is exactly "Image". Rows stored with any other non-"Audio"
        /// type are kept by InsertCropAdvisoryImages but not returned here.
        /// </summary>
        public static Task<List<CropAdvisoryImage>> GetAdvisoryImagebyId(int ID)
        {
            Task<List<CropAdvisoryImage>> res = null;
            try
            {
                res = APIConstants._gbconnection.Table<CropAdvisoryImage>().Where(x => x.CropAdvisoryID == ID && x.Type == "Image").ToListAsync();
            }
            catch (Exception ex)
            {
                string tst1 = ex.Message.ToString();
            }
            return res;
        }

        /// <summary>
        /// Audio entries are read from the CropAdvisoryImage table, where InsertCropAdvisoryImages
        /// stores them without thumbnails, not from the CropAdvisoryAudio table.
        /// </summary>
        public static Task<List<CropAdvisoryImage>> GetAdvisoryAudiobyId(int ID)
        {
            Task<List<CropAdvisoryImage>> res = null;
            try
            {
                res = APIConstants._gbconnection.Table<CropAdvisoryImage>().Where(x => x.CropAdvisoryID == ID && x.Type == "Audio").ToListAsync();
            }
            catch (Exception ex)
            {
                string tst1 = ex.Message.ToString();
            }
            return res;
        }

        /// <summary>
        /// Matches on CAAID instead of the advisory ID and ignores Type, so it returns the one
        /// media entry with that identifier whether it is an image, audio or another type. An
        /// unknown ID gives an empty list.
        /// </summary>
        public static Task<List<CropAdvisoryImage>> GetAdvisoryImagebyCId(int ID)
        {
            Task<List<CropAdvisoryImage>> res = null;
            try
            {
                res = APIConstants._gbconnection.Table<CropAdvisoryImage>().Where(x => x.CAAID == ID).ToListAsync();
            }
            catch (Exception ex)
            {
                string tst1 = ex.Message.ToString();
            }
            return res;
        }
    }
}
