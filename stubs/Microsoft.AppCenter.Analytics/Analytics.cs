// Stand-in for the analytics service's event tracking: events are written to standard error.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Analytics
{
    /// <summary>
    /// Event tracking.
    /// </summary>
    public class Analytics
    {
        /// <summary>
        /// Records the event <paramref name="name"/> with its properties.
        /// </summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            var text = properties == null || properties.Count == 0
                ? string.Empty
                : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
            Console.Error.WriteLine("[analytics] event " + name + text);
        }
    }
}
