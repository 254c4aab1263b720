/*
 * Shows a bottom popup for one crop advisory, with its image and title, and plays one audio path
 * through the shared CrossMediaManager player. While the page is visible it listens to the
 * player's state, position and media-item events and moves each update onto the main thread to
 * refresh the labels and the seconds-based slider. Playback starts only on the first play tap,
 * through InitPlay; later taps toggle play and pause. Closing the popup or leaving the page stops
 * the player.
 */
using PRIDALOR.Models;
using MediaManager;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.Views.CropAdvisoryView
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AudioPopupPageBottom : PopupPage
    {
        string audioPath;
        /// <summary>
        /// The path is only stored here and nothing plays until the play button is tapped; the time
        /// labels start from whatever position the shared player reports right now.
        /// </summary>
        public AudioPopupPageBottom(ObjCropAdvisoryDetail objCropAdvisoryDetail, string audioPath)
        {
            InitializeComponent();
            this.audioPath = audioPath;

            // The title colour is changed only when the bundled default image is used; with a URL
            // it keeps its XAML value.
            if (string.IsNullOrEmpty(objCropAdvisoryDetail.CropImageURL))
            {
                this.cloudImg.Source = "defult_crop_plane";
                this.cropName.TextColor = (Color)Application.Current.Resources["BlackColor"];
            }
            else
            {
                this.cloudImg.Source = objCropAdvisoryDetail.CropImageURL;
            }
            this.cropName.Text = objCropAdvisoryDetail.Title;

            SetupCurrentMediaPositionData(CrossMediaManager.Current.Position);
        }
        private void Current_MediaItemChanged(object sender, MediaManager.Media.MediaItemEventArgs e)
        {
            SetupCurrentMediaDetails(e.MediaItem);
        }

        private void Current_OnStateChanged(object sender, MediaManager.Playback.StateChangedEventArgs e)
        {
            // Player events can arrive off the UI thread, so the update is queued onto the main
            // thread, where controls must be changed.
            Device.BeginInvokeOnMainThread(() => {
                SetupCurrentMediaPlayerState(e.State);
            });
        }
        void SetupCurrentMediaPlayerState(MediaManager.Player.MediaPlayerState currentPlayerState)
        {
            if (MediaManager.Player.MediaPlayerState.Paused != currentPlayerState || MediaManager.Player.MediaPlayerState.Playing != currentPlayerState)
            {
                this.lblText.Text = String.Concat(currentPlayerState.ToString().ToLower(), "...");
            }
            else
            {
                this.lblText.Text = "";
            }

            // Loading resets the slider to zero; Playing sets Maximum only when the duration is
            // known (positive ticks), e.g. a 3:25 clip gives Maximum 205.
            if (currentPlayerState == MediaManager.Player.MediaPlayerState.Loading)
            {
                this.SliderSongPlayDisplay.Value = 0;
            }
            else if (currentPlayerState == MediaManager.Player.MediaPlayerState.Playing)
            {
                if (CrossMediaManager.Current.Duration.Ticks > 0)
                {
                    SliderSongPlayDisplay.Maximum = CrossMediaManager.Current.Duration.TotalSeconds;
                }
            }
        }

        private void Current_PositionChanged(object sender, MediaManager.Playback.PositionChangedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                SetupCurrentMediaPositionData(e.Position);
            });
        }

        private void SetupCurrentMediaPositionData(TimeSpan currentPlaybackPosition)
        {
            var format = @"hh\:mm\:ss";

            // Hours is the hours component, so a 0:03:25 duration uses mm\:ss and shows "03:25",
            // while 1:02:03 shows "01:02:03"; the position uses the same format.
            if (CrossMediaManager.Current.Duration.Hours <= 0)
            {
                format = @"mm\:ss";
            }

            var songEndTimeString = CrossMediaManager.Current.Duration.ToString(format);
            startTime.Text = currentPlaybackPosition.ToString(format) ?? "";
            this.endTime.Text = songEndTimeString;
            // The slider reads the player's live Position rather than the parameter, in seconds to
            // match Maximum.
            SliderSongPlayDisplay.Value = CrossMediaManager.Current.Position.TotalSeconds;
        }
        async void Slider_DragCompleted(object sender, EventArgs e)
        {
            // Fires at the end of manual adjustment of Slider (SeekBar)
            Slider slider = sender as Slider;

            // A seek happens only while playing; when paused or stopped, the dragged slider value
            // is not applied to the player.
            if (CrossMediaManager.Current.IsPlaying())
            {
                await CrossMediaManager.Current.SeekTo(TimeSpan.FromSeconds(slider.Value));
            }
        }
		async void CloseImageRecognizer_Tapped(object sender, EventArgs e)
		{
            // The player is stopped before the popup is removed; OnDisappearing stops it again
            // after unsubscribing.
            await CrossMediaManager.Current.Stop();
            await Navigation.PopPopupAsync();
        }
        async void PrevSecImageRecognizer_Tapped(object sender, EventArgs e)
        {
            await CrossMediaManager.Current.StepBackward();
        }
        async void PastSecImageRecognizer_Tapped(object sender, EventArgs e)
        {
            await CrossMediaManager.Current.StepForward();
        }
        async void PlayPauseImageRecognizer_Tapped(object sender, EventArgs e)
        {
            // Before anything is prepared, the first tap loads and starts the audio, so the icon
            // is set to pause directly; after that PlayPause toggles and the icon follows
            // IsPlaying.
            if (!CrossMediaManager.Current.IsPrepared())
            {
                await InitPlay();
                this.playPauseImage.Source = "ic_pause";
                return;
            }
            await CrossMediaManager.Current.PlayPause();

            this.playPauseImage.Source = CrossMediaManager.Current.IsPlaying() ? "ic_pause" : "ic_play";
        }


        async Task InitPlay()
        {
            // The returned item's duration sets the slider range; if it is not yet known, the
            // Playing state handler fills it in later.
            var mediaItem = await CrossMediaManager.Current.Play(audioPath);
            SliderSongPlayDisplay.Maximum = mediaItem.Duration.TotalSeconds;
        }
        void SetupCurrentMediaDetails(MediaManager.Library.IMediaItem currentMediaItem)
        {
            string currentTitle = String.Empty;

            // Builds "title - artist", e.g. "Rain" and "Radio" give "Rain - Radio"; with only an
            // artist the result starts with " - ".
            if (!String.IsNullOrEmpty(currentMediaItem.DisplayTitle))
            {
                currentTitle = currentMediaItem.DisplayTitle;
            }

            if (!String.IsNullOrEmpty(currentMediaItem.Artist))
            {
                currentTitle += " - " + currentMediaItem.Artist;
            }

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Each subscription is paired with a removal in OnDisappearing, because the shared
            // player would otherwise keep calling this page's handlers after it closes.
            CrossMediaManager.Current.StateChanged += Current_OnStateChanged;
            CrossMediaManager.Current.PositionChanged += Current_PositionChanged;
            CrossMediaManager.Current.MediaItemChanged += Current_MediaItemChanged;
        }

        protected override async void OnDisappearing()
        {
            // Handlers are removed before Stop, so the state change caused by stopping does not
            // update this page.
            CrossMediaManager.Current.StateChanged -= Current_OnStateChanged;
            CrossMediaManager.Current.PositionChanged -= Current_PositionChanged;
            CrossMediaManager.Current.MediaItemChanged -= Current_MediaItemChanged;
            await CrossMediaManager.Current.Stop();
            base.OnDisappearing();
        }
	}
}
