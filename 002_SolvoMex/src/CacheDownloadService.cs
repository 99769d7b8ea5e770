/*
 * Runs one background loop that keeps a local game cache in step with the resource lists held in
 * ModuleStaticData. Each pass credits the downloaders that GroupDownloadersByType picks out to the
 * per-category downloaded counts and keeps their file paths. Once 100 or more paths have piled up,
 * it hashes them into the check file. At most every two hours, when local data is present and
 * caching is on, it refreshes the lists and rebuilds PendingDownloads and the check file from
 * disk. It then passes pending items to PushResourceTask under DownloadLock until the downloader
 * limit is reached, and sleeps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Text.Json.Nodes;
using SolvoMex.Global;
using SolvoMex.Lib;
using SolvoMex.Modules.ShiroproRe;

internal sealed partial class CacheDownloadService
{
    /// <summary>
    /// Set when the worker loop starts; nothing in this file clears it.
    /// </summary>
    private static bool isWorkerRunning;

    public CacheDownloadService()
    {
    }

    /// <summary>
    /// Sets every shared field once per process. maxThreadCount is read from settings only here, so
    /// a later settings change is not picked up while the process runs.
    /// </summary>
    static CacheDownloadService()
    {
        maxThreadCount = SettingsProvider.Config.DownloadCacheMaxThreadCount;
        downloadSignal = new AutoResetEvent(false);
        activeDownloaders = new List<BackgroundResourceDownloader>();
        lastFullCheck = new DateTime();
        completedFiles = new List<string>();
        PendingDownloads = new Dictionary<CacheCategory, Dictionary<string, DownloadResourceInfo>>();
        DownloadLock = new System.Threading.Lock();
        workerThread = null;
        cancellation = new CancellationTokenSource();
        started = false;
        startLock = new System.Threading.Lock();
        queueOptions = new QueueOptions();
        queueLock = new System.Threading.Lock();
    }

    /// <summary>
    /// Default cap on concurrent downloaders; while the queue options hold pending items, their
    /// MaxParallel replaces it.
    /// </summary>
    private static readonly int maxThreadCount;

    /// <summary>
    /// A Set on this event ends the worker's 30-second wait early; being auto-reset, each Set
    /// releases one wait.
    /// </summary>
    private static readonly AutoResetEvent downloadSignal;

    private static readonly List<BackgroundResourceDownloader> activeDownloaders;

    /// <summary>
    /// Time of the last successful full rescan; its default value is far in the past, so the first
    /// eligible pass rescans at once.
    /// </summary>
    private static DateTime lastFullCheck;

    /// <summary>
    /// Local paths of finished downloads not yet written to the check file; they are flushed in
    /// batches of 100 or more.
    /// </summary>
    private static readonly List<string> completedFiles;

    /// <summary>
    /// Per category, maps a resource's Md5 field to the item still to fetch; rebuilt on each full
    /// rescan, with writers here holding DownloadLock.
    /// </summary>
    public static Dictionary<CacheCategory, Dictionary<string, DownloadResourceInfo>> PendingDownloads;

    /// <summary>
    /// Guards PendingDownloads and the handoff of items to PushResourceTask.
    /// </summary>
    public static System.Threading.Lock DownloadLock;

    private static Thread workerThread;

    private static CancellationTokenSource cancellation;

    private static bool started;

    private static readonly System.Threading.Lock startLock;

    private static QueueOptions queueOptions;

    private static readonly System.Threading.Lock queueLock;

    /// <summary>
    /// The token is checked only at the top of each pass, so a pass that is sleeping finishes its
    /// sleep before the loop ends.
    /// </summary>
    private static async void CacheSyncWorker()
    {
        isWorkerRunning = true;
        // Write times are stored as whole seconds since this epoch, e.g. one day after it gives
        // 86400.
        DateTime epoch = new DateTime(1970, 1, 1);

        while (!cancellation.Token.IsCancellationRequested)
        {
            // Downloaders picked out here are added to their category's downloaded count, and
            // their paths are kept for the check file.
            Dictionary<CacheCategory, List<BackgroundResourceDownloader>> finished = GroupDownloadersByType(activeDownloaders, 2, PendingDownloads);

            foreach (KeyValuePair<CacheCategory, List<BackgroundResourceDownloader>> pair in finished)
            {
                ModuleStaticData.GetDownloadedCount()[pair.Key] += pair.Value.Count;

                foreach (BackgroundResourceDownloader downloader in pair.Value)
                    completedFiles.Add(downloader._LocalFilePath);
            }

            finished.Clear();

            // The check file is loaded, updated and saved once per batch of 100 or more files
            // rather than once per file.
            if (completedFiles.Count >= 100)
            {
                GameCacheCheckSave checkSave = new GameCacheCheckSave(ModuleConstants.GameCacheCheckFile);
                checkSave.Load();

                foreach (string path in completedFiles)
                {
                    FileInfo file = new FileInfo(path);

                    // Files that have vanished since their download are left out of the check
                    // file.
                    if (file.Exists)
                    {
                        byte[] data = File.ReadAllBytes(file.FullName);
                        string md5 = Tools.ToMd5String(data);
                        // Stores the path, length, write time in epoch seconds and the MD5 of the
                        // whole contents; the file is read fully into memory to hash it.
                        checkSave.Set(path, (int)file.Length, Convert.ToUInt32((file.LastWriteTimeUtc - epoch).TotalSeconds), GameCacheCheckSave.HashType.MD5, md5);
                    }
                }

                checkSave.Save();
                completedFiles.Clear();
            }

            // A full rescan needs local data present, auto-download or local cache turned on, and
            // more than two hours since the last successful rescan.
            if (RuntimeState.CheckAllLocalDataExist() && (ModuleConfig.AutoDownloadCache || ModuleConfig.UseLocalCache) && (DateTime.Now - lastFullCheck).TotalHours > 2.0)
            {
                try
                {
                    // Refreshes the resource lists before they are compared with disk.
                    await TaskRunner.UpdateDownloadAllCacheJsonAsync();
                    await CacheLoader.UpdateDownloadAllCacheJsonAsync();

                    // previousSave holds what earlier passes verified; currentSave is started with
                    // New and gets only the entries confirmed in this pass.
                    GameCacheCheckSave previousSave = new GameCacheCheckSave(ModuleConstants.GameCacheCheckFile);
                    previousSave.Load();
                    GameCacheCheckSave currentSave = new GameCacheCheckSave(ModuleConstants.GameCacheCheckFile);
                    currentSave.New();

                    // With an empty list nothing is cleared or scanned, yet lastFullCheck still
                    // moves forward.
                    if (ModuleStaticData.GetGameCacheList().Count > 0)
                    {
                        using (DownloadLock.EnterScope())
                        {
                            // Pending work is dropped before the scan refills it.
                            PendingDownloads.Clear();
                        }

                        Dictionary<CacheCategory, long> readyCounts = new Dictionary<CacheCategory, long>();

                        foreach (CacheCategory category in ModuleStaticData.GetGameCacheList().Keys)
                        {
                            long readyCount = 0L;
                            List<DownloadResourceInfo> resources = ModuleStaticData.GetGameCacheList()[category].Values.ToList();

                            foreach (DownloadResourceInfo resource in resources)
                            {
                                // Optional resources count as ready with no file check and no
                                // download.
                                if (resource.IsOptional)
                                {
                                    readyCount++;
                                    continue;
                                }

                                bool valid = false;
                                // localPath uses the raw Md5 field and cachePath the same field
                                // after CacheLoader.TrimParam; when the two differ, a file at the
                                // old path is moved to the trimmed one.
                                string localPath = Path.Combine(ModuleConstants._localDataRoot, Tools.FormatLocalPath(resource.Md5, true));
                                string cachePath = Path.Combine(ModuleConstants._localDataRoot, Tools.FormatLocalPath(CacheLoader.TrimParam(resource.Md5), true));

                                // An entry already verified in the previous check file is trusted
                                // without rehashing and is carried into the new one.
                                if (previousSave.Check(cachePath, resource.Index, 0U, GameCacheCheckSave.HashType.MD5, resource.ETag))
                                {
                                    readyCount++;
                                    currentSave.Set(cachePath, resource.Index, resource.Size, GameCacheCheckSave.HashType.MD5, resource.ETag);
                                    continue;
                                }

                                if (localPath != cachePath)
                                {
                                    if (File.Exists(localPath))
                                    {
                                        string directory = Path.GetDirectoryName(cachePath);

                                        if (directory != null && !Directory.Exists(directory))
                                            Directory.CreateDirectory(directory);

                                        // Any file already at the target is removed first so the
                                        // move does not hit an existing destination; failures to
                                        // delete or move are ignored, and the existence check
                                        // below decides what follows.
                                        if (File.Exists(cachePath))
                                        {
                                            try
                                            {
                                                File.Delete(cachePath);
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        try
                                        {
                                            File.Move(localPath, cachePath);
                                        }
                                        catch
                                        {
                                        }

                                        // Removes the old folder if the move left it empty.
                                        Tools.DeleteEmptyDir(Path.GetDirectoryName(localPath));
                                    }

                                    localPath = cachePath;
                                }

                                if (File.Exists(localPath))
                                {
                                    FileInfo file = new FileInfo(localPath);

                                    // A file is valid only when its length equals the resource's
                                    // Index and its MD5 equals a non-empty ETag; with an empty
                                    // ETag, any existing file is deleted and fetched again.
                                    if (file.Length == resource.Index && !string.IsNullOrEmpty(resource.ETag))
                                    {
                                        string hash = Tools.ToMd5String(File.ReadAllBytes(file.FullName));

                                        if (hash == resource.ETag)
                                            valid = true;
                                    }

                                    if (valid)
                                    {
                                        readyCount++;
                                        currentSave.Set(localPath, (int)file.Length, Convert.ToUInt32((file.LastWriteTimeUtc - epoch).TotalSeconds), GameCacheCheckSave.HashType.MD5, resource.ETag);
                                    }
                                    else
                                    {
                                        // Invalid files are deleted so their download starts from
                                        // nothing.
                                        Tools.ExDeleteFile(file.FullName);
                                    }
                                }

                                // Missing or invalid files become pending. Add throws on a
                                // repeated Md5 within one category, and the surrounding catch
                                // turns that into a 10-second pause and another try on the next
                                // pass.
                                if (!valid)
                                {
                                    using (DownloadLock.EnterScope())
                                    {
                                        if (!PendingDownloads.ContainsKey(category))
                                            PendingDownloads[category] = new Dictionary<string, DownloadResourceInfo>();
                                        PendingDownloads[category].Add(resource.Md5, new DownloadResourceInfo
                                        {
                                            Md5 = resource.Md5,
                                            Index = resource.Index
                                        });
                                    }
                                }
                            }

                            readyCounts[category] = readyCount;
                        }

                        // Saved only after every category has been scanned.
                        currentSave.Save();

                        // The scan's totals overwrite the running counts that the per-pass
                        // increments above built up.
                        foreach (KeyValuePair<CacheCategory, long> pair in readyCounts)
                            ModuleStaticData.GetDownloadedCount()[pair.Key] = pair.Value;
                    }

                    lastFullCheck = DateTime.Now;
                }
                catch
                {
                    // lastFullCheck is left unchanged on failure, so the next pass tries the whole
                    // rescan again.
                    Thread.Sleep(10000);
                    continue;
                }
            }

            // Main items are queued before Extra items, so Main downloads start first; nothing is
            // queued while AutoDownloadCache is off.
            List<DownloadResourceInfo> queue = new List<DownloadResourceInfo>();

            if (ModuleConfig.AutoDownloadCache)
            {
                if (PendingDownloads.TryGetValue(CacheCategory.Main, out Dictionary<string, DownloadResourceInfo> mainItems) && mainItems.Count > 0)
                    queue.AddRange(mainItems.Values);

                if (ModuleConfig.AutoDownloadCache)
                {
                    if (PendingDownloads.TryGetValue(CacheCategory.Extra, out Dictionary<string, DownloadResourceInfo> extraItems) && extraItems.Count > 0)
                        queue.AddRange(extraItems.Values);
                }
            }

            if (queue.Count > 0)
            {
                int limit = maxThreadCount;

                // Queue options that still hold pending items override the default cap.
                if (HasQueueOptions() && GetQueueOptions().PendingItems.Count > 0)
                    limit = GetQueueOptions().MaxParallel;

                // The loop checks the count of activeDownloaders after each PushResourceTask to
                // stop at the limit; if the count is already at the limit, nothing is pushed this
                // pass.
                if (activeDownloaders.Count < limit)
                {
                    using (DownloadLock.EnterScope())
                    {
                        foreach (DownloadResourceInfo item in queue)
                        {
                            PushResourceTask(item);

                            if (activeDownloaders.Count >= limit)
                                break;
                        }
                    }
                }

                // After queuing, waits one second and then up to 30 more or until the signal. With
                // nothing queued, it idles 10 seconds when caching is fully off and 60 seconds
                // otherwise.
                Thread.Sleep(1000);
                downloadSignal.WaitOne(30000);
            }
            else if (!ModuleConfig.AutoDownloadCache && !ModuleConfig.UseLocalCache)
                Thread.Sleep(10000);
            else
                Thread.Sleep(60000);
        }
    }
}
