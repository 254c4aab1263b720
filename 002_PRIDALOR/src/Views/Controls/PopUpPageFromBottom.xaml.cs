/*
 * Shows a bottom popup where the user picks a state, then a district, then a block, or an ASD for
 * two states, from cascading pickers filled from web API master lists, and hands the chosen IDs
 * back through a callback. The constructor starts the state load. Choosing a state loads its
 * districts. Choosing a district loads blocks or ASDs only when the picker mode is 3 and IsPast is
 * not 2. Each picker's text items are kept in the same order as a matching ObservableCollection,
 * and a selected name is mapped back to its ID by searching that collection. Submit checks the
 * selected IDs, closes every open popup and only then calls the callback with a PopupItem.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PRIDALOR.Services.WebAPI;
using WebApiServices = PRIDALOR.Services.WebAPI.WebApiServices;
using PRIDALOR.Models.EnumList;

namespace PRIDALOR.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpPageFromBottom : PopupPage
    {
        /// <summary>
        /// Selected IDs are filled in by the picker handlers and reset to 0 when a higher level
        /// changes, and Submit treats 0 as "nothing chosen".
        /// </summary>
        public int SelectedStateID;
        public int SelectedDistrictID;
        public int SelectedBlockID;
        /// <summary>
        /// Copied from the constructor's pikers argument, and only the value 3 makes a district
        /// choice load the block or ASD list.
        /// </summary>
        public int block;
        /// <summary>
        /// IsPast 0 means add mode, where a block is required. Any other value means submit mode,
        /// where a district is enough. The value 2 also stops the block or ASD list from loading.
        /// </summary>
        public int IsPast;
        /// <summary>
        /// Each collection mirrors its picker's Items in the same order, so a selected display name
        /// can be looked up here to find its ID.
        /// </summary>
        public ObservableCollection<objStateMasterList> StateMasterList { get; set; }
        public ObservableCollection<objDistrictMasterList> DistrictMasterList { get; set; }
        public ObservableCollection<objBlockMasterList> BlockMasterList { get; set; }
        public ObservableCollection<ObjAsdMasterList> ASDMasterList { get; set; }

        /// <summary>
        /// Called by Submit_Clicked with the selected IDs, after all popups have been closed.
        /// </summary>
        private System.Action<PopupItem> onOKClick;
        /// <summary>
        /// Shared by every loader and replaced with each API response, so it only ever holds the
        /// most recent master list fetched.
        /// </summary>
        AllMastersDataModel ObjAllMasters = new AllMastersDataModel();

        public string SelectedStateName = "";
        public string SelectedDistrictName = "";
        public string SelectedBlockName = "";
        /// <summary>
        /// Only the state, district, block, OK, yes and no strings are assigned in the constructor,
        /// and BlockseAlert is switched to the ASD wording when the district belongs to an ASD
        /// state.
        /// </summary>
        public string AlertMsg = "";
        public string LocationAlert = "";
        public string YesMsg = "";
        public string NoMsg = "";
        public string WrongMsg = "";
        public string DouwantCan = "";
        public string StateselAlert = "";
        public string DistrictselAlert = "";
        public string BlockseAlert = "";
        public string SucessMsg = "";
        public string AddLocaSuc = "";
        public string OkayMsg = "";
        public string FailMsg = "";
        public string AddLocaFail = "";
        public string PlsCheIntMsg = "";

        /// <summary>
        /// Sets the mode and localized strings, creates the empty master collections and starts
        /// loading states.
        /// </summary>
        public PopUpPageFromBottom(int pikers, Action<PopupItem> onOKClick, int _isPast = 0)
        {
            InitializeComponent();
            block = pikers;
            IsPast = _isPast;

            // The same button is labelled add when IsPast is 0 and submit otherwise.
            btn_register.Text = _isPast == 0 ? AppResources.add : AppResources.submit;
            StateselAlert = (AppResources.plsstateselect);
            DistrictselAlert = (AppResources.plsdistrictselect);
            BlockseAlert = (AppResources.plsblockselect);
            OkayMsg = (AppResources.Okay);
            YesMsg = (AppResources.yes);
            NoMsg = (AppResources.no);
            StateMasterList = new ObservableCollection<objStateMasterList>();
            DistrictMasterList = new ObservableCollection<objDistrictMasterList>();
            BlockMasterList = new ObservableCollection<objBlockMasterList>();
            ASDMasterList = new ObservableCollection<ObjAsdMasterList>();
            this.onOKClick = onOKClick;

            // The task is not awaited, so the constructor returns and the popup can appear before
            // the state picker is filled.
            GetMasterDataAsync();
        }

        /// <summary>
        /// Runs when the state picker changes. It clears the lower selections, finds the chosen
        /// state by name and loads its districts.
        /// </summary>
        private async void cpic_state_SelectedIndexChanged(object sender, EventArgs e)
        {
            lbl_state.IsVisible = true;
            // Resets the district and block IDs so a selection from the previous state cannot
            // reach Submit.
            SelectedDistrictID = 0;
            SelectedBlockID = 0;
            SelectedDistrictName = "";
            if (cpic_state.SelectedIndex != -1)
            {
                // Dims and disables the button until DistrictSelection or BlockSelection enables
                // it again for the current mode.
                btn_register.IsEnabled = false;
                btn_register.Opacity = 0.5;
                int selectedIndex = cpic_state.SelectedIndex;
                string selectedobj = cpic_state.Items[selectedIndex];

                // Matches on display name, so the first state whose name equals the picker text is
                // the one used.
                foreach (objStateMasterList Item in StateMasterList)
                {
                    if (Item.StateName == selectedobj)
                    {
                        SelectedStateID = Item.StateID;
                        SelectedStateName = Item.StateName;
                        await GetDistrictMasters();
                        return;
                    }
                }

            }
        }

        /// <summary>
        /// Runs when the district picker changes. It records the district and, depending on its
        /// state, relabels the third picker for ASDs or blocks and loads the matching list.
        /// </summary>
        private async void cpic_district_SelectedIndexChanged(object sender, EventArgs e)
        {
            lbl_district.IsVisible = true;
            // Clears any block chosen under the previous district before the new list arrives.
            SelectedBlockID = 0;
            if (cpic_district.SelectedIndex != -1)
            {
                // Enables the button right away in submit mode, because a district is all that
                // mode needs.
                DistrictSelection();

                int selectedIndex = cpic_district.SelectedIndex;
                string selectedobj = cpic_district.Items[selectedIndex];

                foreach (objDistrictMasterList Item in DistrictMasterList)
                {
                    if (Item.DistrictName == selectedobj)
                    {
                        SelectedDistrictID = Item.DistrictID;
                        SelectedDistrictName = Item.DistrictName;
                        // Districts in these two states use ASDs instead of blocks, so the third
                        // picker gets ASD titles and alerts. Its title shows the mandatory form
                        // only in add mode.
                        if (Item.StateID == (int)StateEnum.Karnataka || Item.StateID == (int)StateEnum.UTTRAKHAND)
                        {
                            BlockseAlert = (AppResources.plsASDSelect);
                            cpic_block.Title = lbl_block.Text = IsPast == 0 ? AppResources.selectASDMand : AppResources.selectASD;

                            // Worked example: with block 3 and IsPast 0 the list loads. With
                            // IsPast 2, or with any other block value, the third picker keeps
                            // whatever items it had.
                            if (block == 3 && IsPast != 2)
                            {
                                await GetASDMasters();
                            }
                        }
                        else
                        {
                            BlockseAlert = (AppResources.plsblockselect);
                            cpic_block.Title = lbl_block.Text = IsPast == 0 ? AppResources.selectBlockMand : AppResources.selectBlock;

                            if (block == 3 && IsPast != 2)
                            {
                                await GetBlockMasters();
                            }
                        }

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the third picker changes. It maps the chosen name to a block or ASD ID using
        /// the same state test as the district handler.
        /// </summary>
        private void cpic_block_SelectedIndexChanged(object sender, EventArgs e)
        {
            lbl_block.IsVisible = true;
            if (cpic_block.SelectedIndex != -1)
            {
                // In add mode this is the step that enables the button, so a block is required
                // there.
                BlockSelection();
                int selectedIndex = cpic_block.SelectedIndex;
                string selectedobj = cpic_block.Items[selectedIndex];

                // The state chosen here decides which collection was loaded into the picker, so it
                // must agree with the branch taken in cpic_district_SelectedIndexChanged.
                if (SelectedStateID == (int)StateEnum.Karnataka || SelectedStateID == (int)StateEnum.UTTRAKHAND)
                {
                    foreach (ObjAsdMasterList Item in ASDMasterList)
                    {
                        if (Item.AsdName == selectedobj)
                        {
                            SelectedBlockID = Item.AsdID;
                            SelectedBlockName = Item.AsdName;
                            return;
                        }
                    }
                }
                else
                {
                    foreach (objBlockMasterList Item in BlockMasterList)
                    {
                        if (Item.BlockName == selectedobj)
                        {
                            SelectedBlockID = Item.BlockID;
                            SelectedBlockName = Item.BlockName;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enables the button only in add mode (IsPast 0), the counterpart of DistrictSelection.
        /// </summary>
        public void BlockSelection()
        {
            if (IsPast == 0)
            {
                btn_register.IsEnabled = true;
                btn_register.Opacity = 1;
            }
        }

        /// <summary>
        /// Enables the button in every mode except add mode, so that mode waits for a block.
        /// </summary>
        public void DistrictSelection()
        {
            if (IsPast != 0)
            {
                btn_register.IsEnabled = true;
                btn_register.Opacity = 1;
            }
        }

        private async Task GetMasterDataAsync()
        {
            await GetStateMasters();
        }

        /// <summary>
        /// Fetches states and refills the state picker. It returns true only when the response held
        /// at least one state.
        /// </summary>
        public async Task<bool> GetStateMasters()
        {
            bool IsDataExist = false;
            try
            {
                ObjAllMasters = new AllMastersDataModel();
                string strMethodName = APIConstants.GetStateMasterList;
                JObject objSendData = new JObject();
                objSendData.Add("StateID", 0);
                objSendData.Add("LanguageType", APIConstants.CurrentSelectedLang);
                objSendData.Add("RefreshDateTime", "2019-01-01");
                objSendData.Add("ScientistID", 0);
                var rest = await WebApiServices.UserinfoApiServices.GetStateMastersAPI(objSendData, strMethodName);
                ObjAllMasters = rest;
                if (ObjAllMasters != null && ObjAllMasters.ObjStateMasterList != null && ObjAllMasters.ObjStateMasterList.Any())
                {
                    IsDataExist = true;
                    // The picker and StateMasterList are cleared together so their indexes stay
                    // aligned.
                    cpic_state.Items.Clear();
                    // ToList takes a snapshot, so items can be removed from the collection while
                    // looping without an enumeration error.
                    foreach (var item in StateMasterList.ToList())
                    {
                        StateMasterList.Remove(item);
                    }
                    foreach (var Item in ObjAllMasters.ObjStateMasterList)
                    {
                        // A state with ID 37 is left out of both the picker and the list.
                        if (Item.StateID != 37)
                        {
                            // The picker is enabled only once at least one state has been added.
                            cpic_state.IsEnabled = true;
                            cpic_state.Items.Add(Item.StateName);
                            StateMasterList.Add(Item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is caught here. The picker keeps its previous items and the method
                // returns false.
                var i = ex.Message.ToString();
            }
            return IsDataExist;
        }

        /// <summary>
        /// Fetches districts for SelectedStateID, refills the district picker and clears the block
        /// picker. An empty result clears the district selection instead.
        /// </summary>
        public async Task<bool> GetDistrictMasters()
        {
            bool IsDataExist = false;
            try
            {
                ObjAllMasters = new AllMastersDataModel();
                string strMethodName = APIConstants.GetDistrictMasterList;
                JObject objSendData = new JObject();
                objSendData.Add("StateID", SelectedStateID);
                objSendData.Add("ScientistID", 0);
                objSendData.Add("LanguageType", APIConstants.CurrentSelectedLang);
                objSendData.Add("RefreshDateTime", "2019-01-01");
                var rest = await WebApiServices.UserinfoApiServices.GetDistrictMastersAPI(objSendData, strMethodName);
                ObjAllMasters = rest;
                // Keeps only districts whose StateID matches the selected state, whatever else the
                // response contains.
                if (ObjAllMasters != null && ObjAllMasters.ObjDistrictMasterList != null)
                    ObjAllMasters.ObjDistrictMasterList = ObjAllMasters.ObjDistrictMasterList.Where(O => O.StateID == SelectedStateID).ToList();
                if (ObjAllMasters != null && ObjAllMasters.ObjDistrictMasterList != null && ObjAllMasters.ObjDistrictMasterList.Any())
                {
                    IsDataExist = true;
                    cpic_district.Items.Clear();
                    // Empties and hides the block area so that blocks from an earlier district are
                    // not shown under the new state.
                    cpic_block.Items.Clear();
                    blockGrid.IsVisible = false;
                    foreach (var item in DistrictMasterList.ToList())
                    {
                        DistrictMasterList.Remove(item);
                    }
                    foreach (var Item in ObjAllMasters.ObjDistrictMasterList)
                    {
                        cpic_district.IsEnabled = true;
                        cpic_district.Items.Add(Item.DistrictName);
                        DistrictMasterList.Add(Item);
                    }
                }
                else
                {
                    // With no districts, the picker and list are emptied and the district
                    // selection is reset, so Submit will ask for a district.
                    cpic_district.Items.Clear();
                    foreach (var item in DistrictMasterList.ToList())
                    {
                        DistrictMasterList.Remove(item);
                    }
                    SelectedDistrictID = 0;
                    SelectedDistrictName = "";
                }
            }
            catch (System.Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
            return IsDataExist;
        }

        /// <summary>
        /// Requests ASDs with DistrictID 0 and filters the result locally to SelectedDistrictID,
        /// then fills the third picker. If nothing matches, the picker is hidden and the block
        /// selection is cleared.
        /// </summary>
        public async Task<bool> GetASDMasters()
        {
            bool IsDataExist = false;
            try
            {
                ObjAllMasters = new AllMastersDataModel();

                string strMethodName = APIConstants.GetASDMasterList;

                JObject objSendData = new JObject();
                objSendData.Add("DistrictID", 0);
                objSendData.Add("ScientistID", 0);
                objSendData.Add("LanguageType", APIConstants.CurrentSelectedLang);
                objSendData.Add("RefreshDateTime", "2018-01-01");
                var rest = await WebApiServices.UserinfoApiServices.GetASDMastersAPI(objSendData, strMethodName);
                ObjAllMasters = rest;
                if (ObjAllMasters != null && ObjAllMasters.ObjAsdMasterList != null)
                    ObjAllMasters.ObjAsdMasterList = ObjAllMasters.ObjAsdMasterList.Where(O => O.DistrictID == SelectedDistrictID).ToList();
                if (ObjAllMasters != null && ObjAllMasters.ObjAsdMasterList != null && ObjAllMasters.ObjAsdMasterList.Any())
                {
                    IsDataExist = true;
                    // Shows the block area, which GetDistrictMasters hides whenever a new state is
                    // loaded.
                    blockGrid.IsVisible = true;
                    cpic_block.IsVisible = true;

                    cpic_block.Items.Clear();
                    foreach (var item in ASDMasterList.ToList())
                    {
                        ASDMasterList.Remove(item);
                    }
                    foreach (var Item in ObjAllMasters.ObjAsdMasterList)
                    {
                        cpic_block.IsEnabled = true;
                        cpic_block.Items.Add(Item.AsdName);
                        ASDMasterList.Add(Item);
                    }
                }
                else
                {
                    // With no ASDs, the selection is cleared and the picker hidden. Submit then
                    // accepts this only when IsPast is not 0.
                    cpic_block.Items.Clear();
                    foreach (var item in ASDMasterList.ToList())
                    {
                        ASDMasterList.Remove(item);
                    }
                    SelectedBlockID = 0;
                    SelectedBlockName = "";
                    foreach (var item in ASDMasterList.ToList())
                    {
                        ASDMasterList.Remove(item);
                    }
                    cpic_block.IsVisible = false;
                }
            }
            catch (System.Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
            return IsDataExist;
        }

        /// <summary>
        /// Same flow as GetASDMasters, but it loads blocks into the shared third picker and
        /// BlockMasterList.
        /// </summary>
        public async Task<bool> GetBlockMasters()
        {
            bool IsDataExist = false;
            try
            {
                ObjAllMasters = new AllMastersDataModel();

                string strMethodName = APIConstants.GetBlockMasterList;

                JObject objSendData = new JObject();
                objSendData.Add("DistrictID", 0);
                objSendData.Add("ScientistID", 0);
                objSendData.Add("LanguageType", APIConstants.CurrentSelectedLang);
                objSendData.Add("RefreshDateTime", "2018-01-01");
                var rest = await WebApiServices.UserinfoApiServices.GetBlockMastersAPI(objSendData, strMethodName);
                ObjAllMasters = rest;
                if (ObjAllMasters != null && ObjAllMasters.ObjBlockMasterList != null)
                    ObjAllMasters.ObjBlockMasterList = ObjAllMasters.ObjBlockMasterList.Where(O => O.DistrictID == SelectedDistrictID).ToList();
                if (ObjAllMasters != null && ObjAllMasters.ObjBlockMasterList != null && ObjAllMasters.ObjBlockMasterList.Any())
                {
                    IsDataExist = true;
                    blockGrid.IsVisible = true;
                    cpic_block.IsVisible = true;

                    cpic_block.Items.Clear();
                    foreach (var item in BlockMasterList.ToList())
                    {
                        BlockMasterList.Remove(item);
                    }
                    foreach (var Item in ObjAllMasters.ObjBlockMasterList)
                    {
                        cpic_block.IsEnabled = true;
                        cpic_block.Items.Add(Item.BlockName);
                        BlockMasterList.Add(Item);
                    }
                }
                else
                {
                    cpic_block.Items.Clear();
                    foreach (var item in BlockMasterList.ToList())
                    {
                        BlockMasterList.Remove(item);
                    }
                    SelectedBlockID = 0;
                    SelectedBlockName = "";
                    foreach (var item in BlockMasterList.ToList())
                    {
                        BlockMasterList.Remove(item);
                    }
                    cpic_block.IsVisible = false;
                }
            }
            catch (System.Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
            return IsDataExist;
        }

        /// <summary>
        /// Closes only this popup and does not call the callback.
        /// </summary>
        private async void Cancel_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }

        /// <summary>
        /// Checks the choices in the order state, district, block and shows the alert for the first
        /// one missing. Worked example: state 5, district 12, block 0 in add mode shows
        /// BlockseAlert, while the same values in submit mode close the popups and return block 0.
        /// </summary>
        private async void Submit_Clicked(object sender, EventArgs e)
        {
            if (SelectedStateID > 0)
            {
                if (SelectedDistrictID > 0)
                {
                    // Add mode needs a block. Any other mode goes to the next branch and submits
                    // without one.
                    if (IsPast == 0 && SelectedBlockID > 0)
                    {
                        // All popups are closed before the callback runs, so anything the callback
                        // opens is not removed by this close.
                        await CloseAllPopup();

                        PopupItem obj = new PopupItem(SelectedStateID, SelectedDistrictID, SelectedBlockID, IsPast);
                        onOKClick(obj);
                    }
                    else if (IsPast != 0)
                    {
                        await CloseAllPopup();

                        PopupItem obj = new PopupItem(SelectedStateID, SelectedDistrictID, SelectedBlockID, IsPast);
                        onOKClick(obj);
                    }
                    else
                    {
                        await DisplayAlert("", BlockseAlert, OkayMsg);
                    }
                }
                else
                {
                    await DisplayAlert("", DistrictselAlert, OkayMsg);
                }
            }
            else
            {
                await DisplayAlert("", StateselAlert, OkayMsg);
            }
        }

        /// <summary>
        /// PopAllAsync removes every popup on the Rg.Plugins popup stack, not just this page.
        /// </summary>
        async Task CloseAllPopup()
        {
            await PopupNavigation.Instance.PopAllAsync();
        }

        /// <summary>
        /// Tapping the frame focuses the picker, which opens its selection list.
        /// </summary>
        private void StatesFrame_Clicked(object sender, EventArgs e)
        {
            cpic_state.Focus();
        }

        private void DistrictFrame_Clicked(object sender, EventArgs e)
        {
            cpic_district.Focus();
        }

        private void BlockFrame_Clicked(object sender, EventArgs e)
        {
            cpic_block.Focus();
        }

        /// <summary>
        /// Returning true consumes the hardware back press. The flag is set first, then the popup
        /// is closed through BackButtonMethod.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            APIConstants.IsPopupHWBTN = true;

            BackButtonMethod();

            return true;
        }

        /// <summary>
        /// The popup is closed by an async void method, so the back handler returns without waiting
        /// for the close to finish.
        /// </summary>
        public async void BackButtonMethod()
        {
            await Navigation.PopPopupAsync();
        }
    }
}
