using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using SolvoMex.Helper;
using SolvoMex.Lib;
using Xunit;

namespace SolvoMex.Tests;

public class ProxyTests : IAsyncLifetime
{
    private int port;

    public async Task InitializeAsync()
    {
        await TestEnvironment.ResetAsync();
        await TestEnvironment.InitializeAsync();
        port = SettingsProvider.Config.LocalProxyPort;
        // Starts both listeners on the configured port. DisposeAsync stops them so the next test
        // can bind it again.
        await Program.ApplyProxySettings();
    }

    public async Task DisposeAsync()
    {
        if (RuntimeState.GoLocalCacheMitmManager != null) await RuntimeState.GoLocalCacheMitmManager.StopListen(CancellationToken.None);
        if (RuntimeState.TokenizationMitmManager != null) await RuntimeState.TokenizationMitmManager.StopListen(CancellationToken.None);
        // Cleared so the next setup starts with no listener.
        RuntimeState.GoLocalCacheMitmManager = RuntimeState.TokenizationMitmManager = null;
    }

    [Fact]
    public async Task ConnectToAnUnroutedHostIsTunnelledToIt()
    {
        var api = new Uri((await TestEnvironment.Server).ApiBase);
        // Uses the API's real authority, so the tunnel reaches it and the GET then goes through
        // the tunnel as plain HTTP.
        var (status, stream, client) = await TestEnvironment.ConnectAsync(port, api.Authority);
        using (client)
        {
            Assert.StartsWith("HTTP/1.1 200", status);
            Assert.StartsWith("HTTP/1.1 200", await TestEnvironment.GetAsync(stream, api.Authority, "/api/version"));
        }
    }

    /// <summary>
    /// A routed host is relayed to the HTTPS listener: its certificate names it and chains to the
    /// program's root, and its requests reach ProxyVoid, which redirects or blocks by the route.
    /// </summary>
    [Fact]
    public async Task ConnectToARoutedHostIsRelayedWithACertificateFromTheRoot()
    {
        // static.example routes to Redirect (see RoutesFollowTheHostLists), so the proxy relays it
        // to its own HTTPS listener.
        var (status, stream, client) = await TestEnvironment.ConnectAsync(port, "static.example:443");
        using (client)
        {
            Assert.StartsWith("HTTP/1.1 200", status);
            var (tls, certificate) = await TestEnvironment.TlsAsync(stream, "static.example");
            Assert.Equal("CN=static.example", certificate.Subject);
            using var chain = new X509Chain();
            // The program's root is the only trust anchor, and there is no revocation lookup, so
            // the chain builds offline and proves the root issued this certificate.
            chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            chain.ChainPolicy.CustomTrustStore.Add(X509CertificateLoader.LoadCertificate(CertificateFactory.GetRootCertificate()));
            Assert.True(chain.Build(certificate));

            var head = await TestEnvironment.GetAsync(tls, "static.example", "/img/a.png");
            Assert.StartsWith("HTTP/1.1 302", head);
            // The redirect goes to the API's /cdn/ path plus the original host and path.
            Assert.Contains(StringDecoder.Decode(-2123407292) + ": " + (await TestEnvironment.Server).ApiBase + "/cdn/static.example/img/a.png", head);
        }

        (status, stream, client) = await TestEnvironment.ConnectAsync(port, "blocked.example:443");
        using (client)
        {
            var (tls, _) = await TestEnvironment.TlsAsync(stream, "blocked.example");
            var head = await TestEnvironment.GetAsync(tls, "blocked.example", "/");
            // A blocked host gets an empty 200 rather than a refusal.
            Assert.StartsWith("HTTP/1.1 200", head);
            Assert.Contains("Content-Length: 0", head);
        }
    }

    [Fact]
    public async Task PlainRequestToARedirectedHostReachesProxyVoid()
    {
        // Redirects are not followed, so the 302 itself is what comes back.
        using var http = new HttpClient(new HttpClientHandler { Proxy = new WebProxy("http://127.0.0.1:" + port), AllowAutoRedirect = false });
        using var response = await http.GetAsync("http://static.example/index.html");
        Assert.Equal(HttpStatusCode.Found, response.StatusCode);
    }

