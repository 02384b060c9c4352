// Stand-in for Xamarin.Forms' Android platform (Forms.Init): the platform services that let Xamarin.Forms' core run on this machine.
using System;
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
    public static class Forms
    {
        public static Context Context { get; private set; }

        /// <summary>
        /// Installs the platform on the calling thread, whose SynchronizationContext becomes the
        /// main thread's.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices(SynchronizationContext.Current);
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, AndroidSystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient httpClient = new HttpClient();
        readonly SynchronizationContext mainContext;

        public AndroidPlatformServices(SynchronizationContext mainContext)
        {
            this.mainContext = mainContext;
        }

        public bool IsInvokeRequired => mainContext != null && SynchronizationContext.Current != mainContext;

        /// <summary>
        /// Always Light in this stub; on a device, Xamarin.Forms reports Dark when the system's
        /// night mode is on.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            if (mainContext == null)
                action();
            else
                mainContext.Post(_ => action(), null);
        }

        public Ticker CreateTicker()
        {
            return new MainThreadTicker(this);
        }

        /// <summary>
        /// The loaded assemblies, with the app, its Android head and the assemblies they reference
        /// (Xamarin.Forms.Xaml, the stand-ins) loaded first if they are not yet.
        /// </summary>
        public Assembly[] GetAssemblies()
        {
            foreach (var name in new[] { "FenraRo", "FenraRo.Android" })
            {
                try
                {
                    foreach (var reference in Assembly.Load(name).GetReferencedAssemblies())
                        Assembly.Load(reference);
                }
                catch (FileNotFoundException)
                {
                }
            }
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();
        }

        public string GetHash(string input)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        /// <summary>
        /// Font sizes in device-independent units, as Android's text appearances give them.
        /// </summary>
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
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        /// <summary>
        /// The color of that name among Xamarin.Forms' named colors; Color.Default for any other.
        /// </summary>
        public Color GetNamedColor(string name)
        {
            var field = typeof(Color).GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            return field?.FieldType == typeof(Color) ? (Color)field.GetValue(null) : Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await httpClient.GetAsync(uri, cancellationToken);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync(cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new AppStorage();
        }

        public void OpenUriAction(Uri uri)
        {
            // This stub only writes the address to standard output. On a device, Xamarin.Forms
            // starts an activity that views the URI, such as the browser.
            Console.Out.WriteLine("BROWSER " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var stopped = false;
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (stopped || callback())
                    return;
                stopped = true;
                timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication()
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// The device draws no native views, so a view needs the size it requests.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Nothing is measured and the constraints are ignored. A view with no request (-1)
            // gets 0, so it has no size. On a device, the native view's own measurement gives the
            // size.
            return new SizeRequest(new Size(Math.Max(view.WidthRequest, 0), Math.Max(view.HeightRequest, 0)));
        }

        class MainThreadTicker : Ticker
        {
            readonly AndroidPlatformServices services;
            Timer timer;

            public MainThreadTicker(AndroidPlatformServices services)
            {
                this.services = services;
            }

            protected override void EnableTimer()
            {
                timer = new Timer(_ => services.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// The app's store: files under "IsolatedStorage" in the app data folder.
        /// </summary>
        class AppStorage : IIsolatedStorageFile
        {
            static readonly string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create), "IsolatedStorage");

            static string Full(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }
    }

    class AndroidDeviceInfo : DeviceInfo
    {
        // A 1080 x 1920 phone screen at 420 dpi.
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);

        /// <summary>
        /// These are fixed numbers, where a device reads its display metrics. With 1080 x 1920
        /// pixels, the scaled size comes to about 411.4 x 731.4.
        /// </summary>
        public override double ScalingFactor => 2.625;
    }

    /// <summary>
    /// The system resources the app draws on: it uses none of Device.Styles, so there are none.
    /// </summary>
    class AndroidSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // Empty in this stub, so keys such as the Device.Styles body and title styles find
            // nothing. On a device, the provider's dictionary holds those styles.
            return new ResourceDictionary();
        }
    }
}
