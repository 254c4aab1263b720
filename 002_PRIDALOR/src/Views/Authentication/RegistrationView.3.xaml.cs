/*
 * Handles a choice in the block picker by mapping the picked display text back to an ID and a
 * name, which are stored in SelectedBlockID and SelectedBlockName.
 */
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services;
using PRIDALOR.Services.WebAPI;
using PCLStorage;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views.Authentication
{
    public partial class RegistrationView
    {
        private async void cpic_block_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                lbl_block.IsVisible = true;

                // An index of -1 means nothing is selected, so the stored ID and name keep their
                // earlier values.
                if (cpic_block.SelectedIndex != -1)
                {
                    var selectedIndex = cpic_block.SelectedIndex;
                    var blockName = cpic_block.Items[selectedIndex];

                    // For state IDs 28 and 36 the picker text is matched against ASDMasterList,
                    // and the AsdID is stored as SelectedBlockID.
                    if (SelectedStateID == 28 || SelectedStateID == 36)
                    {
                        foreach (var item in ASDMasterList)
                        {
                            // Matching is by exact name, and the first equal entry wins. If no
                            // entry matches, SelectedBlockID is left unchanged.
                            if (item.AsdName == blockName)
                            {
                                SelectedBlockID = item.AsdID;
                                SelectedBlockName = item.AsdName;
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (var item in BlockMasterList)
                        {
                            if (item.BlockName == blockName)
                            {
                                SelectedBlockID = item.BlockID;
                                SelectedBlockName = item.BlockName;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
        }
    }
}
