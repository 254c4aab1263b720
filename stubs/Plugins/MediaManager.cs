// Stands in for Plugin.MediaManager. The audio player is a device: this one plays nothing aloud, but
// keeps the player's state, item and position and raises StateChanged, PositionChanged and
// MediaItemChanged as they change.
using System;
using System.Threading.Tasks;
using MediaManager.Library;
using MediaManager.Media;
using MediaManager.Playback;
using MediaManager.Player;

namespace MediaManager.Player
{
    public enum MediaPlayerState { Stopped, Loading, Buffering, Playing, Paused, Failed }
}

namespace MediaManager.Library
{
    public interface IMediaItem
    {
        string MediaUri { get; }
        string DisplayTitle { get; }
        string Artist { get; }
        TimeSpan Duration { get; }
    }

    public class MediaItem : IMediaItem
    {
        public MediaItem(string uri)
        {
            MediaUri = uri;
            DisplayTitle = System.IO.Path.GetFileNameWithoutExtension(uri);
        }

        public string MediaUri { get; }
        public string DisplayTitle { get; }
        public string Artist { get; set; }
        public TimeSpan Duration { get; set; }
    }
}

namespace MediaManager.Media
{
    public class MediaItemEventArgs : EventArgs
    {
        public MediaItemEventArgs(IMediaItem mediaItem) { MediaItem = mediaItem; }
        public IMediaItem MediaItem { get; }
    }
}

namespace MediaManager.Playback
{
    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(MediaPlayerState state) { State = state; }
        public MediaPlayerState State { get; }
    }

    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(TimeSpan position) { Position = position; }
        public TimeSpan Position { get; }
    }
}

namespace MediaManager
{
    public interface IMediaManager
    {
        event EventHandler<StateChangedEventArgs> StateChanged;
        event EventHandler<PositionChangedEventArgs> PositionChanged;
        event EventHandler<MediaItemEventArgs> MediaItemChanged;

        MediaPlayerState State { get; }
        TimeSpan Position { get; }
        TimeSpan Duration { get; }
        TimeSpan StepSizeForward { get; set; }
        TimeSpan StepSizeBackward { get; set; }

        void Init();
        Task<IMediaItem> Play(string uri);
        Task Play();
        Task Pause();
        Task Stop();
        Task SeekTo(TimeSpan position);
    }

    public static class CrossMediaManager
    {
        public static IMediaManager Current { get; } = new MediaManagerStandIn();
    }

    public static class MediaManagerExtensions
    {
        public static bool IsPlaying(this IMediaManager mediaManager) =>
            mediaManager.State == MediaPlayerState.Playing || mediaManager.State == MediaPlayerState.Buffering;

        public static bool IsPrepared(this IMediaManager mediaManager) =>
            mediaManager.State == MediaPlayerState.Playing || mediaManager.State == MediaPlayerState.Buffering
            || mediaManager.State == MediaPlayerState.Paused;

        public static Task PlayPause(this IMediaManager mediaManager) =>
            mediaManager.IsPlaying() ? mediaManager.Pause() : mediaManager.Play();

        public static Task StepForward(this IMediaManager mediaManager) =>
            mediaManager.SeekTo(mediaManager.Position + mediaManager.StepSizeForward);

        public static Task StepBackward(this IMediaManager mediaManager) =>
            mediaManager.SeekTo(mediaManager.Position - mediaManager.StepSizeBackward);
    }

    /// <summary>
    /// Nothing is played aloud and no clock runs here: Position moves only through SeekTo, Stop or
    /// Play(uri), and playback never ends on its own, whereas the real player advances Position and
    /// raises PositionChanged while audio plays.
    /// </summary>
    class MediaManagerStandIn : IMediaManager
    {
        IMediaItem item;

        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<PositionChangedEventArgs> PositionChanged;
        public event EventHandler<MediaItemEventArgs> MediaItemChanged;

        public MediaPlayerState State { get; private set; } = MediaPlayerState.Stopped;
        public TimeSpan Position { get; private set; }
        public TimeSpan Duration => item?.Duration ?? TimeSpan.Zero;
        public TimeSpan StepSizeForward { get; set; } = TimeSpan.FromSeconds(10);
        public TimeSpan StepSizeBackward { get; set; } = TimeSpan.FromSeconds(10);

        public void Init() { }

        void SetState(MediaPlayerState state)
        {
            if (State == state)
                return;
            State = state;
            Console.WriteLine("[MediaManager] " + state.ToString().ToLower() + (item != null ? ": " + item.MediaUri : ""));
            StateChanged?.Invoke(this, new StateChangedEventArgs(state));
        }

        void SetPosition(TimeSpan position)
        {
            if (position < TimeSpan.Zero)
                position = TimeSpan.Zero;
            if (Duration > TimeSpan.Zero && position > Duration)
                position = Duration;
            Position = position;
            PositionChanged?.Invoke(this, new PositionChangedEventArgs(position));
        }

        public async Task<IMediaItem> Play(string uri)
        {
            SetState(MediaPlayerState.Loading);
            // Only WAV data gets a length; any other format or a failed read gives zero, and then
            // SetPosition has no end to clamp to.
            item = new MediaItem(uri) { Duration = await LengthOf(uri) };
            SetPosition(TimeSpan.Zero);
            MediaItemChanged?.Invoke(this, new MediaItemEventArgs(item));
            SetState(MediaPlayerState.Playing);
            return item;
        }

        // Loading the media tells its length; a WAV's length is its data size over its byte rate.
        static async Task<TimeSpan> LengthOf(string uri)
        {
            try
            {
                var bytes = uri.StartsWith("http") ? await new System.Net.Http.HttpClient().GetByteArrayAsync(uri) : System.IO.File.ReadAllBytes(uri);
                if (bytes.Length < 44 || System.Text.Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE")
                    return TimeSpan.Zero;
                for (int i = 12; i + 8 <= bytes.Length; i += 8 + BitConverter.ToInt32(bytes, i + 4))
                    if (System.Text.Encoding.ASCII.GetString(bytes, i, 4) == "data")
                        return TimeSpan.FromSeconds((double)BitConverter.ToInt32(bytes, i + 4) / BitConverter.ToInt32(bytes, 28));
            }
            catch (Exception)
            {
            }
            return TimeSpan.Zero;
        }

        public Task Play()
        {
            if (item != null)
                SetState(MediaPlayerState.Playing);
            return Task.CompletedTask;
        }

        public Task Pause()
        {
            if (item != null)
                SetState(MediaPlayerState.Paused);
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            SetState(MediaPlayerState.Stopped);
            if (Position != TimeSpan.Zero)
                SetPosition(TimeSpan.Zero);
            return Task.CompletedTask;
        }

        public Task SeekTo(TimeSpan position)
        {
            SetPosition(position);
            return Task.CompletedTask;
        }
    }
}
