using System;
using System.Collections.Generic;
using System.Net.Http;
using Microsoft.Extensions.Primitives;

/// <summary>
/// Reads the request from its start line, which names the full URL ("GET http://host/path
/// HTTP/1.1"), and from its headers.
/// </summary>
sealed partial class HttpRequestInfo
{
    static HttpVersionType GetHttpVersion(string startLine) => startLine[(startLine.LastIndexOf(' ') + 1)..] switch
    {
        "HTTP/1.0" => HttpVersionType.Http10,
        "HTTP/1.1" => HttpVersionType.Http11,
        "HTTP/2" or "HTTP/2.0" => HttpVersionType.Http2,
        "HTTP/3" or "HTTP/3.0" => HttpVersionType.Http3,
        _ => HttpVersionType.Unknown,
    };

    public HttpMethod GetMethod() => HttpMethod ??= new HttpMethod(StartLine[..StartLine.IndexOf(' ')]);

    public ProxyMode GetMode() => GetMethod().Method.ToUpperInvariant() switch
    {
        "GET" => ProxyMode.Get,
        "POST" => ProxyMode.Post,
        "PUT" => ProxyMode.Put,
        "HEAD" => ProxyMode.Head,
        "OPTIONS" => ProxyMode.Options,
        "PATCH" => ProxyMode.Patch,
        _ => ProxyMode.Other,
    };

    public string GetUrl()
    {
        var start = StartLine.IndexOf(' ') + 1;
        return StartLine[start..StartLine.LastIndexOf(' ')];
    }

    public string GetPath() => Path;

    public Dictionary<string, StringValues> GetHeaders() => Headers;

    /// <summary>
    /// Lets the writer a module set change the body before it is sent on.
    /// </summary>
    public void ModifyResponse(ref byte[] body) => BodyWriter?.Invoke(this, ref body);
}
