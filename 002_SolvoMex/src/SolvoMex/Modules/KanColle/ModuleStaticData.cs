using System.Collections.Generic;
using System.Threading;
using SolvoMex.Global;

namespace SolvoMex.Modules.KanColle;

/// <summary>
/// The module's data in memory: the resource list from the maker's server and the ship list.
/// </summary>
sealed class ModuleStaticData
{
    /// <summary>
    /// The lock guards the swap of the reference only; the dictionary itself is shared.
    /// </summary>
    public static Dictionary<string, DownloadResourceInfo> GetDownloadResourceInfos() { lock (downloadResourceInfosLock) return downloadResourceInfos; }
    static Dictionary<string, DownloadResourceInfo> downloadResourceInfos = [];
    static Lock downloadResourceInfosLock = new();

    public static void SetResourceVersion(string e) { lock (resourceVersionLock) resourceVersion = e; }
    static string resourceVersion = string.Empty;
    static Lock resourceVersionLock = new();

    public static void SetResourceForceUpdate(bool e) { lock (resourceForceUpdateLock) resourceForceUpdate = e; }
    static bool resourceForceUpdate = false;
    static Lock resourceForceUpdateLock = new();

    /// <summary>
    /// Ships by id; nothing in this version fills it.
    /// </summary>
    public static Dictionary<int, KanColleShipInformation> ShipInfo = [];

    /// <summary>
    /// Network errors the module avoided.
    /// </summary>
    public static long NetErrorCount;
}

public sealed class KanColleShipInformation
{
    public int shipId { get; set; }
    public string shipNameJP { get; set; } = string.Empty;
    public string shipType { get; set; } = string.Empty;
    public string shipClass { get; set; } = string.Empty;
}
