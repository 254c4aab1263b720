/*
 * Shows a carousel of four images that moves forward one slot every two seconds while the page is
 * visible, plus a back command that pops the navigation stack. Each appearance starts a timer tied
 * to the current value of a version counter, and disappearing bumps that counter so the old timer
 * stops on its next tick.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views
{
    public class MasterPageMenuItem
    {
        public MasterPageMenuItem()
        {
            // TargetType starts as MasterPageDetail until a caller assigns another type.
            TargetType = typeof(MasterPageDetail);
        }
        public int Height { get; set; }
        public int Width { get; set; }
        public int Id { get; set; }
        public string Title { get; set; }
        public string TitleImage { get; set; }
        public bool IsLineVisible { get; set; }
        public Type TargetType { get; set; }
        public ItemType PageType { get; set; }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUsView : BaseView.BasePage
    {
        private Func<bool> carouselTick;
        /// <summary>
        /// Timers compare their captured value with this counter to tell whether they still belong
        /// to the current appearance.
        /// </summary>
        private int timerVersion;

        public AboutUsView()
        {
            {
                InitializeComponent();
                this.TitleLabel = Resx.AppResources.about.ToUpper();

                this.LeftIconSource = "back";
                this.LeftIconCommand = new Command(() =>
                {
                    GoToBackPage();
                });

                this.IsNavItem1Visible = true;
                this.NavItem1IconSource = "back";
                this.IsNavItem1IconVisible = false;

                BottomTabBarVisible = false;

               
                List<string> images = new List<string>();
                images.Add("imd.png");
                images.Add("iitmp.png");
                images.Add("icar.png"); 
                images.Add("ic_icrisat.png");
              
                Carousel.ItemsSource = images;
                // Created in the constructor; the timer that runs it is started on appearing
                // and ended on disappearing.
                carouselTick = () =>
                {
                    // The modulo wraps the last slot back to the first: with four images, position
                    // 3 becomes (3+1)%4 = 0.
                    Carousel.Position = (Carousel.Position + 1) % images.Count;
                    // Returning true keeps the timer repeating every two seconds while the page
                    // is on screen.
                    return true;
                };
            };
        }

        private async void GoToBackPage()
        {
            await Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            int version = ++timerVersion;
            // A stale timer returns false, which ends it, and the short-circuit keeps it from
            // moving the carousel. For example, appear (1), disappear (2), appear (3): the first
            // timer sees 1 ≠ 3 and stops.
            Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(2), () => version == timerVersion && carouselTick());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Bumping the counter makes the running timer stale.
            timerVersion++;
        }

        private void Link_Tapped(object sender, EventArgs e)
        {
        }
    }
}
