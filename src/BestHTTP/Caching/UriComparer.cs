/*
 * Treats two Uris as equal when scheme, host, port, path and query match after safe unescaping,
 * compared ordinally; user info and fragment are left out of the comparison.
 */
using System;
using System.Collections.Generic;

#pragma warning disable
namespace BestHTTP.Caching
{
    /// <summary>
    /// IEqualityComparer for Uri type.
    /// </summary>
    public sealed class UriComparer : IEqualityComparer<Uri>
    {
        public bool Equals(Uri x, Uri y)
        {
            return Uri.Compare(x, y, UriComponents.SchemeAndServer | UriComponents.PathAndQuery, UriFormat.SafeUnescaped, StringComparison.Ordinal) == 0;
        }

        public int GetHashCode(Uri uri)
        {
            return uri.ToString().GetHashCode();
        }
    }
}
