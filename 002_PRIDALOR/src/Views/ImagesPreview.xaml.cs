/*
 * Shows one crop advisory image full-screen. The constructor stores the id and position in static
 * fields, wires a close tap to back navigation, and starts BindImages. BindImages loads the images
 * for the id from the database service, picks the entry at the position and sets its URI as the
 * source, with an activity indicator shown meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagesPreview : ContentPage
    {
        /// <summary>
        /// Static, so these values are shared by every instance and overwritten by each new page.
        /// </summary>
        public static int _ID, _Position;
        public static List<CropAdvisoryImage> CropAdvisoryImagesList = new List<CropAdvisoryImage>();

        public ImagesPreview(int ID, int Position)
        {
            InitializeComponent();
            _ID = ID;
            _Position = Position;
            var Close_Tap = new TapGestureRecognizer();
            Close_Tap.Tapped += (s, e) =>
            {
                this.OnBackButtonPressed();
            };
            this.imv_close.GestureRecognizers.Add(Close_Tap);
            // This call is not awaited, so the image loads after the constructor returns.
            BindImages(_ID);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page is popped only here.
            Navigation.PopAsync();
            return true;
        }
        private async void BindImages(int id)
        {
            this.cnt_actBackgnd.IsVisible = true;
            this.X_activity.IsEnabled = true;
            this.X_activity.IsVisible = true;
            this.X_activity.IsRunning = true;
            CropAdvisoryImagesList = await CropAdvisorydbServices.GetAdvisoryImagebyId(id);
            if (CropAdvisoryImagesList.Count > 0)
            {
                // _Position indexes the list loaded for this id; for example, position 2 picks the
                // third image.
                CropAdvisoryImage cri = CropAdvisoryImagesList[_Position];
                if (cri != null)
                {
                    // If ImagePath is not an absolute URI, url stays null and the image source is
                    // set to null.
                    Uri.TryCreate(cri.ImagePath, UriKind.Absolute, out Uri url);
                    Task<ImageSource> ImagefFillTask = Task.Factory.StartNew<ImageSource>(() => url != null ? ImageSource.FromUri(url) : null);
                    this.imv_View.Source = await ImagefFillTask;
                    this.cnt_actBackgnd.IsVisible = false;
                    this.X_activity.IsEnabled = false;
                    this.X_activity.IsVisible = false;
                    this.X_activity.IsRunning = false;
                }
                else
                {
                    this.cnt_actBackgnd.IsVisible = false;
                    this.X_activity.IsEnabled = false;
                    this.X_activity.IsVisible = false;
                    this.X_activity.IsRunning = false;
                }
            }
        }

        /// <summary>
        /// Closes the page the same way as the close tap.
        /// </summary>
        private void un(object s, EventArgs e)
        {
            this.OnBackButtonPressed();
        }
    }
}
