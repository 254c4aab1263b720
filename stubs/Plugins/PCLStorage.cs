// Stands in for PCLStorage: the app's local storage as folders and files over System.IO,
// rooted at the app's local folder (the user's documents folder, where the app's database lives).
using System;
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    /// <summary>
    /// PCLStorage also has GenerateUniqueName and FailIfExists, which are absent here.
    /// </summary>
    public enum CreationCollisionOption { ReplaceExisting, OpenIfExists }

    /// <summary>
    /// PCLStorage also has Read.
    /// </summary>
    public enum FileAccess { ReadAndWrite }

    public interface IFolder
    {
        string Path { get; }
        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
    }

    public interface IFile
    {
        string Path { get; }
        Task<Stream> OpenAsync(FileAccess fileAccess);
    }

    public interface IFileSystem
    {
        IFolder LocalStorage { get; }
    }

    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new LocalFileSystem();
    }

    class LocalFileSystem : IFileSystem
    {
        public IFolder LocalStorage => new LocalFolder(Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".")));
    }

    class LocalFolder : IFolder
    {
        public LocalFolder(string path) { Path = path; }

        public string Path { get; }

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            var path = System.IO.Path.Combine(Path, desiredName);
            if (option == CreationCollisionOption.ReplaceExisting && Directory.Exists(path))
                Directory.Delete(path, true);
            Directory.CreateDirectory(path);
            return Task.FromResult<IFolder>(new LocalFolder(path));
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            var path = System.IO.Path.Combine(Path, desiredName);
            if (option == CreationCollisionOption.ReplaceExisting || !File.Exists(path))
                File.WriteAllBytes(path, new byte[0]);
            return Task.FromResult<IFile>(new LocalFile(path));
        }
    }

    class LocalFile : IFile
    {
        public LocalFile(string path) { Path = path; }

        public string Path { get; }

        public Task<Stream> OpenAsync(FileAccess fileAccess) =>
            Task.FromResult<Stream>(new FileStream(Path, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite));
    }
}
