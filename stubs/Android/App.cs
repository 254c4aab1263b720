// Stands in for Mono.Android's Android.App and Android.Content: activities live in this process,
// StartActivity creates the named activity and runs its lifecycle as Android does, and what the
// user would see (toasts, notifications, dialogs, system screens) is printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android
{
    public static class Manifest
    {
        public static class Permission { public const string PostNotifications = "android.permission.POST_NOTIFICATIONS"; }
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification", InputMethodService = "input_method", LocationService = "location";
        static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object> {
            [NotificationService] = new Android.App.NotificationManager(),
            [InputMethodService] = new Android.Views.InputMethods.InputMethodManager(),
            [LocationService] = new Android.Locations.LocationManager(),
        };
        public Java.Lang.Object GetSystemService(string name) => services.TryGetValue(name, out var service) ? service : null;
        public PackageManager PackageManager => new PackageManager();
        /// <summary>
        /// Android returns the package name from the manifest; this stub uses the app assembly's
        /// name in lower case.
        /// </summary>
        public string PackageName => (Android.App.Application.AppAssembly ?? GetType().Assembly).GetName().Name.ToLowerInvariant();
        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;
        public virtual void StartActivity(Intent intent) => Android.App.Activity.Start(this, intent);
    }

    [Flags] public enum ActivityFlags { NoAnimation = 0x10000, NewTask = 0x10000000, ClearTop = 0x4000000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW", ActionMain = "android.intent.action.MAIN";
        public const string CategoryDefault = "android.intent.category.DEFAULT", CategoryBrowsable = "android.intent.category.BROWSABLE", CategoryLauncher = "android.intent.category.LAUNCHER";
        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(Context packageContext, Type type) { Component = type; }
        public Type Component { get; set; }
        public string Action { get; set; }
        public List<string> Categories { get; } = new List<string>();
        public ActivityFlags Flags { get; set; }
        public Android.Net.Uri Data { get; set; }
        public Bundle Extras { get; private set; }
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent AddCategory(string category) { Categories.Add(category); return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        Intent Put(string name, object value) { (Extras = Extras ?? new Bundle()).Values[name] = value; return this; }
        public bool HasExtra(string name) => Extras != null && Extras.Values.ContainsKey(name);
        public string GetStringExtra(string name) => Extras?.GetString(name);
    }

    public class ActivityNotFoundException : Exception { public ActivityNotFoundException(string message) : base(message) { } }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { Multiple, SingleTop, SingleTask, SingleInstance }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
    [Flags] public enum ConfigChanges { Keyboard = 0x10, KeyboardHidden = 0x20, Orientation = 0x80, ScreenLayout = 0x100, ScreenSize = 0x400, SmallestScreenSize = 0x800 }
    public enum Permission { Denied = -1, Granted = 0 }
    [Flags] public enum PackageInfoFlags { }

    public class PackageManager : Java.Lang.Object
    {
        // The package's version is the version of the app's assembly.
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var version = (Android.App.Application.AppAssembly ?? Assembly.GetEntryAssembly()).GetName().Version;
            // Android reads versionName and versionCode from the manifest and throws
            // NameNotFoundException for an unknown package. This stub ignores the name and flags
            // and derives both values from the assembly version, so 1.2.3 gives "1.2" and 1*10000
            // + 2*100 + 3 = 10203.
            return new PackageInfo { PackageName = packageName, VersionName = version.ToString(2), VersionCode = version.Major * 10000 + version.Minor * 100 + Math.Max(version.Build, 0) };
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        [Obsolete("deprecated")] public int VersionCode { get; set; }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public Android.Views.SoftInput WindowSoftInputMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)] public sealed class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataPathPrefix { get; set; }
        public bool AutoVerify { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public class Application : Context
    {
        static readonly Application instance = new Application();
        // The assembly of the app's activities.
        internal static Assembly AppAssembly;
        public static Context Context => instance;
    }

    public class Service : Context { }

    public class Activity : Context
    {
        // The activities alive in this process, the one on top last.
        internal static readonly List<Activity> Running = new List<Activity>();
        readonly Dictionary<int, Android.Views.View> views = new Dictionary<int, Android.Views.View>();
        public Intent Intent { get; set; }
        public Android.Views.Window Window { get; } = new Android.Views.Window();
        /// <summary>
        /// Always null here; Android returns the view that currently has focus.
        /// </summary>
        public Android.Views.View CurrentFocus => null;
        public string Title { get; set; }
        public bool IsFinishing { get; private set; }

        public Activity() { if (GetType().Assembly != typeof(Activity).Assembly) Application.AppAssembly = GetType().Assembly; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults) { }

        public void SetTheme(int resId) { }
        public void SetContentView(int layoutResId) => views.Clear();
        // The views of a layout are made when first looked up, of the type the caller names.
        public T FindViewById<T>(int id) where T : Android.Views.View =>
            (T)(views.TryGetValue(id, out var view) ? view : views[id] = (T)Activator.CreateInstance(typeof(T), this));
        /// <summary>
        /// Android later runs onPause, onStop and onDestroy after finish. Here the activity only
        /// leaves Running at once, and no such callbacks are called.
        /// </summary>
        public void Finish() { IsFinishing = true; Running.Remove(this); }

        // The permission dialog is answered as a user tapping "Allow".
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Console.WriteLine("[permission] " + string.Join(", ", permissions) + " -> Allow");
            foreach (var p in permissions) Granted.Add(p);
            OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Permission.Granted).ToArray());
        }
        internal static readonly HashSet<string> Granted = new HashSet<string>();
        public Permission CheckSelfPermission(string permission) => Granted.Contains(permission) ? Permission.Granted : Permission.Denied;

        internal void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        internal static void Start(Context from, Intent intent)
        {
            if (intent.Component == null)
            {
                // A system screen (settings, a browser): shown outside this app.
                Console.WriteLine("[activity] " + intent.Action + (intent.Data != null ? " " + intent.Data : ""));
                return;
            }
            var attribute = intent.Component.GetCustomAttribute<ActivityAttribute>();
            // Only SingleTask reuses a running instance, and it does not clear the activities
            // above it as Android does. SingleTop, SingleInstance and intent flags such as
            // ClearTop change nothing here.
            var running = attribute?.LaunchMode == LaunchMode.SingleTask ? Running.LastOrDefault(a => a.GetType() == intent.Component) : null;
            if (running != null)
            {
                running.OnNewIntent(intent);
            }
            else
            {
                var activity = (Activity)Activator.CreateInstance(intent.Component);
                activity.Intent = intent;
                Running.Add(activity);
                activity.OnCreate(null);
                if (!activity.IsFinishing) { activity.OnStart(); activity.OnResume(); }
            }
            // An activity that keeps no history ends once it has handed over to another.
            if (from is Activity caller && caller.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) caller.Finish();
        }
    }

    public class Dialog : Java.Lang.Object
    {
        /// <summary>
        /// DismissEvent fires inside Show, immediately. On Android it fires only when the dialog is
        /// later closed.
        /// </summary>
        public event EventHandler DismissEvent;
        // A dialog is printed and answered as a user tapping its positive button.
        public virtual void Show() => DismissEvent?.Invoke(this, EventArgs.Empty);
    }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4 }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// The id, name and importance are all dropped, unlike Android, which keeps them on the
        /// channel.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance) { }
        public string Description { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        public const string ExtraTitle = "android.title", ExtraText = "android.text", ExtraBigText = "android.bigText";
        public Bundle Extras { get; } = new Bundle();
        public int Color { get; internal set; }

        public class Builder : Java.Lang.Object
        {
            readonly Notification n = new Notification();
            public Builder(Context context) { }
            public Builder SetContentTitle(string title) { n.Extras.Values[ExtraTitle] = title; return this; }
            public Builder SetContentText(string text) { n.Extras.Values[ExtraText] = text; return this; }
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentIntent(PendingIntent intent) => this;
            public Builder SetChannelId(string channelId) => this;
            public Builder SetColor(int argb) { n.Color = argb; return this; }
            public Builder SetStyle(Style style) { style.Apply(n); return this; }
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Notification Build() => n;
        }

        public abstract class Style : Java.Lang.Object { internal abstract void Apply(Notification n); }

        public class BigTextStyle : Style
        {
            string text;
            public BigTextStyle BigText(string text) { this.text = text; return this; }
            internal override void Apply(Notification n) => n.Extras.Values[ExtraBigText] = text;
        }
    }

    public class StatusBarNotification : Java.Lang.Object
    {
        internal StatusBarNotification(int id, Notification notification) { Id = id; Notification = notification; }
        public int Id { get; }
        public Notification Notification { get; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<int, Notification> shown = new Dictionary<int, Notification>();
        public void CreateNotificationChannel(NotificationChannel channel) { }
        /// <summary>
        /// No channel or permission is checked, so the notification is always recorded and printed.
        /// Android may instead suppress it when the app is not allowed to post notifications.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            lock (shown) shown[id] = notification;
            Console.WriteLine("[notification] " + notification.Extras.GetString(Notification.ExtraTitle) + ": "
                + notification.Extras.GetString(Notification.ExtraBigText));
        }
        public void Cancel(int id) { lock (shown) shown.Remove(id); }
        public StatusBarNotification[] GetActiveNotifications() { lock (shown) return shown.Select(p => new StatusBarNotification(p.Key, p.Value)).ToArray(); }
    }

    [Flags] public enum PendingIntentFlags { Immutable = 0x4000000, UpdateCurrent = 0x8000000 }

    public sealed class PendingIntent : Java.Lang.Object
    {
        readonly Context context;
        readonly Intent intent;
        PendingIntent(Context context, Intent intent) { this.context = context; this.intent = intent; }
        /// <summary>
        /// The request code and flags are ignored, so every call gives a new PendingIntent. Android
        /// instead reuses a matching one, and UpdateCurrent replaces its extras.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent);
        // What a tap on the notification does.
        public void Send() => context.StartActivity(intent);
    }

    public sealed class TaskStackBuilder : Java.Lang.Object
    {
        readonly List<Intent> intents = new List<Intent>();
        public static TaskStackBuilder Create(Context context) => new TaskStackBuilder();
        public TaskStackBuilder AddNextIntentWithParentStack(Intent intent) { intents.Add(intent); return this; }
    }
}
