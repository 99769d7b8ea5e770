extern alias maker;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Net.WebSockets;
using Microsoft.AspNetCore.Builder;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using maker::MakerServer;
using SolvoMex.Global;

namespace SolvoMex.Tests;

/// <summary>
/// What the tests share: the stand-in of the maker's server, started once, and a fresh start of
/// the program's settings and state for each test that asks.
/// </summary>
internal static class TestEnvironment
{
    /// <summary>
    /// Started on the thread pool, so no test's UI dispatcher holds its loops.
    /// </summary>
    private static readonly Lazy<Task<MakerServerApp>> server = new(() =>
        Task.Run(() => MakerServerApp.StartAsync(0, 0, Path.Combine(AppContext.BaseDirectory, "data.json"))));

    public static Task<MakerServerApp> Server => server.Value;

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Deletes the data folder and the settings in memory, and points the settings at the stand-in
    /// and a free proxy port.
    /// </summary>
    public static async Task<MakerServerApp> ResetAsync()
    {
        var stand = await Server;
        if (Directory.Exists(Predefine.DataDirectory)) Directory.Delete(Predefine.DataDirectory, true);
        ForgetSettings();
        SettingsProvider.Config.ApiServer = stand.ApiBase;
        SettingsProvider.Config.LocalProxyPort = FreePort();
        RuntimeState.SetLogin(string.Empty, string.Empty, false, default);
        RuntimeState.ServerProfiles.Clear();
        return stand;
    }

    /// <summary>
    /// Drops the settings in memory, so the next use reads them from disk as a start does.
    /// </summary>
    public static void ForgetSettings() =>
        typeof(SettingsProvider).GetField("config", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, null);

    /// <summary>
    /// Init as the program does it: the node, the init data and the lines.
    /// </summary>
    public static async Task InitializeAsync()
    {
        await ServerClient.InitializeAppearance(await ServerClient.GetAvailableNode());
        ProxyLineRegistry.Refresh();
    }

    /// <summary>
    /// Sends CONNECT to the proxy at the port and returns the status line and the open stream.
    /// </summary>
    public static async Task<(string Status, NetworkStream Stream, TcpClient Client)> ConnectAsync(int proxyPort, string target)
    {
        var client = new TcpClient();
        await client.ConnectAsync(IPAddress.Loopback, proxyPort);
        var stream = client.GetStream();
        await stream.WriteAsync(Encoding.ASCII.GetBytes($"CONNECT {target} HTTP/1.1\r\nHost: {target}\r\n\r\n"));
        return (await ReadHeadAsync(stream), stream, client);
    }

    /// <summary>
    /// Reads a response head up to its blank line.
    /// </summary>
    public static async Task<string> ReadHeadAsync(Stream stream)
    {
        var head = new StringBuilder();
        var one = new byte[1];
        while (!head.ToString().EndsWith("\r\n\r\n") && await stream.ReadAsync(one) > 0) head.Append((char)one[0]);
        return head.ToString();
    }

    /// <summary>
    /// TLS over the tunnel, taking any certificate and keeping the one the server showed.
    /// </summary>
    public static async Task<(SslStream Tls, X509Certificate2 Certificate)> TlsAsync(Stream stream, string host)
    {
        X509Certificate2 shown = null;
        var tls = new SslStream(stream, false, (_, certificate, _, _) =>
        {
            shown = new X509Certificate2(certificate!);
            return true;
        });
        await tls.AuthenticateAsClientAsync(new SslClientAuthenticationOptions { TargetHost = host, ApplicationProtocols = [SslApplicationProtocol.Http11] });
        return (tls, shown);
    }

    /// <summary>
    /// A GET over the stream; returns the response head.
    /// </summary>
    public static async Task<string> GetAsync(Stream stream, string host, string path)
    {
        await stream.WriteAsync(Encoding.ASCII.GetBytes($"GET {path} HTTP/1.1\r\nHost: {host}\r\n\r\n"));
        return await ReadHeadAsync(stream);
    }

    private static readonly Lazy<Task<Uri>> hub = new(() => Task.Run(async () =>
    {
        var app = WebApplication.CreateSlimBuilder().Build();
        app.Urls.Add("http://127.0.0.1:0");
        app.UseWebSockets();
        app.Run(SocketHub.AcceptAsync);
        await app.StartAsync();
        return new Uri(app.Urls.First().Replace("http", "ws"));
    }));

    /// <summary>
    /// A WebSocket client that SocketHub holds, as ProxyVoid hands clients to it.
    /// </summary>
    public static async Task<ClientWebSocket> HubClientAsync()
    {
        var client = new ClientWebSocket();
        await client.ConnectAsync(await hub.Value, CancellationToken.None);
        await Task.Delay(200);
        return client;
    }

    public static async Task<string> ReceiveAsync(ClientWebSocket client)
    {
        var buffer = new byte[4096];
        var received = await client.ReceiveAsync(buffer, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(10));
        return Encoding.UTF8.GetString(buffer, 0, received.Count);
    }
}
