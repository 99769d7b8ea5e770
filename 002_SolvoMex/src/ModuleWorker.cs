/*
 * Holds a preset key and its settings JSON, with a thread field that starts null. A static lock
 * and a version dictionary are shared by all instances.
 */
using SolvoMex.StableLib;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading;

internal sealed class ModuleWorker {
    private readonly JsonNode _preset_setting_json;
    private readonly string _preset_key;
    private Thread _preset_thread;
    public ModuleWorker(string presetKey, JsonNode presetSettingJson) {
        _preset_setting_json = presetSettingJson;
        _preset_key = presetKey;
        _preset_thread = null;
    }
    private static readonly Lock _versions_lock = new Lock();
    private static readonly Dictionary<string, VersionNumber> _versions = new Dictionary<string, VersionNumber>();
}
