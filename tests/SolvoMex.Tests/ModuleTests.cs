using System.Security.Cryptography;
using System.Text.Json.Nodes;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using SolvoMex.AppWindows;
using SolvoMex.Global;
using SolvoMex.Lib;
using SolvoMex.Modules;
using SolvoMex.StableLib.Lib;
using Xunit;
using static SolvoMex.Lib.GameCacheCheckSave;
using KanColle = SolvoMex.Modules.KanColle;

namespace SolvoMex.Tests;

public class ModuleTests
{
    [Fact]
    public async Task EveryModuleThatIsNotDisabledIsRegistered()
    {
        await TestEnvironment.ResetAsync();
        SettingsProvider.GetModuleSettings().KanColle = ModuleStatus.Enable;
        // DmmAigis is disabled here, so it must be absent from the keys below.
        SettingsProvider.GetModuleSettings().DmmAigis = ModuleStatus.Disable;

        Program.RegisterModules();

        // Assert.Equal compares the key sequence, so registration order is part of what this
        // checks.
        Assert.Equal(["KanColle", "ToukenRanbu", "FlowerKnightGirls", "GranblueFantasy", "ShiroproRe"], RuntimeState.ServerProfiles.Keys);
    }

    /// <summary>
    /// Each AddTopLinePanel starts a row of the body below the module's name; AddControl and the
    /// 2x box land in the current row.
    /// </summary>
    [AvaloniaFact]
    public void PageRowsStackInTheBodyInTheOrderTheyAreAdded()
    {
        var page = new CacheSettingsTabPage();
        var rows = page.Body.FindControl<DockPanel>("DockPanel_Main")!.Children;

        Assert.Equal(page.ModuleName, ((TextBlock)rows[0]).Text);
        Assert.IsType<UserControl_LocalCacheAndAvoidNetErrInfoBody>(((Grid)rows[1]).Children.Single());
        // Pins the control count of each later row. Adding a control to any row breaks this.
        Assert.Equal([5, 4, 1, 0], rows.Skip(2).Select(x => ((Panel)x).Children.Count));
        Assert.Equal(SolvoMex.StableLib.Helper.Lang.Get("UseGameScreen2x"), ((CheckBox)((Panel)rows[2]).Children[4]).Content);
    }

    /// <summary>
    /// A click on a page's box saves the module's config and sends the change to SocketHub's
    /// clients, on every page.
    /// </summary>
    [AvaloniaFact]
    public async Task EachPagesBoxSavesItsModuleConfigAndSendsTheChange()
    {
        await TestEnvironment.ResetAsync();
        using var client = await TestEnvironment.HubClientAsync();

        async Task<string> Click(ModuleInfomationTabPageBase page, string text)
        {
            var box = page.Body.GetLogicalDescendants().OfType<CheckBox>().First(x => (string)x.Content == SolvoMex.StableLib.Helper.Lang.Get(text));
            // Setting IsChecked raises no Click, so the routed Click is raised by hand to run the
            // page's handler.
            box.IsChecked = !box.IsChecked;
            box.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            // Reads the next hub message, so each click must send exactly one.
            return await TestEnvironment.ReceiveAsync(client);
        }
        JsonNode Saved(string module) => JsonNode.Parse(File.ReadAllText(ModuleConfigRegistry.GetConfigPath("SolvoMex.Modules." + module)))!;

        // Each expected value is the negation of the current one, so the test holds whatever state
        // was saved before.
        var kanColle = !KanColle.ModuleConfig.AutoDownloadCache;
        Assert.Equal($"{{\"module\":\"KanColle\",\"config\":{{\"AutoDownloadCache\":{kanColle.ToString().ToLower()}}}}}", await Click(new AutoDownloadCacheSettingsTab(), "AutoDownloadCache"));
        Assert.Equal(kanColle, (bool)Saved("KanColle")["AutoDownloadCache"]!);

        var aigis = !Modules.DmmAigis.ModuleConfig.TranslateCn;
        Assert.Contains("\"module\":\"DmmAigis\"", await Click(new CacheSettingsTabPage(), "TranslateCn"));
        Assert.Equal(aigis, (bool)Saved("DmmAigis")["TranslateCn"]!);

        var shiro = !Modules.ShiroproRe.ModuleConfig.UseGameScreen2x;
        Assert.Contains("\"module\":\"ShiroproRe\"", await Click(new LocalCacheTabPage(), "UseGameScreen2x"));
        Assert.Equal(shiro, (bool)Saved("ShiroproRe")["UseGameScreen2x"]!);

        var granblue = !Modules.GranblueFantasy.ModuleConfig.UseRemoteCache;
        // The message names the value arg0 rather than UseRemoteCache, while the saved file keeps
        // the property name.
        Assert.Equal($"{{\"module\":\"GranblueFantasy\",\"config\":{{\"arg0\":{granblue.ToString().ToLower()}}}}}", await Click(new RemoteCacheSettingsTab(), "UseRemoteCache"));
        Assert.Equal(granblue, (bool)Saved("GranblueFantasy")["UseRemoteCache"]!);
    }

