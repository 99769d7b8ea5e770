using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Primitives;
using SolvoMex.Global;

namespace SolvoMex.Helper;

/// <summary>
/// The proxy's outgoing HTTP: requests sent on as they came, through a line or direct, and socket
/// tunnels through a line.
/// </summary>
internal static class HttpHelper
{
    /// <summary>
    /// Request headers that belong to one hop and are not sent on.
    /// </summary>
    private static readonly HashSet<string> HopHeaders = new(StringComparer.OrdinalIgnoreCase)
    {
        "Host", "Connection", "Keep-Alive", "Proxy-Connection", "Proxy-Authorization", "Transfer-Encoding", "TE", "Upgrade", "Expect",
    };

    private static readonly ConcurrentDictionary<string, HttpClient> Clients = new();

    private static HttpClient GetClient(WebProxy? proxy, int connectTimeout)
    {
        var credentials = proxy?.Credentials as NetworkCredential;
        var key = $"{proxy?.Address}|{credentials?.UserName}|{connectTimeout}";
        return Clients.GetOrAdd(key, _ => new HttpClient(new SocketsHttpHandler
        {
            Proxy = proxy,
            UseProxy = proxy != null,
            AllowAutoRedirect = false,
            UseCookies = false,
            AutomaticDecompression = DecompressionMethods.None,
            ConnectTimeout = connectTimeout > 0 ? TimeSpan.FromMilliseconds(connectTimeout) : Timeout.InfiniteTimeSpan,
        })
        { Timeout = Timeout.InfiniteTimeSpan });
    }

    /// <summary>
    /// Sends the request and returns once the response headers are in; the body is left to read.
    /// Content is sent only when the headers announce a body.
    /// </summary>
    public static async Task<HttpResponseMessage> HttpSend(HttpMethod method, string url, Dictionary<string, StringValues>? headers, Stream? body, int connectTimeout, WebProxy? proxy)
    {
        var request = new HttpRequestMessage(method, url) { Version = HttpVersion.Version20, VersionPolicy = HttpVersionPolicy.RequestVersionOrLower };
        headers ??= [];
        var hasBody = body != null
            && ((headers.TryGetValue("Content-Length", out var length) && long.TryParse(length, out var size) && size > 0)
                || headers.ContainsKey("Transfer-Encoding"));
        if (hasBody) request.Content = new StreamContent(body!);
        foreach (var header in headers)
        {
            if (HopHeaders.Contains(header.Key)) continue;
            if (!request.Headers.TryAddWithoutValidation(header.Key, (IEnumerable<string>)header.Value))
                request.Content?.Headers.TryAddWithoutValidation(header.Key, (IEnumerable<string>)header.Value);
        }
        return await GetClient(proxy, connectTimeout).SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
    }

    /// <summary>
    /// Sends the request and reads the whole body, decoded by its content encoding; null unless
    /// the answer is 200. Through a line, the request goes as that line's sender does.
    /// </summary>
    public static async Task<byte[]?> HttpSendReadAll(HttpMethod method, string url, Dictionary<string, StringValues>? headers, Stream? body, int timeoutMilliseconds, int readTimeoutMilliseconds, WebProxy? proxy, ThrottleState? line)
    {
        using var response = line == null
            ? await HttpSend(method, url, headers, body, timeoutMilliseconds, proxy)
            : await HttpSendByUnlockACGWebHttpProxy(line, method, url, headers, body, []);
        if (response.StatusCode != HttpStatusCode.OK) return null;
        using var cancel = new CancellationTokenSource(readTimeoutMilliseconds > 0 ? readTimeoutMilliseconds : Timeout.Infinite);
        var raw = await response.Content.ReadAsByteArrayAsync(cancel.Token);
        var encoding = response.Content.Headers.ContentEncoding.FirstOrDefault() ?? string.Empty;
        using var decoded = GetStreamByContentEncoding(new MemoryStream(raw), encoding);
        using var result = new MemoryStream();
        await decoded.CopyToAsync(result, cancel.Token);
        return result.ToArray();
    }

