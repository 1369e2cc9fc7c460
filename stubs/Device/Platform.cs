// Stand-in for the phone's platform (what Xamarin.Forms.Platform.Android gives Forms): the UI thread, timers,
// screen, named font sizes, opening URIs, and the system resources.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// The phone's UI thread: runs posted work in order, with itself as the SynchronizationContext, so async
    /// continuations come back to it. After the queue empties it calls Idle (the platform draws).
    /// </summary>
    public class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        public Action Idle;
        public string LastError;

        public UiThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "phone UI" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var work in queue.GetConsumingEnumerable())
            {
                try
                {
                    work();
                    if (queue.Count == 0 && Idle != null)
                        Idle();
                }
                catch (Exception e)
                {
                    // On a phone an unhandled exception ends the app; here it is shown and the phone carries on.
                    LastError = e.ToString();
                    Console.WriteLine("[phone] app error: " + e);
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            try { queue.Add(() => d(state)); }
            catch (InvalidOperationException) { } // the phone is off: late work is dropped
        }

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });

        /// <summary>Runs f on the UI thread and waits for it; its exception comes back to the caller.</summary>
        public T Invoke<T>(Func<T> f)
        {
            if (IsCurrent)
                return f();
            if (queue.IsAddingCompleted)
                throw new InvalidOperationException("the phone is off");
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            queue.Add(() => { try { done.SetResult(f()); } catch (Exception e) { done.SetException(e); } });
            return done.Task.GetAwaiter().GetResult();
        }

        public void Stop()
        {
            queue.CompleteAdding();
            if (!IsCurrent)
                thread.Join();
        }
    }

    class PhoneInfo : DeviceInfo
    {
        /// <summary>
        /// These are the fixed sizes of a 1080 by 1920 screen at scale 3, whereas the Android
        /// platform reports the device's real screen.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class PhoneTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer() => timer = new Timer(_ => Platform.Ui.Post(__ => SendSignals(-1), null), null, 16, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// This gives an empty dictionary, whereas Android provides the system styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class PhoneServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired => !Platform.Ui.IsCurrent;

        /// <summary>
        /// This is always Light here, while on Android it follows the system's dark mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Platform.Ui.Post(_ => action(), null);

        public Ticker CreateTicker() => new PhoneTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: case NamedSize.Subtitle: return 16;
                case NamedSize.Large: case NamedSize.Header: return 20;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default here, whereas Android looks the name up among its system
        /// colours.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new PhoneStorage();

        /// <summary>
        /// This only writes the URI to the console, where Android opens it in another app.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("[phone] open URI " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var ui = Platform.Ui;
            Task.Delay(interval).ContinueWith(_ => ui.Post(__ => { if (callback()) StartTimer(interval, callback); }, null));
        }

        public void QuitApplication()
        {
            Console.WriteLine("[phone] the app quit");
            Platform.Ui.Stop();
        }

        /// <summary>
        /// Every view measures 0 by 0 here, where Android measures the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
    }

    /// <summary>The app's own storage on the phone (Forms keeps its image cache there): a folder in the user's data folder.</summary>
    class PhoneStorage : IIsolatedStorageFile
    {
        static string Root => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "phone-storage");

        static string Full(string path) => Path.Combine(Root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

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

    /// <summary>Sets Forms up once for this process; Ui is the UI thread of the phone started last.</summary>
    public static class Platform
    {
        static bool ready;
        public static UiThread Ui;

        public static void Init(UiThread ui)
        {
            Ui = ui;
            if (ready)
                return;
            ready = true;
            Device.SetIdiom(TargetIdiom.Phone);
            Device.Info = new PhoneInfo();
            Device.PlatformServices = new PhoneServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }
    }
}