    [Fact]
    public void RegisterLoadsTheSavedValuesOverTheDefaults()
    {
        const string ns = "SolvoMex.Modules.GranblueFantasy";
        Modules.GranblueFantasy.ModuleConfig.UseRemoteCache = true;
        ModuleConfigRegistry.Save(ns);
        // Set back to false in memory, so only a load from the file can give true again.
        Modules.GranblueFantasy.ModuleConfig.UseRemoteCache = false;

        ModuleConfigRegistry.Register(ns);

        Assert.True(Modules.GranblueFantasy.ModuleConfig.UseRemoteCache);
    }

    /// <summary>
    /// The cache panel waits until the program is ready and while there is no total, then shows
    /// the cached share of the KanColle resource list.
    /// </summary>
    [AvaloniaFact]
    public async Task CachePanelShowsWaitingTextsThenTheCachedShare()
    {
        await TestEnvironment.ResetAsync();
        var panel = new UserControl_LocalCacheAndAvoidNetErrInfoBody();
        // The callbacks give no usable total, so once ready the panel shows the waiting text and
        // keeps the check button off.
        panel.EnableLocalCache("dir", "save", () => 0, () => -1, () => [], (_, _) => { });
        var value = panel.TextBlock_LocalCacheProgressValue;

        RuntimeState.IsReady = false;
        panel.TimerTickRefreshUI();
        Assert.Equal(SolvoMex.StableLib.Helper.Lang.Get("wait"), value.Text);

        RuntimeState.IsReady = true;
        panel.TimerTickRefreshUI();
        Assert.Equal(SolvoMex.StableLib.Helper.Lang.Get("waiting_wait"), value.Text);
        Assert.False(panel.Button_CheckGameCacheCrc32.IsEnabled);

        var resources = KanColle.ModuleStaticData.GetDownloadResourceInfos();
        resources.Clear();
        var page = new AutoDownloadCacheSettingsTab();
        var cache = Path.Combine(KanColle.ModuleConstants.CacheRoot, page.MemoFilename);
        Directory.CreateDirectory(cache);
        foreach (var name in new[] { "a", "b", "c" }) resources[name] = new DownloadResourceInfo();
        File.WriteAllText(Path.Combine(cache, "a"), "a");
        var pagePanel = page.Body.GetLogicalDescendants().OfType<UserControl_LocalCacheAndAvoidNetErrInfoBody>().Single();

        page.TimerTickRefreshUI();

        // One of three listed resources is on disk: 1 / 3 = 0.3333, shown as "33.33%".
        Assert.Equal("33.33%", pagePanel.TextBlock_LocalCacheProgressValue.Text);
        Assert.Equal("0", pagePanel.TextBlock_AvoidNetErrCountValue.Text);
        Assert.True(pagePanel.Button_CheckGameCacheCrc32.IsEnabled);
        // The resource list is shared static state. Clearing it keeps these entries out of other
        // tests.
        resources.Clear();
    }

