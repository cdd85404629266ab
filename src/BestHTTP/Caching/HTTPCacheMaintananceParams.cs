using System;

using BestHTTP.Extensions;

#pragma warning disable
namespace BestHTTP.Caching
{
    /// <summary>
    /// This structure describes for the <see cref="HTTPCacheService"/> how should it delete the cached entities.
    /// </summary>
    public sealed class HTTPCacheMaintananceParams
    {
        /// <summary>
        /// Both values are stored without checks; a zero DeleteOlder or MaxCacheSize is passed on
        /// as is.
        /// </summary>
        public HTTPCacheMaintananceParams(TimeSpan deleteOlder, UInt64 maxCacheSize)
        {
            this.DeleteOlder = deleteOlder;
            this.MaxCacheSize = maxCacheSize;
        }

        public TimeSpan DeleteOlder { get; private set; }

        public UInt64 MaxCacheSize { get; private set; }
    }
}
