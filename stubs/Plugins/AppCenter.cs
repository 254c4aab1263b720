// Stands in for Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes:
// the analytics service records what it is given and prints it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static string AppSecret { get; private set; }
        public static IReadOnlyList<Type> Services { get; private set; } = new Type[0];

        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            Services = services ?? new Type[0];
            Console.WriteLine("[AppCenter] started: " + string.Join(", ", Services.Select(s => s.Name)));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        static readonly List<KeyValuePair<Exception, IDictionary<string, string>>> tracked = new List<KeyValuePair<Exception, IDictionary<string, string>>>();

        public static IReadOnlyList<KeyValuePair<Exception, IDictionary<string, string>>> TrackedErrors
        {
            get { lock (tracked) return tracked.ToList(); }
        }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            lock (tracked) tracked.Add(new KeyValuePair<Exception, IDictionary<string, string>>(exception, properties));
            var where = properties == null ? "" : " (" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + ")";
            Console.WriteLine("[AppCenter] error: " + exception?.GetType().Name + ": " + exception?.Message + where);
        }
    }
}
