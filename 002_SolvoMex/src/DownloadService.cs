/*
 * Three async helpers call the server. The first reads a JSON status and reports maintenance to
 * the cache download manager. The second requests a named resource and turns a non-OK status into
 * a localized exception, which it then swallows. The third fetches an index, loads its JSON and
 * rebuilds the shared resource table. Only the third lets errors reach its caller.
 */
using Microsoft.Extensions.Primitives;
using SolvoMex.Global;
using SolvoMex.Helper;
using SolvoMex.Modules.ToukenRanbu;
using SolvoMex.StableLib.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

internal sealed class DownloadService
{
    public static async Task FetchJsonStatusAsync(string requestPath)
    {
        Dictionary<string, StringValues> headers = new Dictionary<string, StringValues>(StringComparer.OrdinalIgnoreCase);
        // This runs before the try, so a failure here is not swallowed.
        ServerClient.ApplyProxyHeaders(headers, null);
        try
        {
            string proxyServer = StringPairSelector.GetProxyServer();
            // requestPath is joined to the template before formatting, so any braces in it also
            // become format items.
            byte[] data = await HttpHelper.HttpSendReadAll(HttpMethod.Get, string.Format(StringDecoder.Decode(-2123389910) + requestPath, proxyServer, StringDecoder.Decode(-2123428247)), headers, null, 10000, 30000, null, null);
            if (data != null && data.Length != 0)
            {
                string text = Encoding.UTF8.GetString(data);
                JsonNode json = JsonNode.Parse(text);
                // A missing key or null JSON gives false; a non-bool value throws and is
                // swallowed.
                if (((bool?)json?[StringDecoder.Decode(-2123383852)]).GetValueOrDefault())
                    CacheDownloadManager.NotifyMaintenance();
            }
        }
        catch
        {
        }
    }

    public static async Task DownloadStreamAsync(string resourceName)
    {
        try
        {
            // The resource name is URL-encoded before it goes into the template.
            var (stream, _, statusCode, _) = await ServerClient.OpenStreamAsync(HttpMethod.Get, string.Format(StringDecoder.Decode(-2123389926), WebUtility.UrlEncode(resourceName)), null, null, 0, 60000, null);
            using (stream)
            {
                // Every exception thrown below is caught by the empty catch. After Forbidden, only
                // the network flag remains changed.
                if (statusCode != HttpStatusCode.OK)
                {
                    if (statusCode == HttpStatusCode.Forbidden)
                    {
                        RuntimeState.SetNetworkAllowed(false);
                        throw new Exception(Lang.Get(StringDecoder.Decode(-2123405672)));
                    }
                    if (statusCode == HttpStatusCode.GatewayTimeout)
                        throw new Exception(Lang.Get(StringDecoder.Decode(-2123408301)));
                    throw new Exception(Lang.Get(StringDecoder.Decode(-2123401864)));
                }
            }
        }
        catch
        {
        }
    }

    public static async Task LoadDownloadResourcesAsync()
    {
        string folder = Path.Combine(ModuleConstants.ModuleDataPath, StringDecoder.Decode(-2123383871));
        // Only the hash is used to load the JSON.
        var (hash, _) = await ServerClient.FetchIndexAsync(folder, StringDecoder.Decode(-2123390019), CacheDownloadManager.GetIndexKey());
        JsonNode json = await ServerClient.LoadJsonAsync(folder, hash);
        // If the key is missing or is not an array, the existing table is left untouched.
        if (json?[StringDecoder.Decode(-2123408849)] is JsonArray resources)
        {
            // The table is cleared only after an array is found, so bad entries leave a partial
            // table.
            ModuleStaticData.GetResources().Clear();
            foreach (JsonNode item in resources)
            {
                if (item == null) continue;
                try
                {
                    // A missing numeric field becomes 0. Unparsable text throws, and the entry is
                    // dropped.
                    DownloadResourceInfo info = new DownloadResourceInfo
                    {
                        Md5 = item?[StringDecoder.Decode(-2123384019)]?.ToString() ?? string.Empty,
                        Index = Convert.ToInt32(item?[StringDecoder.Decode(-2123383993)]?.ToString()),
                        Size = Convert.ToUInt32(item?[StringDecoder.Decode(-2123383945)]?.ToString()),
                        Crc32 = Convert.ToUInt32(item?[StringDecoder.Decode(-2123383957)]?.ToString())
                    };
                    // Keys are lowercased, so "AB" after "ab" makes Add throw, and the later entry
                    // is dropped.
                    ModuleStaticData.GetResources().Add(info.Md5.ToLower(), info);
                }
                catch
                {
                }
            }
        }
    }
}
