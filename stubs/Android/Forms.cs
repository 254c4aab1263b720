// Stands in for Xamarin.Forms.Platform.Android: Forms.Init installs the platform services the
// real Xamarin.Forms core runs on (main-thread calls are posted to one main thread that runs them
// in turn, timers, named sizes, an ISystemResourcesProvider), registers what the app's assemblies
// export ([assembly: Dependency], ExportRenderer, ExportEffect), and answers page alerts and action
// sheets as a user tapping the first button; FormsAppCompatActivity starts the app, shows its pages
// (creating the renderer registered for each view and attaching the view's effects) and sends the
// back button to the top modal page, as the Android platform does. Nothing is drawn: renderers and
// effects keep their state only.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        static readonly object subscriber = new object();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();
        static Context context;

        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static Context Context => context;
        public static bool IsInitialized { get; private set; }

        public static void SetFlags(params string[] flags) => Device.SetFlags(flags);

        public static void Init(Context activity, Bundle bundle)
        {
            lock (scanned) InitLocked(activity);
        }

        static void InitLocked(Context activity)
        {
            context = activity;
            // Android gives each app its personal folder; here the user's is made if it is missing.
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            if (!IsInitialized)
            {
                IsInitialized = true;
                // The idiom is always Phone and the device a fixed 1080 by 1920 screen at scale 3
                // in this stub, unlike Forms on Android, which reads the real display and reports
                // Tablet on wide screens.
                Device.SetIdiom(TargetIdiom.Phone);
                Device.Info = new PhoneInfo();
                Device.PlatformServices = new PlatformServices();
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                // The platform's own renderers of the views the app gives effects to.
                Registrar.Registered.Register(typeof(Entry), typeof(Platform.Android.EntryRenderer));
                Registrar.Registered.Register(typeof(Picker), typeof(Platform.Android.PickerRenderer));
                MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, a) =>
                {
                    Console.WriteLine("[alert] " + a.Title + ": " + a.Message + " [" + a.Accept + "] [" + a.Cancel + "] -> " + (a.Accept ?? a.Cancel));
                    // An alert is answered at once in this stub, with true whenever it has an
                    // accept button, unlike Android, which shows a dialog and waits for the user's
                    // tap.
                    a.SetResult(a.Accept != null);
                });
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, a) =>
                {
                    var buttons = (a.Destruction != null ? new[] { a.Destruction } : new string[0]).Concat(a.Buttons ?? new string[0]).ToList();
                    var choice = buttons.FirstOrDefault() ?? a.Cancel;
                    Console.WriteLine("[action sheet] " + a.Title + ": " + string.Join(", ", buttons) + " [" + a.Cancel + "] -> " + choice);
                    a.SetResult(choice);
                });
            }
            Register();
        }

        // What the app's assemblies export, for each assembly loaded since the last call (Android
        // loads all of an app's assemblies at start; here they load as they are first used).
        static void Register()
        {
            var registerDependency = typeof(DependencyService).GetMethods().Single(m => m.Name == "Register" && m.GetGenericArguments().Length == 1);
            var registerPair = typeof(DependencyService).GetMethods().Single(m => m.Name == "Register" && m.GetGenericArguments().Length == 2);
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic || !scanned.Add(assembly) || !assembly.GetReferencedAssemblies().Any(n => n.Name == "Xamarin.Forms.Core")) continue;
                var attributes = assembly.GetCustomAttributesData();
                foreach (var implementor in attributes.Where(d => d.AttributeType == typeof(DependencyAttribute)).Select(d => (Type)d.ConstructorArguments[0].Value))
                {
                    registerDependency.MakeGenericMethod(implementor).Invoke(null, null);
                    // Also for each interface, so an earlier lookup that found nothing is not kept.
                    foreach (var contract in implementor.GetInterfaces()) registerPair.MakeGenericMethod(contract, implementor).Invoke(null, null);
                }
                Registrar.RegisterRenderers(assembly.GetCustomAttributes<HandlerAttribute>().ToArray());
                var effects = assembly.GetCustomAttributes<ExportEffectAttribute>().ToArray();
                var group = attributes.FirstOrDefault(d => d.AttributeType == typeof(ResolutionGroupNameAttribute))?.ConstructorArguments[0].Value as string;
                if (effects.Length > 0) Registrar.RegisterEffects(group, effects);
            }
        }

        sealed class PhoneInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        sealed class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                var resources = new ResourceDictionary();
                void Add(string key, NamedSize size) => resources[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(size, typeof(Label)) } } };
                Add(Device.Styles.TitleStyleKey, NamedSize.Title);
                Add(Device.Styles.SubtitleStyleKey, NamedSize.Subtitle);
                Add(Device.Styles.BodyStyleKey, NamedSize.Body);
                Add(Device.Styles.CaptionStyleKey, NamedSize.Caption);
                Add(Device.Styles.ListItemTextStyleKey, NamedSize.Body);
                Add(Device.Styles.ListItemDetailTextStyleKey, NamedSize.Caption);
                return resources;
            }
        }

        sealed class TimerTicker : Ticker
        {
            Timer timer;
            /// <summary>
            /// The ticker fires every 16 ms from a thread-pool timer in this stub, unlike Forms on
            /// Android, which ticks from the platform's animation frame callbacks.
            /// </summary>
            protected override void EnableTimer() => timer = new Timer(_ => SendSignals(16), null, 16, 16);
            protected override void DisableTimer() { timer?.Dispose(); timer = null; }
        }

        sealed class PlatformServices : IPlatformServices
        {
            static readonly HttpClient http = new HttpClient();
            static readonly HashSet<Timer> timers = new HashSet<Timer>();
            // Android's main looper: one thread runs the posted actions, one at a time, in order.
            static readonly BlockingCollection<Action> posted = new BlockingCollection<Action>();
            static readonly Thread looper = new Thread(() => { foreach (var action in posted.GetConsumingEnumerable()) action(); }) { IsBackground = true };
            static PlatformServices() => looper.Start();
            // The app and the tests drive pages from several threads here, so bindings apply where
            // their values change rather than being posted too.
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// The theme is always Light in this stub, unlike Forms on Android, which reads the
            /// device's current night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public void BeginInvokeOnMainThread(Action action) => posted.Add(action);
            public Ticker CreateTicker() => new TimerTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create()) return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
            // Material text sizes in dp.
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: case NamedSize.Default: case NamedSize.Body: return 14;
                    case NamedSize.Medium: case NamedSize.Subtitle: return 16;
                    case NamedSize.Large: return 22;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Title: return 24;
                    case NamedSize.Header: return 96;
                    default: throw new ArgumentOutOfRangeException(nameof(size));
                }
            }
            public Color GetNamedColor(string name) => Color.Default;
            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                var response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            }
            public IIsolatedStorageFile GetUserStoreForApplication() => new Store();
            /// <summary>
            /// Opening a link only writes it to the console in this stub, unlike Forms on Android,
            /// which starts an activity to view the link.
            /// </summary>
            public void OpenUriAction(Uri uri) => Console.WriteLine("[open] " + uri);
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ =>
                {
                    if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else lock (timers) { timers.Remove(timer); timer.Dispose(); }
                });
                lock (timers) timers.Add(timer);
                timer.Change(interval, Timeout.InfiniteTimeSpan);
            }
            public void QuitApplication() => Environment.Exit(0);
            /// <summary>
            /// Every view measures as zero size in this stub, unlike Forms on Android, which asks
            /// the view's renderer for its native desired size.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
        }

        // The app's private storage: a folder in the user's local application data.
        sealed class Store : IIsolatedStorageFile
        {
            static readonly string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "IsolatedStorage");
            static string P(string path) => Path.Combine(root, path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(P(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(P(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(P(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(P(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(P(path), mode, access));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(P(path), mode, access, share));
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    using AView = global::Android.Views.View;

    public class FormsAppCompatActivity : global::AndroidX.AppCompat.App.AppCompatActivity
    {
        Application application;
        readonly HashSet<Page> hooked = new HashSet<Page>();
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        // The app becomes current; its main page is shown once the activity is on screen, and pages
        // appear and disappear as the main page, navigation, modal and detail pages change.
        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            CheckForAppLink(Intent);
            application.PropertyChanging += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) Disappear(application.MainPage); };
            application.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage) && !IsFinishing) { ClearModals(); Appear(application.MainPage); } };
            application.ModalPushed += (s, e) => { var stack = application.MainPage.Navigation.ModalStack; Disappear(stack.Count > 1 ? stack[stack.Count - 2] : application.MainPage); Appear(e.Modal); };
            application.ModalPopped += (s, e) => { Disappear(e.Modal); if (!replacing) Appear(application.MainPage.Navigation.ModalStack.LastOrDefault() ?? application.MainPage); };
        }

        // As Android's platform does, a new main page starts with no modal pages over it.
        bool replacing;
        void ClearModals()
        {
            replacing = true;
            for (int i = application.MainPage.Navigation.ModalStack.Count; i > 0; i--) application.MainPage.Navigation.PopModalAsync(false).Wait();
            replacing = false;
        }

        protected override void OnNewIntent(Intent intent) { base.OnNewIntent(intent); CheckForAppLink(intent); }

        // As Forms' Android activity does, a link the activity is opened with goes to the app.
        void CheckForAppLink(Intent intent)
        {
            if (intent?.Action == Intent.ActionView && !string.IsNullOrWhiteSpace(intent.Data?.ToString())) application?.SendOnAppLinkRequestReceived(new Uri(intent.Data.ToString()));
        }

        protected override void OnStart() { base.OnStart(); application?.SendStart(); }
        protected override void OnResume() { base.OnResume(); Appear(application?.MainPage); }
        // As Android's platform does, back goes to the top modal page, else to the main page.
        // Android's main thread has a synchronization context, which a modal page's own back (a pop) needs.
        public override void OnBackPressed()
        {
            var caller = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(caller ?? new MainThreadContext());
            try { if ((application?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? application?.MainPage)?.SendBackButtonPressed() != true) base.OnBackPressed(); }
            finally { SynchronizationContext.SetSynchronizationContext(caller); }
        }

        sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Device.BeginInvokeOnMainThread(() => d(state));
        }

        static void Disappear(Page page)
        {
            ((IPageController)page)?.SendDisappearing();
            if (page is MasterDetailPage shown) { Disappear(shown.Master); Disappear(shown.Detail); }
        }

        // As Android's platform does, a view of a shown page gets the renderer registered for its type.
        void Render(Element element)
        {
            if (!(element is View view) || Platform.GetRenderer(view) != null) return;
            var type = Registrar.Registered.GetHandlerTypeForObject(view);
            if (type == null) return;
            var renderer = (IVisualElementRenderer)Activator.CreateInstance(type, this);
            renderer.SetElement(view);
            Platform.SetRenderer(view, renderer);
        }

        // A shown page gets its platform (so its alerts and action sheets show) and renderers for
        // its views, also those added later, and appears; a finished activity has no window, so
        // nothing appears in it any more.
        void Appear(Page page)
        {
            if (page == null || IsFinishing) return;
            var elements = new Element[] { page }.Concat(page.Descendants()).ToList();
            foreach (var element in elements) Render(element);
            foreach (var p in elements.OfType<Page>())
            {
                p.IsPlatformEnabled = true;
                if (!hooked.Add(p)) continue;
                p.DescendantAdded += (s, e) => Render(e.Element);
                if (p is NavigationPage nav)
                {
                    nav.Pushed += (s, e) => { var stack = nav.Navigation.NavigationStack; if (stack.Count > 1) Disappear(stack[stack.Count - 2]); Appear(e.Page); };
                    nav.Popped += (s, e) => { Disappear(e.Page); Appear(nav.CurrentPage); };
                    nav.PoppedToRoot += (s, e) => Appear(nav.CurrentPage);
                }
                if (p is MasterDetailPage md)
                {
                    md.PropertyChanging += (s, e) => { if (e.PropertyName == nameof(MasterDetailPage.Detail)) Disappear(md.Detail); };
                    md.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(MasterDetailPage.Detail)) Appear(md.Detail); };
                }
            }
            ((IPageController)page).SendAppearing();
            // Android shows a master-detail page's two pages with it.
            if (page is MasterDetailPage shown) { Appear(shown.Master); Appear(shown.Detail); }
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer { void SetElement(VisualElement element); }

    // Where the platform keeps each shown view's renderer.
    public static class Platform
    {
        public static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);
        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);
        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);
    }

    // As Android's renderers do, a renderer given its element attaches the element's effects.
    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer, IEffectControlProvider where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }
        public TElement Element { get; private set; }
        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);
        public void SetElement(TElement element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
            if (element != null) element.EffectControlProvider = this;
        }
        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        void IEffectControlProvider.RegisterEffect(Effect effect) { if (effect is PlatformEffect platformEffect) OnRegisterEffect(platformEffect); }
        protected virtual void OnRegisterEffect(PlatformEffect effect) => effect.SetContainer(this);
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }
        public TNativeView Control { get; private set; }
        protected override void OnRegisterEffect(PlatformEffect effect) { base.OnRegisterEffect(effect); effect.SetControl(Control); }
        protected virtual TNativeView CreateNativeControl() => (TNativeView)Activator.CreateInstance(typeof(TNativeView), Context);
        protected void SetNativeControl(TNativeView control) { Control = control; AddView(control); }
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
        public LabelRenderer(Context context) : base(context) { }
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            if (e.NewElement == null) return;
            if (Control == null) SetNativeControl(CreateNativeControl());
            // The text is copied only when the element is set in this stub, unlike Forms' label
            // renderer, which also follows later text, font and color changes.
            Control.Text = e.NewElement.Text;
        }
    }

    public class ListViewRenderer : ViewRenderer<ListView, AView>
    {
        public ListViewRenderer(Context context) : base(context) { }
    }

    public class PickerRenderer : ViewRenderer<Picker, global::Android.Widget.EditText>
    {
        public PickerRenderer(Context context) : base(context) { }
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            if (e.NewElement == null) return;
            if (Control == null) SetNativeControl(CreateNativeControl());
            // Hint and text are set only when the element is set in this stub, unlike Forms'
            // picker renderer, which also follows later changes to the title, items and selection.
            Control.Hint = e.NewElement.Title;
            Control.Text = e.NewElement.SelectedIndex >= 0 && e.NewElement.SelectedIndex < e.NewElement.Items.Count ? e.NewElement.Items[e.NewElement.SelectedIndex] : null;
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(Context context) : base(context) { }
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            if (e.NewElement != null && Control == null) SetNativeControl(CreateNativeControl());
        }
    }

    public class FormsEditText : global::Android.Widget.EditText { public FormsEditText(Context context) : base(context) { } }

    public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, AView> { }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) =>
            new global::Android.Graphics.Color((int)(255 * self.R), (int)(255 * self.G), (int)(255 * self.B), (int)(255 * self.A));
    }
}

namespace Xamarin.Forms.Platform.Android.AppLinks
{
    public static class AndroidAppLinks
    {
        /// <summary>
        /// This does nothing in this stub, unlike the Forms app-links package, which sets up the
        /// app-links service for the activity.
        /// </summary>
        public static void Init(global::Android.App.Activity activity) { }
    }
}
