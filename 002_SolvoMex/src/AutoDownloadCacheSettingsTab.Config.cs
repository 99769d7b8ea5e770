using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Avalonia.Controls;
using Avalonia.Interactivity;
using SolvoMex.AppWindows;
using SolvoMex.Global;
using SolvoMex.Modules;
using SolvoMex.Modules.KanColle;
using SolvoMex.StableLib.Control;
using SolvoMex.StableLib.Helper;

sealed partial class AutoDownloadCacheSettingsTab
{
    void InitAccessConfigAutoDownloadCache() =>
        BindCheckBox(CheckBox_EnableAutoDownloadCache, ModuleConfig.ConfigName_AutoDownloadCache, () => ModuleConfig.AutoDownloadCache, AccessConfigAutoDownloadCache);

    /// <summary>
    /// The local cache box, and the button that empties the cache.
    /// </summary>
    void InitAccessConfigLocalCache()
    {
        BindCheckBox(CheckBox_EnableLocalCache, ModuleConfig.ConfigName_UseLocalCache, () => ModuleConfig.UseLocalCache, AccessConfigLocalCache);
        SetText(Button_DeleteLocalCache, "DeleteLocalCache");
        Button_DeleteLocalCache.Click += DeleteLocalCache;
    }

    void InitAccessConfigLocalHack_UseFullBook() =>
        BindCheckBox(CheckBox_LocalHack_UseFullBook, ModuleConfig.ConfigName_LocalHack_UseFullBook, () => ModuleConfig.LocalHack_UseFullBook, AccessUseFullBook);

    protected override bool UseGameScreen2x => ModuleConfig.UseGameScreen2x;

    protected override void UseGameScreen2xClick(object? sender, RoutedEventArgs e) => AccessConfigUseGameScreen2x(sender, e);

    string CacheDirectory => LocalCacheAndAvoidNetErrInfoBody.LocalResCacheDirectory;

    /// <summary>
    /// How many files of the resource list the cache holds.
    /// </summary>
    long FetchLocalCacheConfig() =>
        ModuleStaticData.GetDownloadResourceInfos().Count(x => File.Exists(Window_StaticResourceCrc32Checker.GetCachePath(CacheDirectory, x.Key, x.Value)));

    /// <summary>
    /// How many files the resource list holds.
    /// </summary>
    long UpdateLocalCacheConfig() => ModuleStaticData.GetDownloadResourceInfos().Count;

    Dictionary<string, DownloadResourceInfo> FetchCacheDetails() => new(ModuleStaticData.GetDownloadResourceInfos());

    /// <summary>
    /// After a check: deletes every file the check left to fetch again that is still there (one it
    /// could not read), so none of them is served.
    /// </summary>
    void DeleteAllCache(long CacheCount, Dictionary<string, DownloadResourceInfo> NeedDownloadResource)
    {
        foreach (var (key, info) in NeedDownloadResource)
            Tools.ExDeleteFile(Window_StaticResourceCrc32Checker.GetCachePath(CacheDirectory, key, info));
        RuntimeState.MainLog.Writer($"{ModuleConstants.ModuleKey} cache check: {CacheCount} good, {NeedDownloadResource.Count} to fetch again");
    }

    long NetErrorCounter() => Interlocked.Read(ref ModuleStaticData.NetErrorCount);

    /// <summary>
    /// Empties the cache folder once the user agrees.
    /// </summary>
    async void DeleteLocalCache(object? sender, RoutedEventArgs e)
    {
        var answer = await MessageBoxManager.Show(Window_Information.Current, Lang.Get("ConfirmDeleteLocalCache"), Lang.Get(Str.Kindness), MessageBoxButton.YesNo, MessageBoxImage.Question);
        if (answer != MessageBoxResult.Yes || !Directory.Exists(CacheDirectory)) return;
        foreach (var file in Directory.GetFiles(CacheDirectory, "*", SearchOption.AllDirectories)) Tools.ExDeleteFile(file);
        TimerTickRefreshUI();
    }
}
