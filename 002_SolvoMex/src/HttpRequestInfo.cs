/*
 * Holds the data of one proxied HTTP request: the client IP and port, the start line and the HTTP
 * version derived from it, the path, the query and the headers. The method, body content type and
 * body writer start unset and are the only fields that can change after construction.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using Microsoft.Extensions.Primitives;
using SolvoMex.StableLib;

sealed partial class HttpRequestInfo
{
    HttpMethod? HttpMethod;
    readonly string StartLine;

    /// <summary>
    /// Hidden from debugger variable views, as are the other fields marked this way; only
    /// HttpMethod and StartLine stay visible.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly HttpVersionType HttpVersion;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly string Path;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly Dictionary<string, StringValues> Headers;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    ProxyTarget BodyContentType;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    RequestBodyWriter? BodyWriter;

    public HttpRequestInfo(IPAddress IP, int Port, string StartLine, string Path, string Query, Dictionary<string, StringValues> Headers)
    {
        this.IP = IP;
        this.Port = Port;
        this.StartLine = StartLine;
        // The version is worked out once from the raw start line, so it always matches StartLine.
        this.HttpVersion = GetHttpVersion(StartLine);
        this.Path = Path;
        this.Query = Query;
        this.Headers = Headers;
        // The content type starts as None, and the method starts as null, until something later
        // assigns them.
        this.BodyContentType = ProxyTarget.None;
        this.HttpMethod = null;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly IPAddress IP;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly int Port;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly string Query;

    /// <summary>
    /// The body is passed by ref so a writer can replace the whole byte array, not only change its
    /// contents.
    /// </summary>
    public delegate void RequestBodyWriter(HttpRequestInfo Sender, ref byte[] Body);
}
