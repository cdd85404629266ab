/*
 * Hands out one lock object per Uri so callers can serialize work on the same cache entry.
 * Acquire, Remove and Clear all guard the static dictionary with the single SyncRoot object.
 */
using System;
using System.Collections.Generic;

#pragma warning disable
namespace BestHTTP.Caching
{
    /// <summary>
    /// Stores an object for every uri. It's usage is to being able to lock by uri.
    /// </summary>
    internal sealed class HTTPCacheFileLock
    {
        private static Dictionary<Uri, object> FileLocks = new Dictionary<Uri, object>();
        private static object SyncRoot = new object();

        internal static object Acquire(Uri uri)
        {
            lock(SyncRoot)
            {
                object result;
                // The lookup and the insert happen under the same lock, so concurrent callers
                // asking for the same uri always receive the same object to lock on.
                if (!FileLocks.TryGetValue(uri, out result))
                {
                    FileLocks.Add(uri, result = new object());
                }
                return result;
            }
        }

        internal static void Remove(Uri uri)
        {
            lock (SyncRoot)
            {
                if (FileLocks.ContainsKey(uri))
                    FileLocks.Remove(uri);
            }
        }

        internal static void Clear()
        {
            lock(SyncRoot)
                FileLocks.Clear();
        }
    }
}
