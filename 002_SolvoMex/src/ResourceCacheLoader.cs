/*
 * Fills a static map from resource group to a string-to-string dictionary, one for each recognized
 * entry of ModuleConstants.dpl, and then splits out a shared group. For each recognized entry, the
 * async loader first tries a file cache under ModuleDataPath, used only when its companion key
 * file equals ModuleStaticData.duk. Otherwise it downloads the data, writes both files, and
 * retries every ten seconds until bytes arrive. The bytes pass through bvs: its result goes into
 * resourceDictionaries, and its out result goes into ModuleStaticData.ezk() under the same group.
 * Finally, keys whose values agree across Ship, Equipment, Items and Navigation move into the
 * Common group.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using SolvoMex.Global;
using SolvoMex.Helper;
using SolvoMex.Modules.DmmAigis;
using SolvoMex.StableLib.Helper;
using System.IO;

internal sealed partial class ResourceCacheLoader
{
    /// <summary>
    /// Filled per group by LoadResourcesAsync, and read elsewhere in this partial class.
    /// </summary>
    private static readonly Dictionary<ResourceGroup, Dictionary<string, string>> resourceDictionaries;

    static ResourceCacheLoader()
    {
        resourceDictionaries = new Dictionary<ResourceGroup, Dictionary<string, string>>();
    }

    public static async System.Threading.Tasks.Task LoadResourcesAsync()
    {
        // The key is part of both the cache check and the download URL, so loading stops before
        // any file or network work when it is absent.
        if (string.IsNullOrEmpty(ModuleStaticData.duk))
        {
            throw new global::System.Exception();
        }

        foreach (var etEntry in ModuleConstants.dpl)
        {
            string etValue;
            // Each recognized entry maps to a relative file name under ModuleDataPath, and
            // unrecognized entries are skipped without touching the cache or the network.
            if (etEntry == StringDecoder.ckv(-2123413691))
            {
                etValue = StringDecoder.ckv(-2123413652);
            }
            else if (etEntry == StringDecoder.ckv(-2123413884))
            {
                etValue = StringDecoder.ckv(-2123413845);
            }
            else if (etEntry == StringDecoder.ckv(-2123413793))
            {
                etValue = StringDecoder.ckv(-2123413786);
            }
            else if (etEntry == StringDecoder.ckv(-2123413990))
            {
                etValue = StringDecoder.ckv(-2123413983);
            }
            else
            {
                continue;
            }

            // The loop exits only through the break below, once non-empty bytes are in hand from
            // the cache or the download.
            while (true)
            {
                string etPath;
                byte[]? etBytes;
                string etUrlKey;
                string etUrl;
                byte[]? etDownloaded;
                string? etDirectoryPath;
                etPath = Path.Combine(ModuleConstants.ModuleDataPath, etValue);
                etBytes = null;
                // The data file alone is not enough: its bytes are used only when the sibling key
                // file matches the current key.
                if (File.Exists(etPath + StringDecoder.ckv(-2123413927)))
                {
                    string etStoredKey;
                    etStoredKey = string.Empty;
                    if (File.Exists(etPath + StringDecoder.ckv(-2123413948)))
                    {
                        etStoredKey = File.ReadAllText(etPath + StringDecoder.ckv(-2123413948)).Trim();
                    }

                    // A missing key file leaves etStoredKey empty, which never equals the
                    // non-empty duk checked at the start, so the entry is downloaded again.
                    if (etStoredKey == ModuleStaticData.duk)
                    {
                        etBytes = File.ReadAllBytes(etPath + StringDecoder.ckv(-2123413927));
                    }
                }

                // An empty cached file counts as a miss, just like a missing or stale one.
                if (etBytes is null || etBytes.Length == 0)
                {
                    // The URL carries the current key and the entry name, so data fetched for one
                    // key is never mixed with another.
                    etUrlKey = StringDecoder.ckv(-2123407155) +
                               ModuleStaticData.duk + StringDecoder.ckv(-2123407155) + etEntry;
                    // Appending the current tick count makes every attempt request a different
                    // URL, including retries after the delay.
                    etUrl = StringDecoder.ckv(-2123413937) +
                            etUrlKey + StringDecoder.ckv(-2123414118) +
                            DateTime.Now.Ticks.ToString();
                    Uri etListUri;
                    etListUri = new Uri(etUrl);
                    // A null or empty result is treated as a failed attempt by the checks that
                    // follow.
                    etDownloaded =
                        await HttpHelper.HttpSendReadAll(HttpMethod.Get, etListUri.ToString(), timeoutMilliseconds: 5000,
                            readTimeoutMilliseconds: 60000);
                    etBytes = etDownloaded;
                    if (etBytes is not null && etBytes.Length > 0)
                    {
                        etDirectoryPath = Path.GetDirectoryName(etPath);
                        if (etDirectoryPath is not null && !Directory.Exists(etDirectoryPath))
                        {
                            Directory.CreateDirectory(etDirectoryPath);
                        }

                        // The data is written before the key file, so the key file on disk names
                        // the key that the bytes were fetched with.
                        FileHelper.AutoCreateDirectoryAndWriteAllBytes(etPath + StringDecoder.ckv(-2123413927), etBytes);
                        FileHelper.AutoCreateDirectoryAndWriteAllText(etPath + StringDecoder.ckv(-2123413948),
                            ModuleStaticData.duk);
                    }
                }

                if (etBytes is not null && etBytes.Length > 0)
                {
                    // Both outputs of bvs are stored under the same group, with the first kept
                    // here and the second in ModuleStaticData.ezk().
                    var etCategoryDictionary = bvs(etBytes, out var etMetadataDictionary);

                    if (etEntry == StringDecoder.ckv(-2123413691))
                    {
                        resourceDictionaries[ResourceGroup.Items] = etCategoryDictionary;
                        ModuleStaticData.ezk()[ResourceGroup.Items] = etMetadataDictionary;
                    }
                    else if (etEntry == StringDecoder.ckv(-2123413884))
                    {
                        resourceDictionaries[ResourceGroup.Ship] = etCategoryDictionary;
                        ModuleStaticData.ezk()[ResourceGroup.Ship] = etMetadataDictionary;
                    }
                    else if (etEntry == StringDecoder.ckv(-2123413793))
                    {
                        resourceDictionaries[ResourceGroup.Equipment] = etCategoryDictionary;
                        ModuleStaticData.ezk()[ResourceGroup.Equipment] = etMetadataDictionary;
                    }
                    else if (etEntry == StringDecoder.ckv(-2123413990))
                    {
                        resourceDictionaries[ResourceGroup.Navigation] = etCategoryDictionary;
                        ModuleStaticData.ezk()[ResourceGroup.Navigation] = etMetadataDictionary;
                    }

                    // Leaves the retry loop only after the group is stored, so the next entry is
                    // not loaded until this one has succeeded.
                    break;
                }

                // Waits ten seconds between attempts without holding a thread; the loop retries
                // indefinitely while the service is unreachable.
                await Task.Delay(10000);
            }
        }

        // Set assetbundle common dictionary.
        resourceDictionaries[ResourceGroup.Common] = new Dictionary<string, string>();
        // This step relies on all four groups having been stored by the loop above.
        foreach (var etPacketItem in resourceDictionaries[ResourceGroup.Ship]) // using ship group as the reference
        {
            // A key joins Common only when all four groups hold it with the same value; for
            // example, a key whose Navigation value differs stays in every group.
            if (resourceDictionaries[ResourceGroup.Equipment].TryGetValue(etPacketItem.Key, out var etEquipmentHashValue) &&
                etEquipmentHashValue == etPacketItem.Value &&
                resourceDictionaries[ResourceGroup.Items].TryGetValue(etPacketItem.Key, out var etItemsHashValue) &&
                etItemsHashValue == etPacketItem.Value &&
                resourceDictionaries[ResourceGroup.Navigation].TryGetValue(etPacketItem.Key, out var etNavigationHashValue) &&
                etNavigationHashValue == etPacketItem.Value)
            {
                resourceDictionaries[ResourceGroup.Common][etPacketItem.Key] = etPacketItem.Value;
            }
        }

        // Clear the common dictionary item from each assetbundle.
        foreach (var etPacketItem in resourceDictionaries[ResourceGroup.Common])
        {
            // Common is only read during this loop, so removing keys from the other four groups
            // does not disturb the enumeration.
            if (resourceDictionaries[ResourceGroup.Ship].ContainsKey(etPacketItem.Key))
            {
                resourceDictionaries[ResourceGroup.Ship].Remove(etPacketItem.Key);
            }

            if (resourceDictionaries[ResourceGroup.Equipment].ContainsKey(etPacketItem.Key))
            {
                resourceDictionaries[ResourceGroup.Equipment].Remove(etPacketItem.Key);
            }

            if (resourceDictionaries[ResourceGroup.Items].ContainsKey(etPacketItem.Key))
            {
                resourceDictionaries[ResourceGroup.Items].Remove(etPacketItem.Key);
            }

            if (resourceDictionaries[ResourceGroup.Navigation].ContainsKey(etPacketItem.Key))
            {
                resourceDictionaries[ResourceGroup.Navigation].Remove(etPacketItem.Key);
            }
        }
    }
}
