/*
 * Handles the crop advisory page's taps: an audio tap opens a bottom popup only when internet is
 * available, an image tap pushes a preview, and feedback closes the page by popping it. Both tap
 * handlers read the tapped Image's BindingContext together with the page's static Position or
 * AdvisoryID.
 */
using System;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Views.BaseView;
using PRIDALOR.Views.CropAdvisoryView;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace PRIDALOR.Views
{
    public partial class CropAdvisoryPage : BasePage
    {
        private async void OnAudioClicked(object sender, EventArgs e)
        {
            if (Utils.CheckInternet())
            {
                // The popup gets the advisory at the static Position index; the audio path is null
                // when the binding context is not an AdvAudioImage.
                await Navigation.PushPopupAsync(new AudioPopupPageBottom(CropAdvisoryAllList[CropAdvisoryPage.Position], (((Image)sender).BindingContext as AdvAudioImage)?.AudioPath), true);
            }
            else
            {
                await DisplayAlert("", AppResources.plsconnecttoInternet, AppResources.Okay);
            }
        }

        private void OnImageClick(object sender, EventArgs e)
        {
            try
            {
                // A binding context that is not a CropAdvisoryImages makes this throw, which the
                // catch absorbs, so no preview opens.
                int pos = (((Image)sender).BindingContext as CropAdvisoryImages).Position;
                int advisoryId = CropAdvisoryPage.AdvisoryID;
                Navigation.PushAsync(new ImagesPreview(advisoryId, pos), true);   
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
        }

        public async void ClosePagefromFeedback()
        {
            await Navigation.PopAsync();
        }
    }
}
