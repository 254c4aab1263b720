// Stands in for Xamarin.Essentials.VersionTracking: the launches are recorded in a file in the app's
// folder (the user's documents folder, beside the app's database), so only the first start of the
// app in that folder is its first launch ever.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        static readonly object sync = new object();
        static string trackedFolder;
        static bool isFirstLaunchEver;

        public static bool IsFirstLaunchEver
        {
            get
            {
                var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                lock (sync)
                {
                    if (folder != trackedFolder)
                    {
                        var file = Path.Combine(folder, ".versiontracking");
                        isFirstLaunchEver = !File.Exists(file);
                        Directory.CreateDirectory(folder);
                        File.AppendAllText(file, DateTime.UtcNow.ToString("o") + Environment.NewLine);
                        trackedFolder = folder;
                    }
                    return isFirstLaunchEver;
                }
            }
        }
    }
}