    /// <summary>
    /// A host routed to a line goes through it only for a host every user may use, unless the
    /// user has full access.
    /// </summary>
    [Fact]
    public async Task ConnectThroughALineNeedsFullAccessUnlessTheHostIsDirect()
    {
        var stand = await TestEnvironment.Server;
        var apiPort = new Uri(stand.ApiBase).Port;
        // Both hosts join Hosts_NeedJP so they route to a line. finally removes them because the
        // set is shared by all tests.
        Global.HostConstants.Hosts_NeedJP.UnionWith(["localhost", "127.0.0.1"]);
        try
        {
            // localhost is a direct host (see IsDirectHost), so an unpaid user gets through.
            var (status, stream, client) = await TestEnvironment.ConnectAsync(port, "localhost:" + apiPort);
            using (client)
            {
                Assert.StartsWith("HTTP/1.1 200", status);
                Assert.StartsWith("HTTP/1.1 200", await TestEnvironment.GetAsync(stream, "localhost", "/api/version"));
            }

            (status, _, client) = await TestEnvironment.ConnectAsync(port, "127.0.0.1:" + apiPort);
            using (client) Assert.StartsWith("HTTP/1.1 502", status);

            stand.SetPaid("paid-user");
            // Signing in as a paid user gives full access, after which the same CONNECT succeeds.
            await ServerClient.SignIn("paid-user", "secret");
            (status, _, client) = await TestEnvironment.ConnectAsync(port, "127.0.0.1:" + apiPort);
            using (client) Assert.StartsWith("HTTP/1.1 200", status);
        }
        finally
        {
            Global.HostConstants.Hosts_NeedJP.ExceptWith(["localhost", "127.0.0.1"]);
        }
    }

    [Fact]
    public async Task ALineThatRefusesTheUserThrowsSocketProxyCheckException()
    {
        var refusing = new TcpListener(IPAddress.Loopback, 0);
        refusing.Start();
        // Answers one CONNECT with 407, which must surface as SocketProxyCheckException.
        var answer = Task.Run(async () =>
        {
            using var client = await refusing.AcceptTcpClientAsync();
            await TestEnvironment.ReadHeadAsync(client.GetStream());
            await client.GetStream().WriteAsync("HTTP/1.1 407 Proxy Authentication Required\r\n\r\n"u8.ToArray());
        });
        await Assert.ThrowsAsync<SolvoMex.Global.SocketProxyCheckException>(() =>
            HttpHelper.ConnectSocketProxy("127.0.0.1", ((IPEndPoint)refusing.LocalEndpoint).Port, "example.com", 443, false));
        // Awaited so that a failure inside the listener also fails the test.
        await answer;
        refusing.Stop();
    }

    [Fact]
    public async Task APortInUseStopsBothListeners()
    {
        using var taken = new TcpListener(IPAddress.Loopback, TestEnvironment.FreePort());
        // This listener holds the port, so the program's bind on it fails.
        taken.Start();
        SettingsProvider.Config.LocalProxyPort = ((IPEndPoint)taken.LocalEndpoint).Port;

        await Program.ApplyProxySettings();

        // A failed bind leaves neither manager set, not just one of them.
        Assert.Null(RuntimeState.GoLocalCacheMitmManager);
        Assert.Null(RuntimeState.TokenizationMitmManager);
    }

    [Fact]
    public async Task LanProbeIsAnsweredWithTheProxyPort()
    {
        RemoteScanServer.Start();
        try
        {
            using var udp = new UdpClient();
            // BitConverter writes the value in machine byte order. The reply below shows the
            // server answers on 18099.
            await udp.SendAsync(BitConverter.GetBytes(0x534D4753u), new IPEndPoint(IPAddress.Loopback, 18099));
            var reply = await udp.ReceiveAsync().WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal("SGDT", Encoding.ASCII.GetString(reply.Buffer, 0, 4));
            // The reply is four ASCII bytes, then the proxy port as a UInt16 in machine byte
            // order.
            Assert.Equal(port, BitConverter.ToUInt16(reply.Buffer, 4));
        }
        finally
        {
            RemoteScanServer.Stop();
        }
    }

    [Fact]
    public void RoutesFollowTheHostLists()
    {
        ProxyTarget Route(string host) => ProxyLineRegistry.GetConfig(new Uri("https://" + host + "/"));
        Assert.Equal(ProxyTarget.Block, Route("blocked.example"));
        Assert.Equal(ProxyTarget.Block, Route("x.ads.example"));
        Assert.Equal(ProxyTarget.Redirect, Route("static.example"));
        Assert.Equal(ProxyTarget.Redirect, Route("img.static.example"));
        // A subdomain takes its parent's route unless a more specific entry, like this one, says
        // otherwise.
        Assert.Equal(ProxyTarget.None, Route("nojump.static.example"));
        Assert.Equal(ProxyTarget.GameServer, Route("game.example"));
        Assert.Equal(ProxyTarget.GameServer, Route("w1.game.example"));
        Assert.Equal(ProxyTarget.ExtraLine, Route("media.example"));
        Assert.Equal(ProxyTarget.PrimaryLine, Route("cn.example"));
        // A host on no list gets None.
        Assert.Equal(ProxyTarget.None, Route("elsewhere.example"));
        Assert.True(ProxyLineRegistry.IsSpecialHost("mobile.example"));
        Assert.True(ProxyLineRegistry.IsDirectHost("localhost"));
        Assert.True(ProxyLineRegistry.IsDevServerHost("dev.game.example"));
        Assert.False(ProxyLineRegistry.IsDirectHost("game.example"));
        Assert.Equal("Tokyo game", ProxyLineRegistry.GetLine(ConnectionKind.GameServer).Name);
        // GetLine gives null for a kind that has no line.
        Assert.Null(ProxyLineRegistry.GetLine(ConnectionKind.Fleet));
    }

