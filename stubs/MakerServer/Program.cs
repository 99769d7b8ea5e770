// Stand-in for the maker's API and sign-in service (see README): not the real server.
// Usage: MakerServer [--port 18080] [--proxy-port 18081] [--minimum-version 1.0.0] [--data data.json]
using MakerServer;

var options = args.Chunk(2).Where(x => x.Length == 2).ToDictionary(x => x[0].TrimStart('-'), x => x[1]);
var server = await MakerServerApp.StartAsync(
    int.Parse(options.GetValueOrDefault("port", "18080")),
    int.Parse(options.GetValueOrDefault("proxy-port", "18081")),
    options.GetValueOrDefault("data", Path.Combine(AppContext.BaseDirectory, "data.json")),
    options.GetValueOrDefault("minimum-version"));
Console.WriteLine($"Stand-in API on {server.ApiBase}, CONNECT proxy on 127.0.0.1:{server.ProxyPort}");
await Task.Delay(Timeout.Infinite);
