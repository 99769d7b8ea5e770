using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using SolvoMex.AppWindows;
using SolvoMex.Global;
using SolvoMex.StableLib.Control;
using SolvoMex.StableLib.Helper;

internal sealed partial class Program
{
    /// <summary>
    /// One instance at a time: a second start ends at once.
    /// </summary>
    [STAThread]
    public static void Main(string[] args)
    {
        _appMutex = new Mutex(true, "SolvoMex_" + Environment.UserName, out var createdNew);
        if (!createdNew) return;
        AppDomain.CurrentDomain.UnhandledException += AppDomain_UnhandledException;
        BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
    }

    /// <summary>
    /// Each module's page and start work, by its ModulesStatus name; a module without a page
    /// still takes part in the proxy.
    /// </summary>
    private static readonly Dictionary<string, (Func<SolvoMex.Modules.ModuleInfomationTabPageBase>? CreatePage, Func<Task>? Start)> Modules = new()
    {
        ["KanColle"] = (() => new AutoDownloadCacheSettingsTab(), CacheHelper.ResourceInfoLoader),
        ["DmmAigis"] = (() => new CacheSettingsTabPage(), null),
        ["ShiroproRe"] = (() => new LocalCacheTabPage(), null),
        ["GranblueFantasy"] = (() => new RemoteCacheSettingsTab(), null),
    };

    /// <summary>
    /// Registers a module for every ModulesStatus entry that is not disabled.
    /// </summary>
    public static void RegisterModules()
    {
        RuntimeState.ServerProfiles.Clear();
        var status = SettingsProvider.GetModuleSettings();
        foreach (var (name, field) in SolvoMex.ModulesStatus.FieldMap)
        {
            if (field.FieldType != typeof(SolvoMex.ModuleStatus) || field.GetValue(status) is SolvoMex.ModuleStatus.Disable) continue;
            var (createPage, start) = Modules.GetValueOrDefault(name);
            RuntimeState.ServerProfiles[name] = new ResourceHandler(name, createPage, start);
        }
    }

    /// <summary>
    /// The work after init: the local proxy and LAN discovery start, each module starts, the
    /// update service starts when asked for, and the program is ready.
    /// </summary>
    public static async Task RunDefaultTask()
    {
        await StartLocalCache();
        SolvoMex.Lib.RemoteScanServer.Start();
        foreach (ResourceHandler module in RuntimeState.ServerProfiles.Values) module.Start();
        if (SettingsProvider.Config.AutoUpdate) BackgroundUpdateService.Start();
        RuntimeState.IsReady = true;
    }

    public static Task RequestExitApplication() => IntegratedShutDown();

    /// <summary>
    /// Restarts both listeners with the current settings.
    /// </summary>
    public static Task ApplyProxySettings() => StartLocalCache();

    /// <summary>
    /// On this platform the program leaves the hosts file alone, so there is nothing to put back.
    /// </summary>
    static void ResetHosts()
    {
    }

    /// <summary>
    /// Makes the cache's files writable again, so they can be swapped for others.
    /// </summary>
    public static Task UnlockStaticGameFilesCacheSwap() => Task.Run(() =>
    {
        var cache = Path.Combine(Predefine.DataDirectory, "Cache");
        if (!Directory.Exists(cache)) return;
        foreach (var file in Directory.EnumerateFiles(cache, "*", SearchOption.AllDirectories))
        {
            try { File.SetAttributes(file, FileAttributes.Normal); } catch { }
        }
    });

    /// <summary>
    /// True when the version given is newer than this program's.
    /// </summary>
    public static bool IsNewerVersion(string version) =>
        Version.TryParse(version, out var offered) && Version.TryParse(Predefine.SoftwareVersion, out var own) && offered > own;

    /// <summary>
    /// Tells the user when the maker offers a newer version, then exits.
    /// </summary>
    public static async Task CheckUpdates()
    {
        try
        {
            var latest = await ServerClient.GetLatestVersion();
            if (IsNewerVersion(latest))
                await MessageBoxManager.Show(Window_Information.Current, Lang.Format("NewVersionAvailable", latest), Lang.Get(Str.Kindness), MessageBoxButton.OK, MessageBoxImage.Information);
        }
        catch (Exception ex)
        {
            RuntimeState.MainLog.Writer(ex.ToString());
        }
        await IntegratedShutDown();
    }
}