    /// <summary>
    /// For each hash type a good file counts, a bad one is deleted and, like a missing one, left to
    /// fetch again; excluded paths are skipped, and the results are kept for the next check.
    /// </summary>
    [Fact]
    public void CheckerSortsGoodBadAndMissingFilesForEachHashType()
    {
        foreach (var type in new[] { HashType.MD5, HashType.CRC32 })
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var good = "good content"u8.ToArray();
            File.WriteAllBytes(Path.Combine(folder, "good"), good);
            File.WriteAllText(Path.Combine(folder, "bad"), "bad content");
            File.WriteAllText(Path.Combine(folder, "skip.tmp"), "excluded");
            ICRC crc = new Crc32();
            crc.Crc(good);
            var map = new Dictionary<string, DownloadResourceInfo>
            {
                ["good"] = new() { Md5 = Convert.ToHexString(MD5.HashData(good)), Crc32 = (uint)crc.Value, Size = (uint)good.Length },
                ["bad"] = new() { Md5 = Convert.ToHexString(MD5.HashData(good)), Crc32 = (uint)crc.Value },
                ["missing"] = new(),
                ["skip.tmp"] = new(),
            };
            var save = Path.Combine(folder, "save", "check.json");

            // [".tmp"] excludes skip.tmp, so it is neither counted, deleted nor queued.
            var (count, needDownload) = Window_StaticResourceCrc32Checker.Check(folder, map, save, null, [".tmp"], type, null, CancellationToken.None);

            Assert.Equal(1, count);
            // Only good counts. bad fails its hash and missing has no file, so both are queued.
            Assert.Equal(["bad", "missing"], needDownload.Keys.Order());
            Assert.False(File.Exists(Path.Combine(folder, "bad")));
            Assert.True(File.Exists(Path.Combine(folder, "skip.tmp")));
            var file = new FileInfo(Path.Combine(folder, "good"));
            // The save keeps MD5 as lowercase hex and CRC32 as a decimal number, with size and
            // write time in whole Unix seconds.
            var expected = type == HashType.MD5 ? Convert.ToHexStringLower(MD5.HashData(good)) : crc.Value.ToString();
            Assert.True(new GameCacheCheckSave(save).Check(file.FullName, good.Length, (uint)(file.LastWriteTimeUtc - DateTime.UnixEpoch).TotalSeconds, type, expected));
        }
    }

    [Fact]
    public void CheckSaveRoundTripsItsRecords()
    {
        var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "sub", "save.json");
        var save = new GameCacheCheckSave(path);
        save.Set("a", 10, 1700000000, HashType.MD5, "abc");
        save.Save();

        var loaded = new GameCacheCheckSave(path);

        Assert.True(loaded.Check("a", 10, 1700000000, HashType.MD5, "abc"));
        // Size, hash type and path each take part in the match: changing any one of them fails it.
        Assert.False(loaded.Check("a", 11, 1700000000, HashType.MD5, "abc"));
        Assert.False(loaded.Check("a", 10, 1700000000, HashType.CRC32, "abc"));
        Assert.False(loaded.Check("b", 10, 1700000000, HashType.MD5, "abc"));
    }

    /// <summary>
    /// The checker window runs the check in the background and hands the result to the panel's
    /// callback when it closes.
    /// </summary>
    [AvaloniaFact]
    public async Task CheckerWindowReportsItsResultToTheCallback()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        (bool Complete, long Count, int Need)? result = null;

        Window_StaticResourceCrc32Checker.RunNew(folder, new() { ["missing"] = new() }, Path.Combine(folder, "save.json"),
            (complete, count, need) => result = (complete, count, need.Count), null, null, HashType.MD5);

        // The check runs off the test thread, so the test polls until the callback has run.
        await StartTests.WaitUntil(() => result.HasValue);
        Assert.Equal((true, 0L, 1), result);
    }

    [Fact]
    public async Task ResourceListLoaderFillsKanCollesResourcesFromTheManifest()
    {
        await TestEnvironment.ResetAsync();
        KanColle.ModuleStaticData.GetDownloadResourceInfos().Clear();

        await CacheHelper.ResourceInfoLoader();
        // A second load must leave three entries, not add them again.
        await CacheHelper.ResourceInfoLoader();

        var resources = KanColle.ModuleStaticData.GetDownloadResourceInfos();
        Assert.Equal(3, resources.Count);
        // Resources are keyed by the lowercase hex MD5 of their content. This 22-byte file is
        // first, at index 0.
        var first = resources[Convert.ToHexStringLower(MD5.HashData("stand-in resource one\n"u8.ToArray()))];
        Assert.Equal(22u, first.Size);
        Assert.Equal(0, first.Index);
        resources.Clear();

        // A file the server does not have is a failure the caller sees.
        await Assert.ThrowsAsync<Exception>(() => CacheHelper.DownloadStreamFetcher("kancolle", "missing.png"));
    }

    [AvaloniaFact]
    public void ShipListShowsEveryShipAndFiltersByName()
    {
        KanColle.ModuleStaticData.ShipInfo[1] = new() { shipId = 1, shipNameJP = "ながと", shipType = "戦艦", shipClass = "長門型" };
        KanColle.ModuleStaticData.ShipInfo[2] = new() { shipId = 2, shipNameJP = "むつ", shipType = "戦艦", shipClass = "長門型" };
        var window = new KanColle.Window_ShipList();
        window.Show();
        var grid = window.FindControl<DataGrid>("DataGrid_ShipList")!;
        var filter = window.FindControl<TextBox>("TextBox_Filter")!;
        Assert.Equal(2, grid.ItemsSource!.Cast<object>().Count());

        // Katakana ナガト finds hiragana ながと, so the filter does not tell the kana scripts apart.
        filter.Text = "ナガト";
        // Runs the filter's queued update before the grid is read.
        Dispatcher.UIThread.RunJobs();
        Assert.Equal([1], grid.ItemsSource!.Cast<KanColle.KanColleShipInformation>().Select(x => x.shipId));

        filter.Text = string.Empty;
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(2, grid.ItemsSource!.Cast<object>().Count());
        // ShipInfo is shared static state, so it is emptied for later tests.
        KanColle.ModuleStaticData.ShipInfo.Clear();
    }
}
