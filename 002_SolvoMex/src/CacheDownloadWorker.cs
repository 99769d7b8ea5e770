/*
 * Runs an endless background loop, until the _dispose token is cancelled, that keeps the local
 * game cache in step with the remote cache lists. Each pass first takes finished downloads grouped
 * by resource group, adds them to the downloaded counts and gathers their paths. Once 100 or more
 * paths have gathered, it writes their size, time and MD5 to the check file. At most every two
 * hours it refreshes the cache lists and rebuilds PendingResources by checking each entry against
 * the old check file and the disk. It then queues pending entries for the enabled groups up to a
 * downloader cap, and waits or idles. PendingResources is shared state and is changed under
 * SyncLock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SolvoMex.Global;
using SolvoMex.Lib;
using SolvoMex.Modules.DmmAigis;

internal sealed partial class CacheDownloadWorker
{
    private static bool enableDownloader = false;
    /// <summary>
    /// Read once when the type is first used; it is the default cap on running downloaders unless
    /// queue options with pending items override it.
    /// </summary>
    private static readonly int _maxParserCount = SettingsProvider.Get().DownloadCacheMaxThreadCount;
    /// <summary>
    /// Starts unsignalled; one Set releases a single WaitOne and resets on its own, so the loop
    /// wakes once per signal or after its 30-second timeout.
    /// </summary>
    private static readonly AutoResetEvent _lockDownloader = new(false);
    /// <summary>
    /// Downloaders now running; its Count is compared against the cap before and during pushing.
    /// </summary>
    private static readonly List<BackgroundResourceDownloader> _listDownloader = [];
    /// <summary>
    /// Starts at DateTime's default, so the first eligible pass sees a huge gap and refreshes at
    /// once.
    /// </summary>
    private static DateTime lastAutoDownloadCacheTime;

    // all env using file list cache
    private static readonly List<string> listGameCacheFile = [];

    /// <summary>
    /// 後台下载器将拉取的缓存列表
    /// </summary>
    public static Dictionary<ResourceGroup, Dictionary<string, DownloadResourceInfo>> PendingResources = [];

    /// <summary>
    /// Guards PendingResources while it is cleared, filled and read for pushing tasks.
    /// </summary>
    public static Lock SyncLock = new();

    private static Thread proAutoDownload = null;
    /// <summary>
    /// Cancelling this token ends the loop at its next check; a pass already running finishes or
    /// sleeps first.
    /// </summary>
    private static CancellationTokenSource _dispose = new();
    private static bool _queueBusy = false;
    private static readonly Lock _queueLock = new();
    private static QueueOptions _queueOptions = new();
    private static readonly Lock _pushLock = new();

    /// <summary>
    /// Control returns to the caller at the first await that does not finish synchronously; later
    /// work, including the blocking sleeps, runs on whichever thread resumes it.
    /// </summary>
    public static async void StartAutoDownloadCacheThread()
    {
        enableDownloader = true;
        while (!_dispose.Token.IsCancellationRequested)
        {
            var taskDic = GroupDownloadersByType(_listDownloader, 2, PendingResources);
            foreach (var pair in taskDic)
            {
                // Adds to the running totals; the refresh further down replaces these totals with
                // recounted values.
                ModuleStaticData.GetDownloadedCount()[pair.Key] += pair.Value.Count;
                foreach (var task in pair.Value)
                    listGameCacheFile.Add(task._LocalFilePath);
            }

            taskDic.Clear();

            // Batches check-file writes: 99 paths wait for a later pass, and at 100 the file is
            // loaded, updated for all of them and saved once.
            if (listGameCacheFile.Count >= 100)
            {
                var checkSave = new GameCacheCheckSave(ModuleConstants.GameCacheCheckFile);
                checkSave.Load();

                foreach (var path in listGameCacheFile)
                {
                    var fi = new FileInfo(path);
                    // A file that no longer exists is not recorded, but its path is still cleared
                    // with the rest.
                    if (!fi.Exists) continue;
                    var fileBytes = File.ReadAllBytes(fi.FullName);
                    var hash = Tools.ToMd5String(fileBytes);
                    // The time is stored as whole seconds since 1970-01-01 UTC; for example, 1.5
                    // days after that date gives 129600.
                    checkSave.Set(path, (int)fi.Length, Convert.ToUInt32((fi.LastWriteTimeUtc - new DateTime(1970, 1, 1)).TotalSeconds), GameCacheCheckSave.HashType.MD5, hash);
                }

                checkSave.Save();
                listGameCacheFile.Clear();
            }

            // Refresh runs only when all local data exists, any auto-download or local-cache
            // option is on, and over two hours have passed; with the last refresh at 10:00, a pass
            // at 11:59 skips and one at 12:01 runs.
            if ((RuntimeState.CheckAllLocalDataExist() && (ModuleConfig.AutoDownloadCache_R18PC || ModuleConfig.AutoDownloadCache_AllPC || ModuleConfig.AutoDownloadCache_R18Mobile || ModuleConfig.AutoDownloadCache_AllMobile || ModuleConfig.UseLocalCache)) && (DateTime.Now - lastAutoDownloadCacheTime).TotalHours > 2)
            {
                try
                {
                    // The lists are refreshed first so GetGameCacheList below reads the new
                    // entries.
                    await GameCacheListUpdater.UpdateDownloadAllCacheJsonAsync();
                    await ResourceCacheLoader.UpdateDownloadAllCacheJsonAsync();
                    var previousSave = new GameCacheCheckSave(ModuleConstants.GameCacheCheckFile);
                    previousSave.Load();

                    // currentSave starts empty and collects only entries confirmed in this pass.
                    // Saving it replaces the old check list, which drops records for files no
                    // longer listed.
                    var currentSave = new GameCacheCheckSave(ModuleConstants.GameCacheCheckFile);
                    currentSave.New();
                    // With an empty list nothing is saved and counts stay as they are, yet the
                    // refresh time below is still updated, so the next try waits two hours.
                    if (ModuleStaticData.GetGameCacheList().Count > 0)
                    {
                        lock (SyncLock)
                        {
                            PendingResources.Clear();
                        }

                        var dicDownloadedCount = new Dictionary<ResourceGroup, long>();
                        foreach (ResourceGroup type in ModuleStaticData.GetGameCacheList().Keys)
                        {
                            var nAmount = 0L;
                            var taskList = ModuleStaticData.GetGameCacheList()[type].Values.ToList();
                            foreach (var task in taskList)
                            {
                                // Optional entries count as done with no file check and are never
                                // queued.
                                if (task.IsOptional)
                                {
                                    nAmount++;
                                    continue;
                                }

                                var exist = false;
                                var savePath = Path.Combine(ModuleConstants._localDataRoot, Tools.FormatLocalPath(task.Md5, true));
                                // 转为副文件名格式

                                var saveUriPath = Path.Combine(ModuleConstants._localDataRoot, Tools.FormatLocalPath(ResourceCacheLoader.TrimParam(task.Md5), true));
                                // A match with the previous record counts the entry as present and
                                // carries it into currentSave without reading the file.
                                if (previousSave.Check(saveUriPath, task.Index, 0, GameCacheCheckSave.HashType.MD5, task.ETag))
                                {
                                    nAmount++;
                                    currentSave.Set(saveUriPath, task.Index, task.Size, GameCacheCheckSave.HashType.MD5, task.ETag);
                                    continue;
                                }

                                // 下载的存储路径和校验路径不同
                                if (savePath != saveUriPath)
                                {
                                    // A file under the download path is moved to the check path,
                                    // replacing any file there; failed deletes or moves are
                                    // ignored and the old folder is removed if empty.
                                    if (File.Exists(savePath))
                                    {
                                        var tmpPath = Path.GetDirectoryName(saveUriPath);
                                        if (tmpPath != null && !Directory.Exists(tmpPath))
                                            Directory.CreateDirectory(tmpPath);
                                        if (File.Exists(saveUriPath)) { try { File.Delete(saveUriPath); } catch { } }
                                        try { File.Move(savePath, saveUriPath); } catch { }
                                        Tools.DeleteEmptyDir(Path.GetDirectoryName(savePath));
                                    }
                                    else
                                    {
                                        // Otherwise a file of the same name in the 分割補完 folder
                                        // under the data root is moved into place.
                                        var alterPath = Path.Combine(
                                            ModuleConstants._localDataRoot,
                                            "分割補完",
                                            Path.GetFileName(saveUriPath)
                                        );
                                        if (File.Exists(alterPath))
                                        {
                                            var tmpPath = Path.GetDirectoryName(saveUriPath);
                                            if (tmpPath != null && !Directory.Exists(tmpPath))
                                                Directory.CreateDirectory(tmpPath);
                                            if (File.Exists(saveUriPath)) { try { File.Delete(saveUriPath); } catch { } }
                                            try { File.Move(alterPath, saveUriPath); } catch { }
                                        }
                                    }

                                    // From here on the file is checked at the check path, whether
                                    // or not a move succeeded.
                                    savePath = saveUriPath;
                                }

                                if (File.Exists(savePath))
                                {
                                    var file = new FileInfo(savePath);
                                    // A file counts as present only if its length equals Index and
                                    // its MD5 equals ETag; with an empty ETag it never does, so it
                                    // is deleted and queued again.
                                    if (file.Length == task.Index)
                                    {
                                        if (!string.IsNullOrEmpty(task.ETag))
                                        {
                                            var fileHas = Tools.ToMd5String(File.ReadAllBytes(file.FullName));
                                            if (fileHas == task.ETag)
                                            {
                                                exist = true;
                                            }
                                        }
                                    }

                                    if (exist)
                                    {
                                        nAmount++;
                                        currentSave.Set(savePath, (int)file.Length, Convert.ToUInt32((file.LastWriteTimeUtc - new DateTime(1970, 1, 1)).TotalSeconds), GameCacheCheckSave.HashType.MD5, task.ETag);
                                    }
                                    else
                                    {
                                        // A mismatched file is removed before the entry is queued
                                        // for download.
                                        Tools.ExDeleteFile(file.FullName);
                                    }
                                }

                                if (!exist)
                                {
                                    lock (SyncLock)
                                    {
                                        if (!PendingResources.ContainsKey(type))
                                            PendingResources[type] = new Dictionary<string, DownloadResourceInfo>();
                                        // Add throws if two entries in one group share an Md5; the
                                        // catch below then sleeps and retries the whole refresh on
                                        // the next pass.
                                        PendingResources[type].Add(task.Md5, new DownloadResourceInfo
                                        {
                                            Md5 = task.Md5,
                                            Index = task.Index
                                        });
                                    }
                                }
                            }

                            dicDownloadedCount[type] = nAmount;
                        }

                        // 保存校验列表
                        currentSave.Save();

                        foreach (var env in dicDownloadedCount)
                        {
                            // Replaces the totals with this recount instead of adding to them.
                            ModuleStaticData.GetDownloadedCount()[env.Key] = env.Value;
                        }
                    }

                    lastAutoDownloadCacheTime = DateTime.Now;
                    previousSave = null;
                    currentSave = null;
                }
                catch
                {
                    // ignored
                    Thread.Sleep(10000);
                    // Any failure in the refresh waits 10 seconds and restarts the loop; the
                    // refresh time is not updated, so the refresh is tried again on the next pass.
                    continue;
                }
            }

            var needTmpList = new List<DownloadResourceInfo>();
            if (ModuleConfig.AutoDownloadCache_R18PC || ModuleConfig.AutoDownloadCache_AllPC ||
                ModuleConfig.AutoDownloadCache_R18Mobile || ModuleConfig.AutoDownloadCache_AllMobile)
            {
                // 自动缓存下载
                if (PendingResources.TryGetValue(ResourceGroup.DmmPC_ob, out var dicDmmPCOb))
                    if (dicDmmPCOb.Count > 0) needTmpList.AddRange(dicDmmPCOb.Values);
                // DmmPC_ob entries are taken whenever any auto-download flag is on; each other
                // group only when its own flag is set. UseLocalCache alone queues nothing.
                if (ModuleConfig.AutoDownloadCache_R18PC)
                {
                    if (PendingResources.TryGetValue(ResourceGroup.DmmPC_r18, out var dicDmmPCR18))
                        if (dicDmmPCR18.Count > 0) needTmpList.AddRange(dicDmmPCR18.Values);
                }

                if (ModuleConfig.AutoDownloadCache_AllPC)
                {
                    if (PendingResources.TryGetValue(ResourceGroup.DmmPC_all, out var dicDmmPCAll))
                        if (dicDmmPCAll.Count > 0) needTmpList.AddRange(dicDmmPCAll.Values);
                }

                if (ModuleConfig.AutoDownloadCache_R18Mobile)
                {
                    if (PendingResources.TryGetValue(ResourceGroup.DmmMobile_r18, out var dicDmmMobileR18))
                        if (dicDmmMobileR18.Count > 0) needTmpList.AddRange(dicDmmMobileR18.Values);
                }

                if (ModuleConfig.AutoDownloadCache_AllMobile)
                {
                    if (PendingResources.TryGetValue(ResourceGroup.DmmMobile_all, out var dicDmmMobileAll))
                        if (dicDmmMobileAll.Count > 0) needTmpList.AddRange(dicDmmMobileAll.Values);
                }
            }


            if (needTmpList.Count > 0)
            {
                // For example, a cap of 4 from settings becomes 2 when queue options with pending
                // items set MaxParallel to 2.
                var parserCount = _maxParserCount;
                if (HasQueueOptions() && GetQueueOptions().PendingItems.Count > 0)
                    parserCount = GetQueueOptions().MaxParallel;

                // Tasks are pushed in list order, and after each push the loop stops once
                // _listDownloader.Count reaches the cap.
                if (_listDownloader.Count < parserCount)
                {
                    lock (SyncLock)
                    {
                        foreach (var task in needTmpList)
                        {
                            PushResourceTask(task);
                            if (_listDownloader.Count >= parserCount)
                                break;
                        }
                    }
                }

                Thread.Sleep(1000); // 留点时间最后检查一下
                _lockDownloader.WaitOne(30000); // wait for one download finish or timeout
            }
            else
            {
                // Sleeps 10 seconds when every option is off; otherwise all caches are downloaded
                // and it waits 60 seconds.
                if (!ModuleConfig.AutoDownloadCache_R18PC && !ModuleConfig.AutoDownloadCache_AllPC && !ModuleConfig.AutoDownloadCache_R18Mobile && !ModuleConfig.AutoDownloadCache_AllMobile && !ModuleConfig.UseLocalCache)
                    Thread.Sleep(10000); // 不更新时空转
                else
                    Thread.Sleep(60000); // 缓存已全部下载
            }
        }
    }
}
