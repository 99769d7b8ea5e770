// Stand-in for the maker's API and sign-in service (see README): not the real server. It answers
// the program's calls from a JSON data file on loopback, signs in any non-empty user, treats every
// account as unpaid unless a test calls SetPaid, and runs the plain HTTP CONNECT proxy its lines
// point at.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace MakerServer;

public sealed class MakerServerApp : IAsyncDisposable
{
    private readonly WebApplication app;
    private readonly TcpListener proxy;
    private readonly ConcurrentDictionary<string, bool> paidUsers = new();

    public string ApiBase { get; private set; } = string.Empty;
    public int ProxyPort { get; }

    private JsonObject data = [];

    private MakerServerApp(WebApplication app, TcpListener proxy)
    {
        this.app = app;
        this.proxy = proxy;
        ProxyPort = ((IPEndPoint)proxy.LocalEndpoint).Port;
    }

    /// <summary>
    /// Starts the API and the proxy on loopback (port 0: a free one). In the data file,
    /// "{api}" stands for the API's address and "{proxyPort}" for the proxy's port.
    /// </summary>
    public static async Task<MakerServerApp> StartAsync(int port, int proxyPort, string dataPath, string? minimumVersion = null)
    {
        var proxy = new TcpListener(IPAddress.Loopback, proxyPort);
        proxy.Start();
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(x => x.Listen(IPAddress.Loopback, port));
        var server = new MakerServerApp(builder.Build(), proxy);
        server.Map();
        await server.app.StartAsync();
        server.ApiBase = server.app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First().TrimEnd('/');
        var text = File.ReadAllText(dataPath).Replace("{api}", server.ApiBase).Replace("{proxyPort}", server.ProxyPort.ToString());
        server.data = JsonNode.Parse(text)!.AsObject();
        if (minimumVersion != null) server.data["minimumVersion"] = minimumVersion;
        _ = server.RunProxyAsync();
        return server;
    }

    /// <summary>
    /// Makes the user's account paid. Only tests call this.
    /// </summary>
    public void SetPaid(string user) => paidUsers[user] = true;

    private void Map()
    {
        app.MapGet("/api/preinit", (string? version) =>
            Version.TryParse(version, out var client) && client >= Version.Parse((string)data["minimumVersion"]!)
                ? Results.Json(new { area = (string?)data["area"] })
                : Results.Json(new { message = $"Version {version} is too old; {data["minimumVersion"]} or newer is needed." }, statusCode: 426));
        app.MapGet("/api/node", () => Results.Json(new { node = ApiBase }));
        app.MapGet("/api/init", () => Results.Text(new JsonObject
        {
            ["hosts"] = data["hosts"]?.DeepClone(),
            ["lines"] = data["lines"]?.DeepClone(),
            ["staticFileCdn"] = data["staticFileCdn"]?.DeepClone(),
            ["devServerHosts"] = data["devServerHosts"]?.DeepClone(),
            ["networkMode"] = data["networkMode"]?.DeepClone(),
        }.ToJsonString(), "application/json"));
        app.MapGet("/api/version", () => Results.Json(new { latestVersion = (string?)data["latestVersion"] }));
        app.MapPost("/api/login", (LoginRequest login) =>
            string.IsNullOrWhiteSpace(login.User) || string.IsNullOrEmpty(login.Password)
                ? Results.Json(new { message = "User name and password are needed." }, statusCode: 401)
                : Results.Json(new
                {
                    token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)),
                    user = login.User,
                    vip = paidUsers.ContainsKey(login.User),
                    expire = DateTime.Now.AddDays(30),
                }));
        app.MapGet("/api/manifest/{name}", (string name, HttpContext context) =>
        {
            if (data["manifests"]?[name] is not JsonNode manifest) return Results.NotFound();
            var body = Encoding.UTF8.GetBytes(manifest.ToJsonString());
            var etag = "\"" + Convert.ToHexString(SHA256.HashData(body))[..16] + "\"";
            if (context.Request.Headers.IfNoneMatch == etag) return Results.StatusCode(304);
            context.Response.Headers.ETag = etag;
            return Results.Bytes(body, "application/json");
        });
    }

    private sealed record LoginRequest(string? User, string? Password);

    /// <summary>
    /// The lines' proxy: each CONNECT is tunnelled to its target; anything else is refused.
    /// </summary>
    private async Task RunProxyAsync()
    {
        while (true)
        {
            TcpClient client;
            try { client = await proxy.AcceptTcpClientAsync(); }
            catch { return; }
            _ = Task.Run(() => TunnelAsync(client));
        }
    }

    private static async Task TunnelAsync(TcpClient client)
    {
        using (client)
        {
            var stream = client.GetStream();
            var head = new StringBuilder();
            var one = new byte[1];
            while (!head.ToString().EndsWith("\r\n\r\n") && head.Length < 8192)
            {
                if (await stream.ReadAsync(one) < 1) return;
                head.Append((char)one[0]);
            }
            var request = head.ToString().Split("\r\n")[0].Split(' ');
            if (request.Length < 3 || request[0] != "CONNECT")
            {
                await stream.WriteAsync("HTTP/1.1 405 Method Not Allowed\r\nContent-Length: 0\r\n\r\n"u8.ToArray());
                return;
            }
            var colon = request[1].LastIndexOf(':');
            using var target = new TcpClient();
            try { await target.ConnectAsync(request[1][..colon], int.Parse(request[1][(colon + 1)..])); }
            catch
            {
                await stream.WriteAsync("HTTP/1.1 502 Bad Gateway\r\nContent-Length: 0\r\n\r\n"u8.ToArray());
                return;
            }
            await stream.WriteAsync("HTTP/1.1 200 Connection Established\r\n\r\n"u8.ToArray());
            var upstream = target.GetStream();
            await Task.WhenAny(stream.CopyToAsync(upstream), upstream.CopyToAsync(stream));
        }
    }

    public async ValueTask DisposeAsync()
    {
        proxy.Stop();
        await app.StopAsync();
        await app.DisposeAsync();
    }
}
