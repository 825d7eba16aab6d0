using System;
using System.Collections.Generic;

namespace ZallaRia.cache
{
    /// <summary>
    /// Holds objects strongly until the next garbage collection, so a weakly cached value that was
    /// just used survives at least one collection.
    /// </summary>
    internal static class GCUtils
    {
        private static List<object> kept = new List<object>();

        static GCUtils()
        {
            new Sentinel();
        }

        public static void KeepAlive(object obj)
        {
            if (obj != null)
            {
                lock (kept) { kept.Add(obj); }
            }
        }

        public static void Expire(object obj)
        {
            if (obj != null)
            {
                lock (kept) { kept.Remove(obj); }
            }
        }

        /// <summary>
        /// Finalized at each collection: drops the holds and sets itself up for the next one.
        /// </summary>
        private class Sentinel
        {
            ~Sentinel()
            {
                lock (kept) { kept.Clear(); }
                if (!Environment.HasShutdownStarted)
                {
                    new Sentinel();
                }
            }
        }
    }
}
