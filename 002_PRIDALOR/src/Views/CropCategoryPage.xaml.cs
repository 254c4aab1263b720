/*
 * Loads the crop list from a web API the first time the page appears and shows it in a flow list,
 * or shows a no-data label instead. Nothing is fetched without an internet connection and at least
 * one stored login. Each fetched crop gets a default image and name where they are missing, and
 * only the first entry per CropID is kept. The result is also published to static APIConstants
 * fields. Tapping a crop writes its ID, name and category into APIConstants, and the dashboard
 * then opens the advisory page.
 */
using PRIDALOR.Models;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI.WebApiServices;
using PRIDALOR.Views.BaseView;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PRIDALOR.PCLUtils;
namespace PRIDALOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CropCategoryPage : BasePage
    {
        /// <summary>
        /// Sets up the navigation bar with a back icon that pops this page, a visible title and a
        /// hidden bottom tab bar.
        /// </summary>
        public CropCategoryPage()
        {
            InitializeComponent();
            this.NavigationBarVisible = true;
            this.IsTitleVisible = true;
            TitleLabel = AppResources.AllCrops.ToUpper();
            LeftIconSource = "back";
            BottomTabBarVisible = false;
            LeftIconCommand = new Command(() =>
            {
                GotoBackPage();
            });
            IsNavItem1Visible = true;
            NavItem1IconSource = "back";
            IsNavItem1IconVisible = false;
        }
        /// <summary>
        /// Refilled from the local database on each load; only the first record is read.
        /// </summary>
        List<UserLoginDetails> _Userlogindetails = new List<UserLoginDetails>();
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // An empty list means no load has yet produced crops, so a failed or empty fetch is
            // retried the next time the page appears.
            if (ObjCropList.Count == 0)
            {
                //Get Details from api
                await GetCropAdvisoryLists();
            }
        }
        public void GotoBackPage()
        {
            try
            {
                // Exceptions raised here are logged through PridalorErrorLogging instead of being
                // rethrown.
                if (Navigation.NavigationStack.Count > 0)
                {
                    this.Navigation.PopAsync();
                }
            }
            catch (System.Exception ex)
            {
                PRIDALOR.PCLUtils.PridalorErrorLogging.Write(ex);
            }

        }

        public GetCropModel ObjAllCrops = new GetCropModel();
        public List<objPopListByCropCategoryId> ObjCropList = new List<objPopListByCropCategoryId>();
        public async Task<bool> GetCropAdvisoryLists()
        {
            IsLoading = true;
            bool InsertStatus = false;
            try
            {
                _Userlogindetails = new List<UserLoginDetails>();
                _Userlogindetails = await UserinfoDbServices.GetUserLogindetails();
                // Both conditions must hold; otherwise the list is hidden and the no-data label is
                // shown.
                if (Utils.CheckInternet() && _Userlogindetails.Count > 0)
                {
                    var url = APIConstants.GetCrops;

                    var _Para = new JObject();
                    // Sends category 0, with the first login record's TypeOfRole as ID, plus the
                    // current refresh time and language.
                    _Para.Add("CropCategoryID", 0);
                    _Para.Add("ID", _Userlogindetails[0].TypeOfRole);
                    _Para.Add("RefreshDateTime", APIConstants.CurrentDateTime);
                    _Para.Add("LanguageType", APIConstants.CurrentSelectedLang);
                    var CallData = await CropCategoryApiServices.GetCropsDetails(_Para, url);
                    ObjAllCrops = CallData;
                    if (ObjAllCrops != null)
                    {

                        if (ObjAllCrops.ObjCropAdvisoryCropMappList != null && ObjAllCrops.ObjCropAdvisoryCropMappList.Count > 0)
                        {
                            foreach (var item in ObjAllCrops.ObjCropAdvisoryCropMappList)
                            {
                                // A missing image URL is replaced by the image name used for crops
                                // without a picture.
                                if (string.IsNullOrEmpty(item.CropImageURL))
                                {
                                    item.CropImageURL = "defult_crop";
                                }
                                // Falls back to VarietyName, then to "--". For example, CropName
                                // null and VarietyName "Early" gives "Early", and both empty gives
                                // "--".
                                var strCropName = !string.IsNullOrEmpty(item.CropName) ? item.CropName : item.VarietyName;
                                item.CropName = !string.IsNullOrEmpty(strCropName) ? strCropName : "--";
                            }

                            // Distinct keeps the first item for each CropID and drops later ones,
                            // so two rows with CropID 5 become one.
                            ObjAllCrops.ObjCropAdvisoryCropMappList = ObjAllCrops.ObjCropAdvisoryCropMappList.Distinct(new ItemEqualityComparer()).ToList();
                            // Other pages can reach the deduplicated list through this static
                            // field.
                            APIConstants.CropAdvisoryCropMappALList = ObjAllCrops.ObjCropAdvisoryCropMappList;
                            ObjCropList = ObjAllCrops.ObjCropAdvisoryCropMappList;
                            lv_CropsList.FlowItemsSource = ObjCropList;
                            lv_CropsList.FlowItemTapped += Lv_CropsList_ItemTapped;
                            lv_CropsList.IsVisible = true;
                            lbl_nodata.IsVisible = false;
                        }
                        else
                        {
                            lv_CropsList.IsVisible = false;
                            lbl_nodata.IsVisible = true;
                        }
                    }
                    else
                    {
                        lv_CropsList.IsVisible = false;
                        lbl_nodata.IsVisible = true;
                    }
                }
                else
                {
                    lv_CropsList.IsVisible = false;
                    lbl_nodata.IsVisible = true;
                }
                IsLoading = false;
            }
            catch (Exception ex)
            {
                // The exception is swallowed. The flag stays false, and list and label visibility
                // stay as they were before the failing step.
                string StrError = ex.Message.ToString();
                InsertStatus = false;
            }
            finally
            {
                // IsLoading is cleared whether the load succeeds, finds nothing or throws.
                IsLoading = false;
            }
            return InsertStatus;
        }
        private void Lv_CropsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item != null)
            {
                APIConstants.NavigateWeather = true;
                // The tapped item is cast with "as", so it is expected to be an
                // objPopListByCropCategoryId.
                var item = e.Item as objPopListByCropCategoryId;
                APIConstants.CropID = item.CropID;
                APIConstants.CropName = item.CropName;
                APIConstants.CropbyCategoryID = item.CropCategoryID;
                // The selected crop reaches the advisory page only through the static APIConstants
                // fields, so they must be assigned before this call.
                DashboardPage.Instance.GotoAdvisorypage();
            }
        }
        /// <summary>
        /// Two crops are treated as equal when their CropID matches, whatever their other fields
        /// hold. The hash comes from CropID alone, so it agrees with Equals.
        /// </summary>
        private class ItemEqualityComparer : IEqualityComparer<objPopListByCropCategoryId>
        {
            public bool Equals(objPopListByCropCategoryId x, objPopListByCropCategoryId y)
            {
                return x.CropID == y.CropID;
            }

            public int GetHashCode(objPopListByCropCategoryId obj)
            {
                return obj.CropID.GetHashCode();
            }
        }
    }
}
