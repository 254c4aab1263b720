// Stands in for Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes:
// the analytics service prints what it is given.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static IReadOnlyList<Type> Services { get; private set; } = new Type[0];

        /// <summary>
        /// Start here only records and prints the service names; unlike the SDK, it sends nothing
        /// to App Center.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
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
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            var where = properties == null ? "" : " (" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + ")";
            Console.WriteLine("[AppCenter] error: " + exception?.GetType().Name + ": " + exception?.Message + where);
        }
    }
}
