/*
 * Refreshes cached game resource data from remote servers. RemoteManifestFetcher polls a version
 * endpoint and calls CacheActions.Reset when it reports an update. DownloadStreamFetcher requests
 * one group/file pair through ServerClient and turns failure statuses into exceptions.
 * ResourceInfoLoader fetches resourceinfo.json and copies its version, force-update flag and
 * resource list into ModuleStaticData. The first method swallows all errors, the second throws
 * them, and the third lets fetch errors through but skips bad list entries.
 */
#nullable enable
using System.Net;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Primitives;
using SolvoMex.Global;
using SolvoMex.StableLib.Helper;

internal sealed class CacheHelper
{
    internal static async Task RemoteManifestFetcher(string requestPath)
    {
        var headers = new Dictionary<string, StringValues>(StringComparer.OrdinalIgnoreCase);
        ServerClient.AddRequestHeaders(headers, null);
        try
        {
            string baseUrl = StringPairSelector.GetBaseUrl();
            // The URL is the base URL, then the fixed version path, then requestPath appended as
            // is.
            string apiUrl = string.Format("{0}{1}" + requestPath, baseUrl, "/kcs2/resources/ver/");
            var respBytes = await SolvoMex.Helper.HttpHelper.HttpSendReadAll(HttpMethod.Get, apiUrl, headers, null, 100000, 300000, null, null);
            if (respBytes != null && respBytes.Length > 0)
            {
                var respStr = System.Text.Encoding.UTF8.GetString(respBytes);
                var respJson = JsonNode.Parse(respStr);
                // This is true only when "update" exists and is the JSON boolean true; a
                // non-boolean value throws, and the empty catch absorbs it.
                bool update = respJson?["update"]?.GetValue<bool>() == true;
                if (update)
                    CacheActions.Reset();
            }
        }
        catch
        {
        }
    }

    internal static async Task DownloadStreamFetcher(string groupName, string fileName)
    {
        // Only the status code is used here. The group and file names are URL-encoded separately,
        // so a slash inside either one stays part of the name.
        var (stream, _, statusCode, _) = await ServerClient.SendAsync(HttpMethod.Get, string.Format("{0}/{1}", WebUtility.UrlEncode(groupName), WebUtility.UrlEncode(fileName)), null, null, 0, 60000, null);
        using (stream)
        {
            if (statusCode != HttpStatusCode.OK)
            {
                // A 403 also marks access as not allowed in RuntimeState before throwing; other
                // statuses change no state.
                if (statusCode == HttpStatusCode.Forbidden)
                {
                    RuntimeState.SetAccessAllowed(false);
                    throw new Exception(Lang.Get("Access denied"));
                }
                if (statusCode == HttpStatusCode.GatewayTimeout)
                    throw new Exception(Lang.Get("Server timed out"));
                throw new Exception(Lang.Get("Download failed"));
            }
        }
    }

    internal static async Task ResourceInfoLoader()
    {
        string cachePath = Path.Combine(SolvoMex.Modules.KanColle.ModuleConstants.ModuleDataPath, "resourceinfo.json");
        var (etag, _) = await ServerClient.FetchManifestAsync(cachePath, "resourceinfo", CacheActions.GetCacheOptions());
        JsonNode? json = await ServerClient.LoadJsonAsync(cachePath, etag);
        if (json != null)
        {
            string? version = (string?)json["version"];
            if (version != null)
                SolvoMex.Modules.KanColle.ModuleStaticData.SetResourceVersion(version);
            bool? forceUpdate = (bool?)json["forceUpdate"];
            if (forceUpdate.HasValue)
                SolvoMex.Modules.KanColle.ModuleStaticData.SetResourceForceUpdate(forceUpdate.Value);
            // The list is cleared only when "resources" is an array, so a manifest without one
            // keeps the previous entries.
            if (json["resources"] is JsonArray resources)
            {
                SolvoMex.Modules.KanColle.ModuleStaticData.GetDownloadResourceInfos().Clear();
                foreach (var node in resources)
                {
                    if (node == null)
                        continue;
                    try
                    {
                        // A missing index, size, crc32 or priority becomes 0, while non-numeric
                        // text throws; the empty catch skips any entry whose parsing or insertion
                        // throws.
                        var info = new DownloadResourceInfo
                        {
                            Md5 = node["md5"]?.ToString() ?? string.Empty,
                            Priority = ((int?)node["priority"]).GetValueOrDefault(),
                            Index = Convert.ToInt32(node["index"]?.ToString()),
                            Size = Convert.ToUInt32(node["size"]?.ToString()),
                            Crc32 = Convert.ToUInt32(node["crc32"]?.ToString()),
                        };
                        if (info.Md5 != "none")
                        {
                            // Entries are keyed by the lower-cased MD5, so lookups must lower-case
                            // their hash too.
                            SolvoMex.Modules.KanColle.ModuleStaticData.GetDownloadResourceInfos().Add(info.Md5.ToLower(), info);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
