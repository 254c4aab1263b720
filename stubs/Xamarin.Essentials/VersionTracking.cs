// Stands in for Xamarin.Essentials.VersionTracking: the launches are recorded in a file in the app's
// folder (the user's documents folder, where the app keeps its database), so only the first start of
// the app in that folder is its first launch ever.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        static readonly object sync = new object();
        static string trackedFile;
        static bool isFirstLaunchEver;

        public static bool IsFirstLaunchEver
        {
            get
            {
                var file = Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".versiontracking"));
                lock (sync)
                {
                    if (file != trackedFile)
                    {
                        isFirstLaunchEver = !File.Exists(file);
                        File.AppendAllText(file, DateTime.UtcNow.ToString("o") + Environment.NewLine);
                        trackedFile = file;
                    }
                    return isFirstLaunchEver;
                }
            }
        }
    }
}
