using System;
using System.Collections.Generic;
using Microsoft.Extensions.Primitives;

internal sealed partial class ProxyClient
{
    /// <summary>
    /// The header a client names the real host with when it sends the request to another one.
    /// </summary>
    private const string UnlockHostHeader = "X-Unlock-Host";

    /// <summary>
    /// The URL the request is really for: the host the unlock header names, if it names one (the
    /// header is then dropped), else the URL as it came.
    /// </summary>
    private static Uri GetRequestURL(Uri url, Dictionary<string, StringValues> headers)
    {
        if (!headers.Remove(UnlockHostHeader, out var host) || StringValues.IsNullOrEmpty(host)) return url;
        return new Uri(url.Scheme + "://" + host + url.PathAndQuery);
    }
}
