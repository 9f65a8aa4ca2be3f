// Stand-in for Xamarin.Essentials, the device: the served package throws
// NotImplementedInReferenceAssemblyException off a phone, so this keeps the same namespace and
// only the members the app calls. Preferences live in a file (BACKOFFICE_PREFERENCES, else
// ~/.backoffice_mobile/preferences.json) and the secure storage in one beside it
// (preferences.secure.json) so "remember me" survives a restart; the network is
// reported as Internet until SetNetworkAccess changes it; the openers print and keep what they
// were asked to open.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }

    public enum DeviceType { Unknown = 0, Physical = 1, Virtual = 2 }

    public enum BrowserLaunchMode { SystemPreferred = 0, External = 1 }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        /// <summary>
        /// Starts as Internet whatever the host's real network is, unlike Xamarin.Essentials, which
        /// reads the device's connection; only SetNetworkAccess changes it here.
        /// </summary>
        static NetworkAccess access = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess => access;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>The device's side: the network comes or goes.</summary>
        public static void SetNetworkAccess(NetworkAccess value)
        {
            if (access == value) return;
            access = value;
            Console.WriteLine($"[device] network: {value}");
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(value));
        }
    }

    public static class Preferences
    {
        internal static readonly object sync = new object();

        public static string FilePath =>
            Environment.GetEnvironmentVariable("BACKOFFICE_PREFERENCES") is string p && p != ""
                ? p
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".backoffice_mobile", "preferences.json");

        internal static Dictionary<string, string> Load(string path)
        {
            if (!File.Exists(path)) return new Dictionary<string, string>();
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
        }

        internal static void Store(string path, string key, string value)
        {
            lock (sync)
            {
                var all = Load(path);
                if (value == null) all.Remove(key); else all[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonSerializer.Serialize(all));
            }
        }

        public static bool ContainsKey(string key)
        {
            lock (sync) return Load(FilePath).ContainsKey(key);
        }

        public static string Get(string key, string defaultValue)
        {
            lock (sync) return Load(FilePath).TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void Set(string key, string value) => Store(FilePath, key, value);
    }

    /// <summary>
    /// The device's key store: its own file beside the preferences (preferences.secure.json),
    /// readable by this user only. A phone encrypts it; this stand-in does not.
    /// </summary>
    public static class SecureStorage
    {
        static string FilePath => Path.ChangeExtension(Preferences.FilePath, ".secure.json");

        public static Task<string> GetAsync(string key)
        {
            lock (Preferences.sync) return Task.FromResult(Preferences.Load(FilePath).TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            Preferences.Store(FilePath, key, value);
            File.SetUnixFileMode(FilePath, UnixFileMode.UserRead | UnixFileMode.UserWrite);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            Preferences.Store(FilePath, key, null);
            return true;
        }
    }

    public readonly struct DevicePlatform
    {
        readonly string name;

        DevicePlatform(string name) => this.name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public override string ToString() => name ?? "";
    }

    public static class DeviceInfo
    {
        public static string Name => Environment.MachineName;

        /// <summary>
        /// A fixed text, where Xamarin.Essentials gives the device's model.
        /// </summary>
        public static string Model => "stand-in";

        public static DeviceType DeviceType => DeviceType.Virtual;

        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public static class AppInfo
    {
        static Version Version => (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName().Version ?? new Version(1, 0, 0, 0);

        public static string VersionString => $"{Version.Major}.{Version.Minor}";

        public static string BuildString => $"{Version.Build}";
    }

    /// <summary>Everything the app asked the device to open, in order.</summary>
    public static class DeviceLog
    {
        public static List<string> Opened { get; } = new List<string>();

        internal static void Add(string what)
        {
            lock (Opened) Opened.Add(what);
            Console.WriteLine($"[device] {what}");
        }
    }

    public static class Browser
    {
        /// <summary>
        /// The launch mode is ignored and nothing opens: the address is only logged, unlike
        /// Xamarin.Essentials, which opens a browser.
        /// </summary>
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            DeviceLog.Add("browser " + new Uri(uri).AbsoluteUri);
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            DeviceLog.Add("launch " + uri.OriginalString);
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) throw new ArgumentNullException(nameof(number));
            DeviceLog.Add("dial " + number);
        }
    }

    public class ShareTextRequest
    {
        public string Text { get; set; }

        public string Title { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            DeviceLog.Add($"share \"{request.Title}\": {request.Text}");
            return Task.CompletedTask;
        }
    }
}
