// Stands in for Xam.Plugin.Media (Plugin.Media, Plugin.Media.Abstractions). The camera and the photo
// picker are devices: the photo they hand back is the image file the user names in the
// PRIDALOR_PHOTO environment variable; with none named, the user has cancelled and null comes back.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public class PickMediaOptions
    {
        public int CustomPhotoSize { get; set; } = 100;
        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions : PickMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public bool? RotateImage { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) { Path = path; }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose() { }
    }

    public interface IMedia
    {
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }

    class MediaImplementation : IMedia
    {
        static Task<MediaFile> Chosen(string what)
        {
            var path = Environment.GetEnvironmentVariable("PRIDALOR_PHOTO");
            Console.WriteLine("[Media] " + what + ": " + (string.IsNullOrEmpty(path) ? "cancelled" : path));
            return Task.FromResult(string.IsNullOrEmpty(path) ? null : new MediaFile(path));
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default) => Chosen("camera photo");

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default) => Chosen("picked photo");
    }
}
