// Stand-in for Microsoft.AppCenter Analytics and Crashes (an analytics service, not served here):
// each event or error is printed as one line instead of being sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Console.WriteLine($"[analytics] {name} {string.Join(", ", (properties ?? new Dictionary<string, string>()).Select(p => p.Key + "=" + p.Value))}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.WriteLine($"[crashes] {exception.GetType().Name}: {exception.Message} ({(properties != null && properties.TryGetValue("Optional Message", out var note) ? note : "")})");
        }
    }
}