    /// <summary>
    /// Sends the request through an unlock line: the line's server takes the whole target URL,
    /// base64-coded, as its data parameter.
    /// </summary>
    public static Task<HttpResponseMessage> HttpSendByUnlockACGWebHttpProxy(ThrottleState line, HttpMethod method, string url, Dictionary<string, StringValues>? headers, Stream? body, Dictionary<HeaderKey, string> extra)
    {
        var data = Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(url)));
        return HttpSend(method, $"http://{line.Label}/?data={data}", headers, body, 0, null);
    }

    /// <summary>
    /// The response's headers and its content's, by name in any case; a header with several values
    /// keeps them all.
    /// </summary>
    public static Dictionary<string, StringValues> GetHeaderByResponse(HttpResponseMessage response)
    {
        var headers = new Dictionary<string, StringValues>(StringComparer.OrdinalIgnoreCase);
        foreach (var header in response.Headers.Concat(response.Content.Headers))
            headers[header.Key] = new StringValues(header.Value.ToArray());
        return headers;
    }

    public static Stream GetStreamByContentEncoding(Stream stream, string contentEncoding) => contentEncoding.Trim().ToLowerInvariant() switch
    {
        "gzip" => new GZipStream(stream, CompressionMode.Decompress),
        "deflate" => new ZLibStream(stream, CompressionMode.Decompress),
        "br" => new BrotliStream(stream, CompressionMode.Decompress),
        _ => stream,
    };

    /// <summary>
    /// Opens a tunnel to the target through a line's HTTP proxy (CONNECT, signed with the user's
    /// name and token); null when the line cannot be reached or does not answer 200. A line that
    /// refuses the user (403 or 407) throws the SocketProxyCheckException ProxyClient catches.
    /// </summary>
    public static async Task<(Socket, Stream)?> ConnectSocketProxy(string proxyHost, int proxyPort, string targetHost, int targetPort, bool useSsl)
    {
        var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
        Stream? stream = null;
        try
        {
            using (var connectTimeout = new CancellationTokenSource(2000))
                await socket.ConnectAsync(proxyHost, proxyPort, connectTimeout.Token);
            stream = new NetworkStream(socket, true);
            if (useSsl)
            {
                var ssl = new SslStream(stream);
                await ssl.AuthenticateAsClientAsync(new SslClientAuthenticationOptions { TargetHost = proxyHost, EnabledSslProtocols = RuntimeState.TlsVersions }).WaitAsync(TimeSpan.FromSeconds(2));
                stream = ssl;
            }
            var authority = targetHost + ":" + targetPort;
            var credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(RuntimeState.GetUserName() + ":" + RuntimeState.GetToken()));
            var request = $"CONNECT {authority} HTTP/1.1\r\nHost: {authority}\r\nProxy-Authorization: Basic {credentials}\r\n\r\n";
            await stream.WriteAsync(Encoding.ASCII.GetBytes(request)).AsTask().WaitAsync(TimeSpan.FromSeconds(2));

            // Read byte by byte so nothing after the response head is taken from the tunnel.
            var head = new StringBuilder();
            var one = new byte[1];
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                if (await stream.ReadAsync(one).AsTask().WaitAsync(TimeSpan.FromSeconds(5)) < 1 || head.Length > 8192) throw new IOException("proxy closed");
                head.Append((char)one[0]);
            }
            var status = head.ToString().Split(' ', 3);
            var code = status.Length > 1 && int.TryParse(status[1], out var parsed) ? parsed : 0;
            if (code == 403 || code == 407) throw new Global.SocketProxyCheckException();
            if (code == 200) return (socket, stream);
        }
        catch (Global.SocketProxyCheckException)
        {
            stream?.Dispose();
            socket.Dispose();
            throw;
        }
        catch (Exception ex)
        {
            RuntimeState.MainLog.DebugWriter(ex.ToString());
        }
        stream?.Dispose();
        socket.Dispose();
        return null;
    }
}
