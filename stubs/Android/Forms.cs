// Stand-in for the start of Xamarin.Forms.Platform.Android: Forms.Init (platform services,
// system resources, [assembly: Dependency] and [assembly: ExportRenderer] registration),
// ExportRendererAttribute / ExportCellAttribute, and the Android platform services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using SyraLix.Stubs.Droid;
using AContext = Android.Content.Context;
using AIntent = Android.Content.Intent;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportCellAttribute : HandlerAttribute
    {
        public ExportCellAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        static bool subscribed;

        public static AContext Context { get; private set; }
        public static bool IsInitialized { get; private set; }

        /// <summary>Installs the platform services, registers the system resources, the loaded app
        /// assemblies' dependencies and renderers, and keeps the activity as Forms.Context.</summary>
        public static void Init(AContext activity, Android.OS.Bundle bundle)
        {
            Context = activity;
            AndroidDevice.HeadAssembly ??= activity.GetType().Assembly;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            // The idiom is always Phone here. The real Xamarin.Forms on Android picks Tablet when
            // the configuration's smallest screen width is at least 600 dp.
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(new List<string>());
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute), typeof(ExportCellAttribute) });
            // RegisterAll also reads the assemblies' [assembly: Dependency] (DependencyService).
            if (!subscribed)
            {
                subscribed = true;
                Xamarin.Forms.Platform.Android.Platform.SubscribeDialogs();
            }
            IsInitialized = true;
        }

        /// <summary>The head's assembly and the (non-framework) assemblies it references, this one,
        /// and Xamarin.Forms.</summary>
        internal static Assembly[] AppAssemblies()
        {
            var runtimeDir = Path.GetDirectoryName(typeof(object).Assembly.Location);
            var found = new List<Assembly>();
            void Add(Assembly a)
            {
                if (a == null || found.Contains(a) || a.IsDynamic || Path.GetDirectoryName(a.Location) == runtimeDir) return;
                found.Add(a);
                foreach (var name in a.GetReferencedAssemblies())
                {
                    try { Add(Assembly.Load(name)); } catch { }
                }
            }
            Add(AndroidDevice.HeadAssembly);
            Add(typeof(Forms).Assembly);
            return found.ToArray();
        }
    }

    /// <summary>
    /// Every size here is fixed: a 1080 by 1920 pixel screen at scale 3, which gives 360 by 640.
    /// The real Xamarin.Forms reads these from the device's display metrics, so they change with
    /// the phone and its rotation.
    /// </summary>
    sealed class AndroidDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var d = new ResourceDictionary();
            void Add(string key, double size) => d[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
            Add(Device.Styles.TitleStyleKey, 24); Add(Device.Styles.SubtitleStyleKey, 16); Add(Device.Styles.BodyStyleKey, 16);
            Add(Device.Styles.CaptionStyleKey, 12); Add(Device.Styles.ListItemTextStyleKey, 16); Add(Device.Styles.ListItemDetailTextStyleKey, 14);
            return d;
        }
    }

    /// <summary>Animation frames every 16 ms, sent on the UI thread.</summary>
    sealed class AndroidTicker : Ticker
    {
        Timer timer;
        protected override void EnableTimer() => timer = new Timer(_ => UiThread.Post(() => SendSignals()), null, 16, 16);
        protected override void DisableTimer() { timer?.Dispose(); timer = null; }
    }

    /// <summary>Device.PlatformServices on the stand-in. BeginInvokeOnMainThread always queues on
    /// the UI thread (as Android's Handler.Post); timers fire there too.</summary>
    sealed class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired => !UiThread.IsCurrent;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// The theme is always Light here. The real Xamarin.Forms on Android reads the night flag
        /// of the current configuration's UI mode, so it can answer Dark.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => UiThread.Post(action);
        public Ticker CreateTicker() => new AndroidTicker();
        public Assembly[] GetAssemblies() => Forms.AppAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage();

        /// <summary>Android's sizes in sp, as Xamarin.Forms answers them there.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return typeof(Entry).IsAssignableFrom(targetElementType) || typeof(Editor).IsAssignableFrom(targetElementType) ? 18 : 14;
            }
        }

        /// <summary>Opening an address starts a VIEW intent, recorded for the device.</summary>
        public void OpenUriAction(Uri uri) => AndroidDevice.AddIntent(new AIntent(AIntent.ActionView, Android.Net.Uri.Parse(uri.ToString())));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => UiThread.Post(() =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan); else timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
            AndroidDevice.QuitRequested = true;
            foreach (var a in AndroidDevice.Activities) a.Finish();
        }

        /// <summary>No native measuring: a line of text's size, within the constraints.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? "";
            // The real Xamarin.Forms measures the native view. This stub estimates 8 units per
            // character, at least 40 wide and always 40 high. For example, "Sign in" has 7
            // characters, so it measures 56 by 40, or 50 wide under a 50-wide constraint.
            double w = Math.Max(40, text.Length * 8), h = 40;
            return new SizeRequest(new Size(Math.Min(w, widthConstraint), Math.Min(h, heightConstraint)));
        }
    }

    /// <summary>IsolatedStorage stand-in: a folder under the user's home.</summary>
    sealed class FolderStorage : IIsolatedStorageFile
    {
        static string Root
        {
            get
            {
                var root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".isolated-storage");
                Directory.CreateDirectory(root);
                return root;
            }
        }

        static string Full(string path) => Path.Combine(Root, path.TrimStart('/'));

        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}
