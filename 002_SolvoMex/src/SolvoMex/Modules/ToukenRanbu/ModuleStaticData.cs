/*
 * Keeps process-wide static values for the module, with each field behind its own Lock so that a
 * single get or set of that field is atomic. Every field has a separate lock, so reading or
 * updating several fields together is not atomic as a group, and callers see each value on its
 * own.
 */
using SolvoMex.Global;
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading;

namespace SolvoMex.Modules.ToukenRanbu;

/// <summary>
/// 模块级别静态数据类型
/// </summary>
sealed class ModuleStaticData
{
    /// <summary>
    /// Holds default(DateTime), which is DateTime.MinValue, until the property setter first assigns
    /// it.
    /// </summary>
    static DateTime lastGameCheckTime;
    static Lock lastGameCheckTimeLock = new();
    public static DateTime LastGameCheckTime { get { lock (lastGameCheckTimeLock) return lastGameCheckTime; } set { lock (lastGameCheckTimeLock) lastGameCheckTime = value; } }

    /// <summary>
    /// The lock covers only reading or swapping the field reference. Every caller gets the same
    /// dictionary instance, so replacing the whole map means passing a new dictionary to the
    /// setter.
    /// </summary>
    public static Dictionary<string, DownloadResourceInfo> GetDownloadResources() { lock (downloadResourcesLock) return downloadResources; }
    public static void SetDownloadResources(Dictionary<string, DownloadResourceInfo> e) { lock (downloadResourcesLock) downloadResources = e; }
    static Dictionary<string, DownloadResourceInfo> downloadResources = [];
    static Lock downloadResourcesLock = new();

    public static long GetLastSyncStamp() { lock (lastSyncStampLock) return lastSyncStamp; }
    public static void SetLastSyncStamp(long e) { lock (lastSyncStampLock) lastSyncStamp = e; }
    /// <summary>
    /// Starts at -1 and keeps that value until SetLastSyncStamp stores another.
    /// </summary>
    static long lastSyncStamp = -1;
    static Lock lastSyncStampLock = new();

    public static long GetGeneration() { lock (generationLock) return generation; }
    public static void SetGeneration(long e) { lock (generationLock) generation = e; }
    /// <summary>
    /// Starts at 1, unlike counter below, which starts at 0.
    /// </summary>
    static long generation = 1;
    static Lock generationLock = new();

    public static long GetCounter() { lock (counterLock) return counter; }
    public static void SetCounter(long e) { lock (counterLock) counter = e; }
    static long counter = 0;
    static Lock counterLock = new();

    public static Dictionary<int, JsonNode> GetJsonNodes() { lock (jsonNodesLock) return jsonNodes; }
    public static void SetJsonNodes(Dictionary<int, JsonNode> e) { lock (jsonNodesLock) jsonNodes = e; }
    static Dictionary<int, JsonNode> jsonNodes = [];
    static Lock jsonNodesLock = new();

    public static Dictionary<string, int> GetIndexByName() { lock (indexByNameLock) return indexByName; }
    public static void SetIndexByName(Dictionary<string, int> e) { lock (indexByNameLock) indexByName = e; }
    static Dictionary<string, int> indexByName = [];
    static Lock indexByNameLock = new();

    /// <summary>
    /// Both the outer dictionary and its inner Dictionary&lt;int, int&gt; values are handed out as
    /// live instances. The lock does not cover reads or writes inside either of them.
    /// </summary>
    public static Dictionary<string, Dictionary<int, int>> GetNestedCounts() { lock (nestedCountsLock) return nestedCounts; }
    public static void SetNestedCounts(Dictionary<string, Dictionary<int, int>> e) { lock (nestedCountsLock) nestedCounts = e; }
    static Dictionary<string, Dictionary<int, int>> nestedCounts = [];
    static Lock nestedCountsLock = new();
}
