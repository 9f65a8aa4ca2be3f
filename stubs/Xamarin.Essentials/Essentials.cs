// Stand-in for Xamarin.Essentials, the device: the served package throws
// NotImplementedInReferenceAssemblyException off a phone, so this keeps the same namespace and
// only the members the app calls. Preferences live in a file (BACKOFFICE_PREFERENCES, else
// ~/.backoffice_mobile/preferences.json) so "remember me" survives a restart; the network is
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
        static readonly object sync = new object();

        public static string FilePath =>
            Environment.GetEnvironmentVariable("BACKOFFICE_PREFERENCES") is string p && p != ""
                ? p
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".backoffice_mobile", "preferences.json");

        static Dictionary<string, string> Load()
        {
            if (!File.Exists(FilePath)) return new Dictionary<string, string>();
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>();
        }

        public static bool ContainsKey(string key)
        {
            lock (sync) return Load().ContainsKey(key);
        }

        public static string Get(string key, string defaultValue)
        {
            lock (sync) return Load().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void Set(string key, string value)
        {
            lock (sync)
            {
                var all = Load();
                if (value == null) all.Remove(key); else all[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
            }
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
