// Stands in for PCLStorage: the app's local storage as folders and files over System.IO,
// rooted at the app's local folder (the user's documents folder, where the app's database lives).
using System;
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    public enum CreationCollisionOption { GenerateUniqueName, ReplaceExisting, FailIfExists, OpenIfExists }

    public enum FileAccess { Read, ReadAndWrite }

    public interface IFolder
    {
        string Name { get; }
        string Path { get; }
        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
    }

    public interface IFile
    {
        string Name { get; }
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

        public string Name => System.IO.Path.GetFileName(Path);
        public string Path { get; }

        string UniquePath(string name, CreationCollisionOption option, Func<string, bool> exists)
        {
            var path = System.IO.Path.Combine(Path, name);
            if (!exists(path)) return path;
            switch (option)
            {
                case CreationCollisionOption.FailIfExists:
                    throw new IOException("Already exists: " + path);
                case CreationCollisionOption.GenerateUniqueName:
                    var stem = System.IO.Path.GetFileNameWithoutExtension(name);
                    var ext = System.IO.Path.GetExtension(name);
                    for (int i = 2; ; i++)
                    {
                        var candidate = System.IO.Path.Combine(Path, stem + " (" + i + ")" + ext);
                        if (!exists(candidate)) return candidate;
                    }
                default:
                    return path;
            }
        }

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            var path = UniquePath(desiredName, option, Directory.Exists);
            if (option == CreationCollisionOption.ReplaceExisting && Directory.Exists(path))
                Directory.Delete(path, true);
            Directory.CreateDirectory(path);
            return Task.FromResult<IFolder>(new LocalFolder(path));
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            var path = UniquePath(desiredName, option, File.Exists);
            if (option != CreationCollisionOption.OpenIfExists || !File.Exists(path))
                File.WriteAllBytes(path, new byte[0]);
            return Task.FromResult<IFile>(new LocalFile(path));
        }
    }

    class LocalFile : IFile
    {
        public LocalFile(string path) { Path = path; }

        public string Name => System.IO.Path.GetFileName(Path);
        public string Path { get; }

        public Task<Stream> OpenAsync(FileAccess fileAccess)
        {
            Stream stream = fileAccess == FileAccess.Read
                ? new FileStream(Path, FileMode.Open, System.IO.FileAccess.Read)
                : new FileStream(Path, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
            return Task.FromResult(stream);
        }
    }
}
