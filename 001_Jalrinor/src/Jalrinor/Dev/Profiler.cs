/*
 * Times named sections. StartTrace starts a stopwatch under the name, replacing any that is
 * already running, and StopTrace removes it and logs the elapsed milliseconds.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Dev
{
    public static class Profiler
    {
        private static readonly Dictionary<string, Stopwatch> traces = new Dictionary<string, Stopwatch>();

        public static void StartTrace(string name)
        {
            traces[name] = Stopwatch.StartNew();
        }

        public static void StopTrace(string name)
        {
            Stopwatch stopwatch = traces[name];
            traces.Remove(name);
            Log.D(name + ": " + stopwatch.ElapsedMilliseconds + "ms");
        }
    }
}
