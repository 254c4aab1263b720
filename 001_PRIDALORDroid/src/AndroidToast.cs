/*
 * Android implementation of the shared IAndroidToast service, registered through the assembly
 * Dependency attribute so shared Xamarin.Forms code can resolve it at run time. It shows and hides
 * a progress overlay, shows short toasts, ends the process, hides the soft keyboard and starts the
 * video activity. Audio playback goes through the one _player field, which PlayAudio, StopPlaying,
 * PauseAudio and PlayPauseAudio all share. When a track finishes, the player raises the
 * OnFinishedPlaying callback so callers can react.
 */
using System;
using Android.Widget;
using PRIDALOR.Services.DataBase.DBInterfaces;
using Xamarin.Forms;
using Plugin.CurrentActivity;
using AndroidHUD;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using PRIDALOR.Services.DataBase.Tables;
using System.Collections.Generic;
using PRIDALOR.PCLUtils;
using Android.Media;
using Xamarin.Forms.Platform.Android;
using Android.Gms.Common.Apis;
using Android.Views.InputMethods;
using Firebase;
using Firebase.Messaging;
using Firebase.Analytics;
using SQLite;
using MediaManager;
using Uri = Android.Net.Uri;
using PRIDALOR.Droid.Views;
using ResultCode = Android.App.Result;
using PRIDALOR.Droid.Dependencies;

[assembly: Dependency(typeof(PRIDALOR.Droid.AndroidToast))]
namespace PRIDALOR.Droid
{
    public class AndroidToast : IAndroidToast
    {
        public MediaRecorder _recorder = null;
        /// <summary>
        /// Static, so every AndroidToast instance shares the same list.
        /// </summary>
        public static List<UserLoginDetails> Userlogindetails = new List<UserLoginDetails>();  
        public MediaPlayer _player = null;

        public string path;
        public String Str_AudioPath;
        private static long Time { get; set; }

        /// <summary>
        /// These match the channel id and notification id constants declared in MainActivity.
        /// </summary>
        private readonly string CHANNEL_ID = "my_notification_channel";
        private readonly int NOTIFICATION_ID = 100;

        public Action OnFinishedPlaying { get; set; }
        bool cmplte;
        public static int time;
        FirebaseAnalytics firebaseAnalytics;

        /// <summary>
        /// AndHUD works on views, so the call is queued to the UI thread; the -1 progress argument
        /// shows a spinner instead of a percentage.
        /// </summary>
        public void ShowLoader(string title = "")
        {
            Device.BeginInvokeOnMainThread(() =>
               {
                   AndHUD.Shared.Show(Xamarin.Forms.Forms.Context, title, -1, MaskType.None);
               });
        }