    [Fact]
    public void PacScriptSendsListedHostsToTheProxyAndTheRestDirect()
    {
        // With port 0 the script still names the configured proxy port, as the return line below
        // shows.
        var script = ProxyLineRegistry.GetPacScript("192.168.1.5", 0);
        Assert.Contains("\"game.example\":1", script);
        Assert.Contains("\".game.example\"", script);
        Assert.Contains("\"localhost\":1", script);
        Assert.DoesNotContain("elsewhere.example", script);
        Assert.Contains("return \"PROXY 192.168.1.5:" + port + "\";", script);
        Assert.Contains("return \"DIRECT\";", script);
    }

    /// <summary>
    /// A cached file is answered 304 when the client's date is within two seconds of the file's
    /// write time, else sent whole; the modified copy beside it wins over the file.
    /// </summary>
    [Fact]
    public async Task ExternalCacheAnswers304InsideTwoSecondsAndServesTheModifiedCopy()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        var file = Path.Combine(folder, "a.png");
        var modified = Path.Combine(folder, "a" + StringDecoder.ckv(-2123399394) + ".png");
        await File.WriteAllTextAsync(file, "original");
        await File.WriteAllTextAsync(modified, "modified copy");
        var written = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        // Only the copy gets a known write time, since the copy is what gets served.
        File.SetLastWriteTimeUtc(modified, written);

        async Task<DefaultHttpContext> Serve(DateTime since)
        {
            var context = new DefaultHttpContext();
            context.Response.Body = new MemoryStream();
            var headers = new Dictionary<string, StringValues> { [StringDecoder.ckv(-2123414646)] = since.ToString("R") };
            Assert.True(await ResourceHandler.ProcessExternalCacheAsync(file, new SolvoMex.Global.DownloadResourceInfo(), context, headers, null, CacheDirective.Override, false));
            return context;
        }

        // One second after the write time is inside the two-second window, so the answer is 304.
        Assert.Equal(304, (await Serve(written.AddSeconds(1))).Response.StatusCode);
        // Three seconds before it is outside, so the whole body is sent.
        var sent = await Serve(written.AddSeconds(-3));
        Assert.Equal(200, sent.Response.StatusCode);
        Assert.Equal("modified copy", Encoding.UTF8.GetString(((MemoryStream)sent.Response.Body).ToArray()));
        // 13 is the byte length of "modified copy", so the length comes from the copy, not from
        // the original.
        Assert.Equal("13", sent.Response.Headers[StringDecoder.ckv(-2123407006)]);
    }

    [Fact]
    public void ContentEncodingChoosesTheDecoder()
    {
        var raw = new MemoryStream();
        Assert.IsType<GZipStream>(HttpHelper.GetStreamByContentEncoding(raw, "gzip"));
        Assert.IsType<ZLibStream>(HttpHelper.GetStreamByContentEncoding(raw, "deflate"));
        Assert.IsType<BrotliStream>(HttpHelper.GetStreamByContentEncoding(raw, "br"));
        // An empty encoding returns the same stream rather than a wrapper.
        Assert.Same(raw, HttpHelper.GetStreamByContentEncoding(raw, string.Empty));
    }

    [Fact]
    public async Task SocketHubSendsAConfigChangeToEveryClient()
    {
        using var first = await TestEnvironment.HubClientAsync();
        using var second = await TestEnvironment.HubClientAsync();

        await SocketHub.Broadcast("KanColle", new Dictionary<string, object> { ["UseLocalCache"] = false });

        // Broadcast reaches every connected client, so both read the same JSON.
        Assert.Equal("{\"module\":\"KanColle\",\"config\":{\"UseLocalCache\":false}}", await TestEnvironment.ReceiveAsync(first));
        Assert.Equal("{\"module\":\"KanColle\",\"config\":{\"UseLocalCache\":false}}", await TestEnvironment.ReceiveAsync(second));
    }

    [Fact]
    public void FailuresPastTheLimitTakeALineEndpointOutOfUse()
    {
        var line = new ProxyLineInfo("{0}", 1, 60, ["a", "b"], null, null, [], 0);
        var first = line.NextPrimary();
        first.ReportFailure();
        // After one failure the endpoint stays in use, and NextPrimary still returns it.
        Assert.Same(first, line.NextPrimary());
        first.ReportFailure();
        Assert.NotEqual(default, first.GetFailedAt());
        // The second failure sets its failure time, and NextPrimary moves to the other endpoint.
        Assert.NotSame(first, line.NextPrimary());
        first.Restore();
        // Restore puts the failure time back to default.
        Assert.Equal(default, first.GetFailedAt());
    }
}
