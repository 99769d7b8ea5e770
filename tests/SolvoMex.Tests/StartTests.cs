extern alias maker;
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using SolvoMex.AppWindows;
using SolvoMex.Global;
using SolvoMex.Lib;
using SolvoMex.StableLib.Helper;
using Xunit;

namespace SolvoMex.Tests;

public class StartTests
{
    [Fact]
    public async Task SettingsAreSavedAndReadBack()
    {
        await TestEnvironment.ResetAsync();
        SettingsProvider.Config.NetworkLine = "osaka";
        SettingsProvider.Config.ModulesStatus.DmmAigis = ModuleStatus.Disable;
        SettingsProvider.Save();

        // Dropping the in-memory settings makes the asserts below read what Save wrote to disk,
        // not the object edited above.
        TestEnvironment.ForgetSettings();

        Assert.Equal("osaka", SettingsProvider.Config.NetworkLine);
        Assert.Equal(ModuleStatus.Disable, SettingsProvider.GetModuleSettings().DmmAigis);
        // A module that was never set reads back as Undefined, not as Disable.
        Assert.Equal(ModuleStatus.Undefined, SettingsProvider.GetModuleSettings().KanColle);
    }

    [Fact]
    public void LanguageLookupGivesTheTextThePipeFormPartOrTheKey()
    {
        Lang.SetLanguage("en_US");
        Assert.Equal("Exit", Lang.Get("Info_Exit"));
        Assert.Equal("English part", Lang.Get("zh_CN|中文部分|en_US|English part"));
        Assert.Equal("No_Such_Key", Lang.Get("No_Such_Key"));
        Lang.SetLanguage("zh_CN");
        Assert.Equal("中文部分", Lang.Get("zh_CN|中文部分|en_US|English part"));
        Assert.Equal("已避免网络错误", Lang.Get("AvoidNetErrCount"));
    }

    [Fact]
    public async Task TooOldVersionThrowsWithTheServersMessage()
    {
        // A second server that reports "99.0"; `await using` disposes it when the test ends.
        await using var old = await maker::MakerServer.MakerServerApp.StartAsync(0, 0, Path.Combine(AppContext.BaseDirectory, "data.json"), "99.0");
        // ResetAsync points ApiServer at the shared server, so the override to the old one has to
        // come after it.
        await TestEnvironment.ResetAsync();
        SettingsProvider.Config.ApiServer = old.ApiBase;

        var error = await Assert.ThrowsAsync<VersionTooOldException>(() => ServerClient.PreInitializeAppearance(CancellationToken.None));

        Assert.Contains("99.0", error.Message);
    }

    /// <summary>
    /// The start as the program runs it: the pre-init window closes once the area is in, then the
    /// init window fills the host lists and the lines and hands them to the main window's list.
    /// </summary>
    [AvaloniaFact]
    public async Task PreInitAndInitWindowsFillTheMainWindowsLineList()
    {
        await TestEnvironment.ResetAsync();
        // Both flags are cleared so the asserts below show that the windows set them.
        RuntimeState.IsPreInitialized = false;
        RuntimeState.IsInitialized = false;

        var preInit = new Window_Initialize(true);
        preInit.Show();
        await WaitUntil(() => !preInit.IsVisible);
        Assert.True(RuntimeState.IsPreInitialized);
        Assert.Equal("CN", RuntimeState.AppearedLanguage);

        var init = new Window_Initialize();
        init.Show();
        await WaitUntil(() => !init.IsVisible);
        Assert.True(RuntimeState.IsInitialized);
        Assert.Contains("game.example", Global.HostConstants.Hosts_NeedJP);

        var lines = Window_Information.Current.FindControl<ComboBox>("ComboBox_ProxyLineList")!;
        Assert.Equal(["Tokyo", "Osaka", "Unreachable"], lines.Items.Cast<ProxyLineInfo>().Select(x => x.Name));
        Assert.Equal("Tokyo", ((ProxyLineInfo)lines.SelectedItem!).Name);

        // The main window's refresh thread must not keep the process alive once it exits.
        Window_Information.Current.Show();
        // Thread_RefreshUI is private and is read by name; renaming it makes GetField return null
        // and this line throw.
        Thread? Refresh() => (Thread?)typeof(Window_Information).GetField("Thread_RefreshUI", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(Window_Information.Current);
        // The thread appears some time after Show, so it is polled rather than read once.
        await WaitUntil(() => Refresh() != null);
        Assert.True(Refresh()!.IsBackground);
        Window_Information.Current.Hide();
    }

    /// <summary>
    /// Each turn drains the UI dispatcher's queue, so work posted to the UI thread keeps moving
    /// while the test waits. Fails with "timed out" after the given seconds, 20 by default.
    /// </summary>
    internal static async Task WaitUntil(Func<bool> done, int seconds = 20)
    {
        var until = DateTime.Now.AddSeconds(seconds);
        while (!done())
        {
            Assert.True(DateTime.Now < until, "timed out");
            Dispatcher.UIThread.RunJobs();
            await Task.Delay(50);
        }
    }
}