        /// <summary>
        /// Also queued to the main thread, so a HideLoader called after ShowLoader runs after the
        /// overlay has been shown.
        /// </summary>
        public void HideLoader()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                AndHUD.Shared.Dismiss();
            });
           
        }



        public void ShowToast(string message)
        {
            var toast = Toast.MakeText(Xamarin.Forms.Forms.Context, message, ToastLength.Short);
            toast.Show();

        }

        /// <summary>
        /// Kills the app's own process by its pid at once, so no activity lifecycle callbacks such
        /// as OnPause or OnDestroy run.
        /// </summary>
        public void CloseApp()
        {
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());

        }

        public void KeyboardUnfocus()
        {
            Context context = Xamarin.Forms.Forms.Context;
            var inputManager = context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            // Only works when Forms.Context is an Activity; otherwise the call does nothing.
            if (inputManager != null && context is Activity)
            {
                var act = context as Activity;
                var currentlyFocusedView = act.CurrentFocus;
                // When no view has focus, the token is null and the window token is taken from
                // nothing.
                var windowToken = currentlyFocusedView?.WindowToken;

                inputManager.HideSoftInputFromWindow(windowToken, HideSoftInputFlags.None);
                // Clearing focus on the decor view leaves no view focused, so the keyboard is not
                // reopened by the same field.
                act.Window.DecorView.ClearFocus();
            }
        }

        /// <summary>
        /// Both branches build a fresh MediaPlayer; an earlier instance is released before the
        /// new one replaces it.
        /// </summary>
        public void PlayAudio(string AudioPath)
        {
            // Any failure here, such as a bad path or a Prepare error, is caught and dropped, so
            // the caller gets no signal that playback did not start.
            try
            {
                Str_AudioPath = AudioPath;
                if (_player == null)
                {
                    _player = new MediaPlayer();
                    _player.Reset();
                    _player.SetDataSource(Str_AudioPath);
                    // Prepare is synchronous and blocks until the source is ready, so Start can
                    // follow directly.
                    _player.Prepare();

                    int duration = _player.Duration;

                    // Handlers run in the order they were added: the callback fires first, then
                    // the player is reset to the idle state.
                    _player.Completion += Player_FinishedPlaying;
                    _player.Completion += (sender, e) =>
                    {
                        ((MediaPlayer)sender).Reset();
                    };
                    _player.Start();
                }
                else
                {
                    // Frees the old player's native resources before the field points to a new
                    // player.
                    _player.Release();
                    _player = new MediaPlayer();
                    _player.Reset();
                    _player.SetDataSource(Str_AudioPath);
                    _player.Prepare();
                    _player.Completion += Player_FinishedPlaying;
                    _player.Completion += (sender, e) =>
                    {
                        ((MediaPlayer)sender).Reset();
                    };
                    _player.Start();
                }
            }
            catch (Exception ex)
            {
                var m = ex.Message;
            }
        }

        private void Player_FinishedPlaying(object sender, EventArgs e)
        {
            // The callback gets no arguments, so listeners cannot tell which track finished.
            OnFinishedPlaying?.Invoke();
        }

        /// <summary>
        /// The field still points to the released player afterwards, so the next PlayAudio call
        /// takes its else branch.
        /// </summary>
        public void StopPlaying()
        {
            try
            {
                if (this._player != null)
                {
                    _player.Stop();
                    _player.Release();
                }
            }
            catch (Exception ex)
            {
                var m = ex.Message;
            }
        }

        /// <summary>
        /// Pause keeps the playback position; PlayPauseAudio resumes from it with Start.
        /// </summary>
        public void PauseAudio()
        {
            try
            {
                if (this._player != null)
                {
                    _player.Pause();
                }
                else
                {
                    _player.Reset();
                }
            }
            catch (Exception ex)
            {
                var m = ex.Message;
            }
        }
        /// <summary>
        /// Only resumes by calling Start on the current player; it does not switch between play and
        /// pause.
        /// </summary>
        public void PlayPauseAudio()
        {
            try
            {
                if (this._player != null)
                {
                    _player.Start();
                }
                else
                {
                    _player.Reset();
                }
            }
            catch (Exception ex)
            {
                var m = ex.Message;
            }
        }

        public void StartCategoryActivity()
        {
        }

        public void StartCropActivity()
        {
        }

        public void StartVideoViewActivity()
        {
            var intent = new Intent(Xamarin.Forms.Forms.Context, typeof(Views.VideoView));
            Xamarin.Forms.Forms.Context.StartActivity(intent);
        }

        /// <summary>
        /// Plain property bag for the fields of a push notification, with no behaviour; to_tag
        /// holds the target tags.
        /// </summary>
        public class ObjPushNotifications
        {
            public string NotifiID { get; set; }
            public string UserId { get; set; }
            public string Title { get; set; }
            public string Message { get; set; }
            public string SMSText { get; set; }
            public int Category { get; set; }
            public int StateID { get; set; }
            public int DistrictID { get; set; }
            public int BlockID { get; set; }
            public string AlertsID { get; set; }
            public string MessageType { get; set; }
            public string[] to_tag { get; set; }
        }
    }
}
