/*
 * Static helpers for connectivity, thumbnail storage, locked random numbers, JSON deep copies,
 * wind conversions, category icons and base64 decoding. To store a thumbnail,
 * CreateThumbnailBytesImagesFolder gets the folder first, and StoreThumbnailImagesWithPath then
 * writes the bytes under a name drawn from GetRandomNumber. Both wind helpers use the same
 * AppResources compass strings, so a label from GetWindDirection converts back through
 * GetWindDirectionAngle.
 */
using System;
using System.Threading.Tasks;
using PRIDALOR.Models;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase.Tables;
using PCLStorage;
using Plugin.Connectivity;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using System.IO;
using Newtonsoft.Json;

namespace PRIDALOR.PCLUtils
{
    public class Utils
    {
        private static readonly Random getrandom = new Random();
        /// <summary>
        /// System.Random does not support concurrent callers, so every call to the shared instance
        /// goes through this lock.
        /// </summary>
        private static readonly object syncLock = new object();

        public static bool CheckInternet()
        {
            bool val = false;
            if (CrossConnectivity.Current.IsConnected)
            {
                val = true;
            }
            else
            {
                val = false;
            }
            return val;
        }

        public static async Task<IFolder> CreateThumbnailBytesImagesFolder(string Foldername)
        {
            IFolder folder = await PCLStorage.FileSystem.Current.LocalStorage.CreateFolderAsync(Foldername, CreationCollisionOption.OpenIfExists);

            return folder;
        }

        public static async Task<string> StoreThumbnailImagesWithPath(IFolder folder, byte[] ThumbnailBytes)
        {
            int Num = GetRandomNumber(1, 999999);
            string Path = "";
            // The name joins a random number with a timestamp whose format string starts with an
            // underscore, giving two underscores in a row. ReplaceExisting overwrites any file
            // that shares the name.
            IFile file = await folder.CreateFileAsync("ThumbnailPath_" + Num.ToString() + "_" + System.DateTime.Now.ToString("_ddMMyyyyHHmmss") + ".Jpg", CreationCollisionOption.ReplaceExisting);

            using (var fileHandler = await file.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
            {
                try
                {
                    byte[] bytes = ThumbnailBytes;
                    await fileHandler.WriteAsync(bytes, 0, bytes.Length);

                }
                catch (Exception ex)
                {
                    // A failed write is logged and not rethrown, and the path is still returned
                    // below.
                    PridalorErrorLogging.Write(ex);
                }
                Path = file.Path.ToString();
            }
            return Path;
        }


        public static int GetRandomNumber(int min, int max)
        {
            lock (syncLock)
            { // synchronize
                // The upper bound of Random.Next is exclusive, so GetRandomNumber(1, 999999)
                // yields 1 through 999998.
                return getrandom.Next(min, max);
            }
        }

        public static void DeepCopy<T>(T object2Copy, ref T objectCopy)
        {
            try
            {
                // The copy is a JSON round trip, so only members that Json.NET serializes are
                // carried over. If it throws, the error is logged and objectCopy keeps its
                // previous value.
                string json = JsonConvert.SerializeObject(object2Copy);
                objectCopy = JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }


        }

        public static string GetWindDirection(decimal WindDegrees)
        {
            string[] arr = new[] { AppResources.N, AppResources.NE, AppResources.E, AppResources.SE, AppResources.S, AppResources.SW, AppResources.W, AppResources.NW, AppResources.N };
            // Each degree value rounds to the nearest of eight compass points. For example, 100
            // gives 100 / 45 = 2.22, which rounds to 2, E. 350 gives 7.78, which rounds to 8,
            // which is why N appears again at index 8. Math.Round rounds halves to even, so 22.5
            // gives 0.5, N. Inputs below -22.5 give a negative index.
            return arr[(int)Math.Round(((double)WindDegrees % 360) / 45)];
        }
        public static double GetWindDirectionAngle(string windDirection)
        {
            // An unknown label keeps the angle at 0, and every result is then shifted by 90. So SE
            // gives 135 + 90 = 225, and an unrecognized string gives 90.
            double angle = 0;
            if (windDirection == AppResources.N)
                angle = 0;
            else if (windDirection == AppResources.NE)
                angle = 45;
            else if (windDirection == AppResources.E)
                angle = 90;
            else if (windDirection == AppResources.SE)
                angle = 135;
            else if (windDirection == AppResources.S)
                angle = 180;
            else if (windDirection == AppResources.SW)
                angle = 225;
            else if (windDirection == AppResources.W)
                angle = 270;
            else if (windDirection == AppResources.NW)
                angle = 315;
            angle += 90;
            return angle;
        }
        public static string CropImages(int value)
        {
            // Categories 1 to 6 get their own icon names. Any other value, including 0 or a
            // negative one, falls to ic_rabi, the same as the initial value.
            string cropImg = "ic_rabi";

            switch (value)
            {
                case 1:
                    cropImg = "ic_crop";
                    break;

                case 2:
                    cropImg = "ic_horticulture";
                    break;

                case 3:
                    cropImg = "ic_liveStock";
                    break;

                case 4:
                    cropImg = "ic_fish";
                    break;

                case 5:
                    cropImg = "ic_cock";
                    break;

                case 6:
                    cropImg = "ic_food";
                    break;

                default:
                    cropImg = "ic_rabi";
                    break;
            }
            return cropImg;
        }

        /// <summary>
        /// Decodes base64 text; text that is not valid base64 gives false and no bytes.
        /// </summary>
        public static bool TryDecodeBase64(string value, out byte[] bytes)
        {
            try
            {
                // Only FormatException is caught, so a null value throws ArgumentNullException to
                // the caller instead of returning false.
                bytes = Convert.FromBase64String(value);
                return true;
            }
            catch (FormatException)
            {
                bytes = null;
                return false;
            }
        }
    }
}
