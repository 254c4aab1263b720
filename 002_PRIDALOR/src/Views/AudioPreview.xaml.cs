/*
 * Plays or stops an audio file at a given path through a platform service from DependencyService,
 * reflecting the state in a label and an image. Tapping the image toggles playback; closing stops
 * it and pops the page.
 */
using PRIDALOR.PCLUtils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static PRIDALOR.PCLUtils.APIConstants;

namespace PRIDALOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AudioPreview : ContentPage
    {
        public string str_audiopath = "";
        public int _position = 0;
        public AudioPreview(string path,int position)
        {
            InitializeComponent();
            str_audiopath = path;
            _position = position;
            TapGestureRecognizer tapGesturePlay = new TapGestureRecognizer();
            tapGesturePlay.Tapped += (s, e) =>
            {
                OnPlayClick();
            };
            imv_play.GestureRecognizers.Add(tapGesturePlay);
            // Uppercases the label only for English, and only when its text is set, so ToUpper
            // never runs on null.
            if (APIConstants.CurrentSelectedLang == "English" && lbl_VoiceRecord.Text != null)
            {
                lbl_VoiceRecord.Text = lbl_VoiceRecord.Text.ToUpper();
            }
        }
        void OnPlayClick()
        {
            // The label text holds the play state: "Playing" means this tap stops audio; any other
            // text, including empty, starts playing str_audiopath.
            if (lbl_auditext.Text == "Playing")
            {
                lbl_auditext.Text = "";
                imv_play.Source = "play.png";
                System.GC.Collect();
                DependencyService.Get<PRIDALOR.Services.DataBase.DBInterfaces.IAndroidToast>().StopPlaying();
                System.GC.Collect();
            }
            else
            {
                lbl_auditext.Text = "Playing";
                imv_play.Source = "stop.png";
                System.GC.Collect();
                DependencyService.Get<PRIDALOR.Services.DataBase.DBInterfaces.IAndroidToast>().PlayAudio(str_audiopath);
                System.GC.Collect();
            }
        }
        void OnCloseClick(object sender, System.EventArgs e)
        {
             // Playback is stopped before popping, so the service is told to end it as the page
             // leaves.
             DependencyService.Get<PRIDALOR.Services.DataBase.DBInterfaces.IAndroidToast>().StopPlaying();
            Navigation.PopAsync();
        }
    }
}
