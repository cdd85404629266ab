// Replacement for BestHTTP's extension helpers: the one the replacement needs, sending a request to another base address.
using System;

namespace BestHTTP.Extensions
{
    public static class UriExtensions
    {
        /// <summary>
        /// The same path and query on baseUrl (scheme, host, port and an optional path prefix).
        /// </summary>
        public static Uri WithBase(this Uri uri, string baseUrl)
        {
            return new Uri(baseUrl.TrimEnd('/') + uri.PathAndQuery);
        }
    }
}
