// Stands in for Mono.Android's smaller namespaces (Android.OS, Runtime, Net, Provider, Locations,
// Media, Graphics, Util, Content.Res): the device is a phone on API 33 with location on, and the
// media player is a plain stand-in that plays nothing.
using System;
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public string GetString(string key) => Values.TryGetValue(key, out var value) ? value as string : null;
    }

    public enum BuildVersionCodes { Lollipop = 21, O = 26, Tiramisu = 33 }

    public static class Build
    {
        /// <summary>
        /// Fixed at API 33 in this stub, unlike Android, which reports the device's own level.
        /// </summary>
        public static class VERSION { public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu; }
    }

    public static class Process
    {
        public static int MyPid() => System.Diagnostics.Process.GetCurrentProcess().Id;
        public static void KillProcess(int pid)
        {
            // Any other pid is ignored in this stub, while Android sends that process the kill
            // signal.
            if (pid != MyPid()) return;
            Console.Out.Flush();
            Environment.Exit(0);
        }
    }

    public interface IBinder { }
}

namespace Android.Runtime
{
    public static class ResourceIdManager { public static void UpdateIdValues() { } }
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)] public sealed class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }
}

namespace Android.Provider
{
    public static class Settings { public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS"; }
}

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps", NetworkProvider = "network";
        internal readonly HashSet<string> Enabled = new HashSet<string> { GpsProvider, NetworkProvider };
        public bool IsProviderEnabled(string provider) => Enabled.Contains(provider);
    }
}

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        string source;
        public event EventHandler Completion;
        public int Duration { get; private set; }
        public void Reset() => source = null;
        public void SetDataSource(string path) => source = path;
        /// <summary>
        /// Duration is set to 0 in this stub, unlike Android, where it becomes the clip's length in
        /// milliseconds.
        /// </summary>
        public void Prepare() { if (source == null) throw new InvalidOperationException("no data source"); Duration = 0; }
        // Nothing is played: the clip ends as soon as it starts.
        public void Start() { Console.WriteLine("[audio] " + source); Completion?.Invoke(this, EventArgs.Empty); }
        public void Pause() { }
        public void Stop() { }
        public void Release() => source = null;
    }

    public class MediaRecorder : Java.Lang.Object { }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public Color(int r, int g, int b, int a) { argb = (a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff); }
        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        // #RRGGBB or #AARRGGBB, as Android parses it.
        public static Color ParseColor(string colorString)
        {
            if (colorString == null || colorString.Length != 7 && colorString.Length != 9 || colorString[0] != '#') throw new ArgumentException("Unknown color");
            var value = Convert.ToUInt32(colorString.Substring(1), 16);
            return new Color((int)(colorString.Length == 7 ? value | 0xff000000 : value));
        }
        public static implicit operator int(Color color) => color.argb;
        public override string ToString() => "#" + ((uint)argb).ToString("X8");
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }
    public enum ShapeType { Rectangle = 0, Oval = 1 }
    public class GradientDrawable : Drawable
    {
        /// <summary>
        /// These setters ignore their arguments in this stub, unlike Android, where they change the
        /// drawable's shape, fill, stroke and corners.
        /// </summary>
        public void SetShape(ShapeType shape) { }
        public void SetColor(int argb) { }
        public void SetStroke(int width, int color) { }
        public void SetCornerRadius(float radius) { }
    }
}

namespace Android.Util
{
    public static class Log { public static int Debug(string tag, string msg) { Console.Error.WriteLine("D/" + tag + ": " + msg); return 0; } }
    public class DisplayMetrics : Java.Lang.Object { public float Density { get; set; } }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        // A 1080x1920 screen at 3 pixels per dp.
        public static Resources System { get; } = new Resources();
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics { Density = 3f };
    }
}
