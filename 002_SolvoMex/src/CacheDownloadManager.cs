/*
 * Runs a long-lived static loop that reconciles a resource manifest against files in the user's
 * game cache and keeps background downloaders fed with what is missing. At most every two hours it
 * fetches the manifest, checks each entry first against a saved check database and then against
 * the file's length and write time, and deletes files that do not match. Confirmed entries go into
 * a fresh check database, which is then saved, and missing entries go into PendingResources. The
 * rest of each pass starts downloaders up to a thread cap and then waits.
 */
using SolvoMex.Global;
using SolvoMex.Helper;
using SolvoMex.Lib;
using SolvoMex.Modules.ToukenRanbu;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using static SolvoMex.Lib.GameCacheCheckSave;
using System.IO;

internal sealed partial class CacheDownloadManager
{
    static bool _IsManaging = false;
    static readonly int DefaultMaxDownloaderThreadCount = SettingsProvider.Config.DownloadCacheMaxThreadCount;
    /// <summary>
    /// Waited on with a 30-second timeout at the end of each pass that has pending work, so
    /// signalling it ends the wait early.
    /// </summary>
    static readonly System.Threading.AutoResetEvent _BackgroundResourceDownloaderAR = new(false);
    static readonly List<BackgroundResourceDownloader> _BackgroundResourceDownloaderList = [];
    /// <summary>
    /// Starts at DateTime.MinValue, so the two-hour check passes on the first pass.
    /// </summary>
    static DateTime _LastCacheManifestUpdateTime;
    /// <summary>
    /// Keyed by the manifest entry's Md5; every Clear, Add and iteration in the loop below holds
    /// PendingLock.
    /// </summary>
    static public Dictionary<string, DownloadResourceInfo> PendingResources = [];
    static public Lock PendingLock = new();
    static Thread? _BackgroundResourceDownloaderManagerThread = null;
    static CancellationTokenSource _BackgroundResourceDownloaderManageCTS = new();
    static bool NeedCheckTask = false;
    static readonly Lock _Locker = new();
    static readonly Lock _NeedCacheBeginTimeLocker = new();
    static QueueOptions _Config = new();

