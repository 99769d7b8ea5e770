/*
 * Holds a data file path under the module data folder, two shared maps from id to JSON node with a
 * load flag and lock, and, per instance, the JSON root passed to the constructor.
 */
using System.Text.Json.Nodes;
using System.IO;
using System.Collections.Generic;
using SolvoMex.Modules.KanColle;

internal sealed class JsonDataLoader
{
    public static string DataFilePath = Path.Combine(ModuleConstants.ModuleDataPath, StringDecoder.ckv(-2123385857));

    private static bool isLoaded = false;

    public static Dictionary<int, JsonNode> NodesById = new Dictionary<int, JsonNode>();

    public static Dictionary<int, JsonNode> NodeSnapshots = new Dictionary<int, JsonNode>();

    private static readonly System.Threading.Lock loadLock = new System.Threading.Lock();

    private readonly JsonNode root;

    public JsonDataLoader(JsonNode node)
    {
        root = node;
    }
}
