using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Primitives;
using SolvoMex;
using SolvoMex.Global;
using SolvoMex.StableLib.Helper;

/// <summary>
/// Calls the maker's API at the ApiServer setting: the version check, the node, the init data
/// (host lists and proxy lines), sign-in, the newest version and the manifests.
/// </summary>
internal static class ServerClient
{
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(15) };

    private static string ApiServer => SettingsProvider.Config.ApiServer.TrimEnd('/');

    private static async Task<JsonNode> ReadJson(HttpResponseMessage response, CancellationToken cancellationToken = default) =>
        JsonNode.Parse(await response.Content.ReadAsStringAsync(cancellationToken)) ?? new JsonObject();

    /// <summary>
    /// The version check: a version the server calls too old (426) throws VersionTooOldException
    /// with its message. The area the server sees goes to RuntimeState.AppearedLanguage; with none,
    /// the system's own.
    /// </summary>
    public static async Task PreInitializeAppearance(CancellationToken cancellationToken)
    {
        using var response = await Http.GetAsync(ApiServer + "/api/preinit?version=" + Uri.EscapeDataString(Predefine.SoftwareVersion), cancellationToken);
        if (response.StatusCode == HttpStatusCode.UpgradeRequired)
            throw new VersionTooOldException((string?)(await ReadJson(response, cancellationToken))["message"] ?? response.ReasonPhrase ?? string.Empty);
        response.EnsureSuccessStatusCode();
        var area = (string?)(await ReadJson(response, cancellationToken))["area"];
        RuntimeState.SystemAppeared = string.IsNullOrEmpty(area);
        RuntimeState.AppearedLanguage = RuntimeState.SystemAppeared ? Language.System : area!;
    }

    /// <summary>
    /// The address of the API node to take the init data from.
    /// </summary>
    public static async Task<string> GetAvailableNode()
    {
        using var response = await Http.GetAsync(ApiServer + "/api/node");
        response.EnsureSuccessStatusCode();
        return (string?)(await ReadJson(response))["node"] ?? string.Empty;
    }

    /// <summary>
    /// Takes the init data from the node: each host list of SolvoMex.Global.HostConstants by its name, the proxy
    /// line definitions, the static-file CDN, the development servers and the network mode.
    /// </summary>
    public static async Task InitializeAppearance(string node)
    {
        using var response = await Http.GetAsync(node.TrimEnd('/') + "/api/init");
        response.EnsureSuccessStatusCode();
        var init = await ReadJson(response);
        if (init["hosts"] is JsonObject hosts)
            foreach (var field in typeof(SolvoMex.Global.HostConstants).GetFields(BindingFlags.Public | BindingFlags.Static).Where(x => x.FieldType == typeof(HashSet<string>)))
            {
                var set = (HashSet<string>)field.GetValue(null)!;
                set.Clear();
                if (hosts[field.Name] is JsonArray list) set.UnionWith(list.Select(x => ((string?)x ?? string.Empty).ToLowerInvariant()));
            }
        ProxyLineRegistry.Definitions = init["lines"]?.Deserialize<List<ProxyLineRegistry.LineDefinition>>(JsonOptions) ?? [];
        ProxyLineRegistry.StaticFileCdn = (string?)init["staticFileCdn"] ?? string.Empty;
        ProxyLineRegistry.DevServerHosts = new HashSet<string>(init["devServerHosts"]?.Deserialize<string[]>() ?? [], StringComparer.OrdinalIgnoreCase);
        RuntimeState.SetNetworkMode((string?)init["networkMode"] ?? string.Empty);
    }

    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web) { Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() } };

    /// <summary>
    /// Signs in; the account the server answers with becomes RuntimeState's. A refusal throws
    /// with the server's message.
    /// </summary>
    public static async Task SignIn(string user, string password)
    {
        using var response = await Http.PostAsJsonAsync(ApiServer + "/api/login", new { user, password });
        var answer = await ReadJson(response);
        if (!response.IsSuccessStatusCode)
            throw new MyErrorMessageException((string?)answer["message"] ?? response.ReasonPhrase ?? string.Empty);
        RuntimeState.SetLogin((string?)answer["token"] ?? string.Empty, (string?)answer["user"] ?? user,
            (bool?)answer["vip"] ?? false, answer["expire"]?.GetValue<DateTime>() ?? default);
    }

    /// <summary>
    /// The newest version the server offers.
    /// </summary>
    public static async Task<string> GetLatestVersion()
    {
        using var response = await Http.GetAsync(ApiServer + "/api/version");
        response.EnsureSuccessStatusCode();
        return (string?)(await ReadJson(response))["latestVersion"] ?? string.Empty;
    }

    /// <summary>
    /// Signs a request to the maker's server with the session token (the given one, else the
    /// signed-in user's) and the program's version.
    /// </summary>
    public static void AddRequestHeaders(Dictionary<string, StringValues> headers, string? token)
    {
        token ??= RuntimeState.GetToken();
        if (!string.IsNullOrEmpty(token)) headers["Authorization"] = "Bearer " + token;
        headers["X-Client-Version"] = Predefine.SoftwareVersion;
    }

    /// <summary>
    /// Sends a request to a path of the API and returns the body stream, the headers, the status
    /// and the length (-1 when unknown).
    /// </summary>
    public static async Task<(Stream Stream, Dictionary<string, StringValues> Headers, HttpStatusCode StatusCode, long Length)> SendAsync(HttpMethod method, string path,
        Dictionary<string, StringValues>? headers, Stream? body, int connectTimeout, int readTimeout, WebProxy? proxy)
    {
        headers ??= new Dictionary<string, StringValues>(StringComparer.OrdinalIgnoreCase);
        AddRequestHeaders(headers, null);
        var response = await SolvoMex.Helper.HttpHelper.HttpSend(method, ApiServer + "/" + path.TrimStart('/'), headers, body, connectTimeout, proxy);
        var stream = await response.Content.ReadAsStreamAsync();
        if (readTimeout > 0 && stream.CanTimeout) stream.ReadTimeout = readTimeout;
        return (stream, SolvoMex.Helper.HttpHelper.GetHeaderByResponse(response), response.StatusCode, response.Content.Headers.ContentLength ?? -1);
    }

    /// <summary>
    /// Brings the manifest's cached copy up to date: the server answers 304 while the copy's ETag
    /// (kept beside it) is current, unless refresh asks for it anew. Returns the ETag and whether
    /// the copy changed.
    /// </summary>
    public static async Task<(string ETag, bool Changed)> FetchManifestAsync(string cachePath, string name, bool refresh)
    {
        var etagPath = cachePath + ".etag";
        var etag = !refresh && File.Exists(cachePath) && File.Exists(etagPath) ? await File.ReadAllTextAsync(etagPath) : string.Empty;
        using var request = new HttpRequestMessage(HttpMethod.Get, ApiServer + "/api/manifest/" + Uri.EscapeDataString(name));
        if (!string.IsNullOrEmpty(etag)) request.Headers.TryAddWithoutValidation("If-None-Match", etag);
        var token = RuntimeState.GetToken();
        if (!string.IsNullOrEmpty(token)) request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + token);
        using var response = await Http.SendAsync(request);
        if (response.StatusCode == HttpStatusCode.NotModified) return (etag, false);
        response.EnsureSuccessStatusCode();
        Directory.CreateDirectory(Path.GetDirectoryName(cachePath)!);
        await File.WriteAllBytesAsync(cachePath, await response.Content.ReadAsByteArrayAsync());
        etag = response.Headers.ETag?.Tag ?? string.Empty;
        await File.WriteAllTextAsync(etagPath, etag);
        return (etag, true);
    }

    /// <summary>
    /// The cached JSON file; null when there is none or it is not JSON.
    /// </summary>
    public static async Task<JsonNode?> LoadJsonAsync(string path, string etag)
    {
        if (!File.Exists(path)) return null;
        try { return JsonNode.Parse(await File.ReadAllTextAsync(path)); }
        catch (JsonException) { return null; }
    }
}