    static public async void Manage()
    {
        _IsManaging = true;
        while (!_BackgroundResourceDownloaderManageCTS.Token.IsCancellationRequested)
        {
            // Finished downloaders are removed from the list. The returned count is added to the
            // cached count and stored as the caching count.
            List<BackgroundResourceDownloader> needDownloaders = GameCacheDownloaderHelper.CleanDownloaderList(_BackgroundResourceDownloaderList, 2, PendingLock, PendingResources);
            ModuleStaticData.SetCachingCount(ModuleStaticData.GetCachedCount() + needDownloaders.Count);
            needDownloaders.Clear();

            if (RuntimeState.NeedManifestRefresh() && (DateTime.Now - _LastCacheManifestUpdateTime).TotalHours > 2)
            {
                try
                {
                    await DownloadService.Fetch();
                    // The loaded instance holds the previous check results. The New() instance
                    // collects only the entries confirmed in this pass, so entries that were
                    // dropped are not saved again.
                    GameCacheCheckSave gameCacheCheckSave = new(ModuleConstants.UserGameCacheDbPath);
                    gameCacheCheckSave.Load();
                    GameCacheCheckSave gameCacheCheckSaveTemp = new(ModuleConstants.UserGameCacheDbPath);
                    gameCacheCheckSaveTemp.New();

                    if (ModuleStaticData.GetLatestManifestList().Count > 0)
                    {
                        using (PendingLock.EnterScope())
                        {
                            PendingResources.Clear();
                        }
                        DateTime dateTimeStart = new(1970, 1, 1);
                        long cachedCount = 0;
                        List<DownloadResourceInfo> manifest = [.. ModuleStaticData.GetLatestManifestList().Values];
                        foreach (var d in manifest)
                        {
                            bool isFileExist = false;
                            // A leading '/' is trimmed from the Md5 because Path.Combine would
                            // treat a rooted second part as the whole path.
                            string path = Path.Combine(ModuleConstants.UserGameCacheDir, d.Md5.TrimStart('/'));
                            string pathHashFile = ResourceCatalog.MakeHashFilePath(path);

                            // Index is passed where a length is expected and 0 where a time is
                            // expected; ETag must also match.
                            if (gameCacheCheckSave.Check(pathHashFile, d.Index, 0, HashType.MD5, d.ETag))
                            {
                                cachedCount++;
                                gameCacheCheckSaveTemp.Set(pathHashFile, d.Index, d.Size, HashType.MD5, d.ETag);
                            }
                            else
                            {
                                // A file still at the plain path is moved to the hash-file path,
                                // and move failures are ignored. From then on only the hash-file
                                // path is checked.
                                if (path != pathHashFile)
                                {
                                    if (File.Exists(path))
                                    {
                                        try
                                        {
                                            File.Move(path, pathHashFile);
                                        }
                                        catch { }
                                    }
                                    path = pathHashFile;
                                }

                                if (File.Exists(path))
                                {
                                    FileInfo fileInfo = new(path);
                                    // Index is compared with the file length and Size with the
                                    // write time in Unix seconds. For example, Size 1000 accepts
                                    // times 998 through 1002.
                                    if (fileInfo.Length == d.Index)
                                    {
                                        uint t = Convert.ToUInt32((fileInfo.LastWriteTimeUtc - dateTimeStart).TotalSeconds);
                                        if (t <= d.Size + 2 && t >= d.Size - 2)
                                        {
                                            isFileExist = true;
                                        }
                                    }
                                    if (isFileExist)
                                    {
                                        cachedCount++;
                                        gameCacheCheckSaveTemp.Set(path, (int)fileInfo.Length, Convert.ToUInt32((fileInfo.LastWriteTimeUtc - dateTimeStart).TotalSeconds), HashType.MD5, d.ETag);
                                    }
                                    else
                                    {
                                        // A file that exists but fails either check is deleted, so
                                        // it is downloaded again.
                                        Tools.ExDeleteFile(fileInfo.FullName);
                                    }
                                    fileInfo = null;
                                }

                                if (!isFileExist)
                                {
                                    using (PendingLock.EnterScope())
                                    {
                                        // Dictionary.Add throws on a duplicate Md5. That throw
                                        // lands in the catch below, which pauses and restarts the
                                        // loop without updating the timestamp.
                                        PendingResources.Add(d.Md5, new DownloadResourceInfo() { Md5 = d.Md5, Index = d.Index, Size = d.Size });
                                    }
                                }

                            }
                            path = null;
                            pathHashFile = null;
                        }

                        ModuleStaticData.SetCachedCount(cachedCount);

                        gameCacheCheckSaveTemp.Save();

                        manifest = null;
                    }

                    // Set even when the manifest came back empty, so the next refresh waits
                    // another two hours.
                    _LastCacheManifestUpdateTime = DateTime.Now;

                    gameCacheCheckSave = null;
                    gameCacheCheckSaveTemp = null;

                }
                catch
                {
                    // Any failure in the refresh waits 10 seconds and skips the download step. The
                    // timestamp is unchanged, so the refresh is retried on the next pass.
                    Thread.Sleep(10000);
                    continue;
                }

                // The ratio is cached entries over manifest entries, for example 900 / 1000 = 0.9
                // against BackoffFactor. With an empty manifest, 0 / 0.0 gives NaN, which never
                // passes.
                if (RuntimeState.GetAppState() != AppState.Running && ModuleStaticData.GetCachedCount() / (double)ModuleStaticData.GetLatestManifestList().Count >= GetQueueOptions().BackoffFactor)
                {
                    StartCacheTaskChedule(true);
                }
            }

            // Count is read without PendingLock; the lock is taken only when iterating.
            if (PendingResources.Count > 0)
            {
                if (ModuleConfig.AutoDownloadCache)
                {
                    int maxDownloaderThreadCount = DefaultMaxDownloaderThreadCount;
                    // The configured thread cap is replaced by MaxParallel only while the
                    // remaining-time check holds and the queue options have pending items.
                    if (GetNeedCacheTimeRemainingCount() && GetQueueOptions().PendingItems.Count > 0)
                    {
                        maxDownloaderThreadCount = GetQueueOptions().MaxParallel;
                    }
                    if (_BackgroundResourceDownloaderList.Count < maxDownloaderThreadCount)
                    {
                        using (PendingLock.EnterScope())
                        {
                            foreach (var o in PendingResources.Values)
                            {
                                AddDownloadTask(o);
                                // AddDownloadTask is called for each entry in dictionary order
                                // until the downloader list reaches the cap.
                                if (_BackgroundResourceDownloaderList.Count >= maxDownloaderThreadCount)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                Thread.Sleep(1000);
                // Each pass with pending work waits at least 1 second and at most about 31 seconds
                // before the next pass.
                _BackgroundResourceDownloaderAR.WaitOne(30000);
            }
            else
            {
                // With nothing pending, the next check for a manifest refresh or new work comes a
                // minute later.
                Thread.Sleep(60000);
            }
            needDownloaders = null;
        }
    }
}
