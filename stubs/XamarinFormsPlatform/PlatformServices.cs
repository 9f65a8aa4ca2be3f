// Stands in for the Xamarin.Forms Android renderer (Xamarin.Forms.Platform.Android), device half:
// the IPlatformServices Xamarin.Forms asks the platform for (Device.PlatformServices: a "UI" thread
// for BeginInvokeOnMainThread and timers, RuntimePlatform "Android", Android's named sizes and
// colours, an animation ticker), the system resources (Device.Styles) that `new Application()` needs,
// and an in-memory store for Application.Properties. Nothing is drawn and nothing is laid out.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.StandIn
{
    /// <summary>
    /// The one "UI" (main) thread: a message loop with its own SynchronizationContext, so code that
    /// awaits on it comes back to it, as on Android's main looper. It also counts what is pending:
    /// queued actions plus async-void methods (event handlers, Command lambdas) started on it.
    /// </summary>
    sealed class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread _thread;
        int _pending;

        public UiThread()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;
        public bool IsIdle => Volatile.Read(ref _pending) == 0;

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref _pending);
            _queue.Add((d, state));
        }

        // Runs d on the UI thread and waits for it; runs it inline when already there (no self-deadlock).
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent) { d(state); return; }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } }, null);
                done.Wait();
            }
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        public override void OperationStarted() => Interlocked.Increment(ref _pending);
        public override void OperationCompleted() => Interlocked.Decrement(ref _pending);
        public override SynchronizationContext CreateCopy() => this;

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in _queue.GetConsumingEnumerable())
            {
                try { callback(state); }
                catch (Exception e) { HeadlessPlatform.ReportUnhandled(e); }
                finally { Interlocked.Decrement(ref _pending); }
            }
        }
    }

    /// <summary>Xamarin.Forms' window onto the device, answered as a phone running Android would.</summary>
    sealed class PlatformServices : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();
        readonly UiThread _ui;

        public PlatformServices(UiThread ui) => _ui = ui;

        public bool IsInvokeRequired => !_ui.IsCurrent;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        // Always queued, even from the UI thread, as Android's Handler.Post does.
        public void BeginInvokeOnMainThread(Action action) => _ui.Post(_ => action(), null);

        public Ticker CreateTicker() => new TimerTicker(_ui);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(input))) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        // Android's values (sp) from Forms' AndroidPlatformServices.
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
                default: return 14; // Default
            }
        }

        // Android's resource colours behind NamedPlatformColor's Android names; others are Color.Default.
        static readonly Dictionary<string, string> AndroidColors = new Dictionary<string, string>
        {
            [NamedPlatformColor.BackgroundDark] = "#FF000000", [NamedPlatformColor.BackgroundLight] = "#FFFFFFFF",
            [NamedPlatformColor.Black] = "#FF000000", [NamedPlatformColor.DarkerGray] = "#FFAAAAAA",
            [NamedPlatformColor.HoloBlueBright] = "#FF00DDFF", [NamedPlatformColor.HoloBlueDark] = "#FF0099CC",
            [NamedPlatformColor.HoloBlueLight] = "#FF33B5E5", [NamedPlatformColor.HoloGreenDark] = "#FF669900",
            [NamedPlatformColor.HoloGreenLight] = "#FF99CC00", [NamedPlatformColor.HoloOrangeDark] = "#FFFF8800",
            [NamedPlatformColor.HoloOrangeLight] = "#FFFFBB33", [NamedPlatformColor.HoloPurple] = "#FFAA66CC",
            [NamedPlatformColor.HoloRedDark] = "#FFCC0000", [NamedPlatformColor.HoloRedLight] = "#FFFF4444",
            [NamedPlatformColor.Transparent] = "#00000000", [NamedPlatformColor.White] = "#FFFFFFFF",
        };

        public Color GetNamedColor(string name) =>
            name != null && AndroidColors.TryGetValue(name, out var hex) ? Color.FromHex(hex) : Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore();

        public void OpenUriAction(Uri uri) => HeadlessPlatform.Print($"[open] {uri}");

        // Like Handler.PostDelayed on the main looper: the callback runs on the UI thread, again
        // after each interval for as long as it returns true.
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _ui.Post(__ =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else timer.Dispose();
            }, null));
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => HeadlessPlatform.RequestQuit();

        // Nothing is rendered, so native controls have no size.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

        /// <summary>Animation ticker: signals every 16 ms on the UI thread while animations run.</summary>
        sealed class TimerTicker : Ticker
        {
            readonly Timer _timer;
            int _queued; // at most one signal waiting on the UI thread
            public TimerTicker(UiThread ui)
            {
                _timer = new Timer(_ =>
                {
                    if (Interlocked.Exchange(ref _queued, 1) == 0)
                        ui.Post(__ => { Volatile.Write(ref _queued, 0); SendSignals(); }, null);
                });
            }
            protected override void EnableTimer() => _timer.Change(16, 16);
            protected override void DisableTimer() => _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>The application's private storage (image cache), a folder under the temp directory.</summary>
        sealed class FolderStore : IIsolatedStorageFile
        {
            static readonly string Root = Path.Combine(Path.GetTempPath(), "xamarin-forms-standin-store");
            static string Full(string path) => Path.Combine(Root, path ?? "");
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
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

    /// <summary>Device.Styles' system styles (TitleStyle, BodyStyle, ...) with Android's text sizes;
    /// `new Application()` reads these and throws a NullReferenceException when no provider is registered.</summary>
    sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            Style LabelStyle(double size) => new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
            return new ResourceDictionary
            {
                [Device.Styles.TitleStyleKey] = LabelStyle(22),
                [Device.Styles.SubtitleStyleKey] = LabelStyle(18),
                [Device.Styles.BodyStyleKey] = LabelStyle(14),
                [Device.Styles.CaptionStyleKey] = LabelStyle(12),
                [Device.Styles.ListItemTextStyleKey] = LabelStyle(18),
                [Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14),
            };
        }
    }

    /// <summary>Application.Properties' store (SavePropertiesAsync / the next start in this process), kept in memory.</summary>
    sealed class MemoryDeserializer : IDeserializer
    {
        static readonly Dictionary<string, object> Saved = new Dictionary<string, object>();

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            lock (Saved) return Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>(Saved));
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            lock (Saved)
            {
                Saved.Clear();
                foreach (var pair in properties) Saved[pair.Key] = pair.Value;
            }
            return Task.CompletedTask;
        }
    }

    /// <summary>A phone's screen (411 x 731 dp at 2.625, i.e. 1080 x 1920 px), for Device.Info.</summary>
    sealed class PhoneInfo : DeviceInfo
    {
        public PhoneInfo() => CurrentOrientation = DeviceOrientation.Portrait;
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 1920 / ScalingFactor);
        public override double ScalingFactor => 2.625;
    }
}
