using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using SolvoMex.AppWindows;
using SolvoMex.Lib;
using SolvoMex.StableLib.Helper;
using Xunit;

namespace SolvoMex.Tests;

public class WindowTests
{
    [Fact]
    public async Task SignInFollowsTheStandInsAnswer()
    {
        var stand = await TestEnvironment.ResetAsync();

        // An empty password is refused with a message and leaves no login behind.
        var refused = await Assert.ThrowsAsync<MyErrorMessageException>(() => ServerClient.SignIn("someone", string.Empty));
        Assert.NotEmpty(refused.Message);
        Assert.False(RuntimeState.HasLogedIn());

        await ServerClient.SignIn("someone", "secret");
        Assert.True(RuntimeState.HasLogedIn());
        Assert.Equal("someone", RuntimeState.GetUserName());
        Assert.False(RuntimeState.GetIsVIP());
        Assert.False(RuntimeState.HasFullAccess());

        // Only the server's answer changes here, so the second SignIn shows that VIP and full
        // access are taken from the sign-in reply.
        stand.SetPaid("someone");
        await ServerClient.SignIn("someone", "secret");
        Assert.True(RuntimeState.GetIsVIP());
        Assert.True(RuntimeState.HasFullAccess());
    }

    [AvaloniaFact]
    public async Task TheSavedLineIsChosenAtStartAndTheFirstWithoutOne()
    {
        await TestEnvironment.ResetAsync();
        await TestEnvironment.InitializeAsync();
        ProxyLineInfo Chosen()
        {
            // A new window on each call, so each one reads the NetworkLine set just before it.
            var main = new Window_Information();
            var watch = Stopwatch.StartNew();
            main.InitializeComplete();
            // InitializeComplete must return within a second; saving the chosen line may not hold
            // it up.
            Assert.True(watch.ElapsedMilliseconds < 1000, "the window was held while the line was saved");
            return (ProxyLineInfo)main.FindControl<ComboBox>("ComboBox_ProxyLineList")!.SelectedItem!;
        }

        SettingsProvider.Config.NetworkLine = "osaka";
        Assert.Equal("Osaka", Chosen().Name);

        SettingsProvider.Config.NetworkLine = string.Empty;
        // With no saved line, the first one is chosen. The save happens later and under the
        // lowercase key, so the test waits for "tokyo".
        Assert.Equal("Tokyo", Chosen().Name);
        await StartTests.WaitUntil(() => SettingsProvider.Config.NetworkLine == "tokyo");
    }

    [Fact]
    public async Task LineTestTimesAReachableLineAndReportsAnUnreachableOne()
    {
        await TestEnvironment.ResetAsync();
        await TestEnvironment.InitializeAsync();
        var lines = ProxyLineRegistry.GetProxyLineInfos();

        // TestLine returns a value for a reachable line and null for one it cannot reach.
        Assert.NotNull(await Window_ProxyLinesTest.TestLine(lines.Single(x => x.Name == "Tokyo")));
        Assert.Null(await Window_ProxyLinesTest.TestLine(lines.Single(x => x.Name == "Unreachable")));
    }

    [Fact]
    public void AnUpdateIsOfferedOnlyForANewerVersion()
    {
        Assert.True(Program.IsNewerVersion("1.0.1"));
        Assert.True(Program.IsNewerVersion("2.0"));
        // An equal, an older and an unparsable version all give false.
        Assert.False(Program.IsNewerVersion("1.0.0"));
        Assert.False(Program.IsNewerVersion("0.9.9"));
        Assert.False(Program.IsNewerVersion("not a version"));
    }

    [Fact]
    public async Task ShutdownStopsBothListeners()
    {
        await TestEnvironment.ResetAsync();
        await Program.ApplyProxySettings();
        var port = SettingsProvider.Config.LocalProxyPort;
        // Checked first, so the null after the stop shows that the stop cleared it.
        Assert.NotNull(RuntimeState.GoLocalCacheMitmManager);

        // StopMitmServers is private and is called by name; the Task it returns is awaited.
        await (Task)typeof(Program).GetMethod("StopMitmServers", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null)!;

        Assert.Null(RuntimeState.GoLocalCacheMitmManager);
        Assert.Null(RuntimeState.TokenizationMitmManager);
        using var client = new TcpClient();
        // A refused connect shows that nothing listens on the old port any more.
        await Assert.ThrowsAnyAsync<SocketException>(() => client.ConnectAsync(IPAddress.Loopback, port));
    }

    private static T Control<T>(Window window, string name) where T : Control => window.FindControl<T>(name)!;

    private static void PressEnter(TextBox box)
    {
        // KeyDown and then KeyUp, as a real press sends them, so the box reacts whichever of the
        // two it handles.
        box.RaiseEvent(new KeyEventArgs { RoutedEvent = InputElement.KeyDownEvent, Key = Key.Enter });
        box.RaiseEvent(new KeyEventArgs { RoutedEvent = InputElement.KeyUpEvent, Key = Key.Enter });
    }

    /// <summary>
    /// Enter takes 1 to 65535 only; anything else leaves the port and the edit box as they were. A
    /// new port restarts both listeners, the entry on it.
    /// </summary>
    [AvaloniaFact]
    public async Task PortChangeTakesOneTo65535AndRestartsTheListenersOnIt()
    {
        await TestEnvironment.ResetAsync();
        await Program.ApplyProxySettings();
        var options = Window_GlobalOptions.Current;
        options.Show();
        var oldPort = SettingsProvider.Config.LocalProxyPort;
        var box = Control<TextBox>(options, "TextBox_LocalPortValue");
        // The edit box only shows after the change button is clicked.
        Control<Button>(options, "Button_ChangeLocalPort").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Assert.True(box.IsVisible);

        // 0 and 65536 sit just outside 1 to 65535, and "port" is not a number.
        foreach (var wrong in new[] { "0", "65536", "port" })
        {
            box.Text = wrong;
            PressEnter(box);
            Assert.Equal(oldPort, SettingsProvider.Config.LocalProxyPort);
            Assert.True(box.IsVisible);
        }

        var newPort = TestEnvironment.FreePort();
        box.Text = newPort.ToString();
        PressEnter(box);
        // The listeners restart after Enter has returned, so the test waits until the manager
        // reports the new port.
        await StartTests.WaitUntil(() => RuntimeState.GoLocalCacheMitmManager?.Port == newPort);
        Assert.Equal(newPort, SettingsProvider.Config.LocalProxyPort);
        // The PAC script path is built again from the new port.
        Assert.Equal(Global.Str.Local + newPort + Global.Str.ProxyScript, Control<TextBox>(options, "TextBox_PacAutoProxyScriptPath").Text);
        await StartTests.WaitUntil(() => !box.IsVisible);

        // Both ends of the range are accepted and close the box.
        foreach (var edge in new[] { 65535, 1 })
        {
            Control<Button>(options, "Button_ChangeLocalPort").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            box.Text = edge.ToString();
            PressEnter(box);
            Assert.Equal(edge, SettingsProvider.Config.LocalProxyPort);
            await StartTests.WaitUntil(() => !box.IsVisible);
        }
        options.Hide();
    }

    /// <summary>
    /// Choosing a language in the options saves it and puts its texts into the application's
    /// resources; a language that cannot be loaded is refused and the choice goes back.
    /// </summary>
    [AvaloniaFact]
    public async Task LanguageChoiceSwitchesTheResourcesAndAFailedOneGoesBack()
    {
        await TestEnvironment.ResetAsync();
        var options = Window_GlobalOptions.Current;
        options.Show();
        var languages = Control<ComboBox>(options, "ComboBox_Language");

        // Setting SelectedItem alone switches the resources and saves the settings.
        languages.SelectedItem = Lang.LanguageList["en_US"];
        Assert.Equal("Exit", Application.Current!.Resources["Info_Exit"]);
        // Matches the saved JSON as written, with a space after the colon.
        Assert.Contains("\"LanguageCode\": \"en_US\"", File.ReadAllText(SettingsProvider.SettingsPath));

        languages.SelectedItem = Lang.LanguageList["zh_CN"];
        Assert.Equal("退出", Application.Current!.Resources["Info_Exit"]);

        SettingsProvider.Config.LanguageCode = "xx_XX";
        // Saving a code that cannot be loaded throws and puts the earlier code back.
        Assert.ThrowsAny<Exception>(SettingsProvider.Save);
        Assert.Equal("zh_CN", SettingsProvider.Config.LanguageCode);
        options.Hide();
    }

    [AvaloniaFact]
    public async Task ModuleChoiceIsSavedAndDecidesTheModulesAtTheNextStart()
    {
        await TestEnvironment.ResetAsync();
        var select = new Window_ConfigModulesSelect();
        select.Show();
        // Keyed by each box's text; the cast throws if the panel holds anything other than a
        // CheckBox.
        var boxes = Control<StackPanel>(select, "StackPanel_Modules").Children.Cast<CheckBox>().ToDictionary(x => (string)x.Content!);
        Assert.Equal(["KanColle", "DmmAigis", "ToukenRanbu", "FlowerKnightGirls", "GranblueFantasy", "ShiroproRe"], boxes.Keys);

        boxes["DmmAigis"].IsChecked = false;
        Control<Button>(select, "Button_OK").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        // isCancel is false only when OK was taken.
        Assert.False(select.isCancel);

        // Forgetting the settings makes RegisterModules read the choice from disk, as at a start.
        TestEnvironment.ForgetSettings();
        Program.RegisterModules();
        Assert.DoesNotContain("DmmAigis", RuntimeState.ServerProfiles.Keys);
        Assert.Contains("KanColle", RuntimeState.ServerProfiles.Keys);
    }

    /// <summary>
    /// The certificate status: not installed before there is a root, a user-supplied root shows
    /// as custom, the program's own as one the system cannot check; the install button is offered
    /// but for a custom root.
    /// </summary>
    [AvaloniaFact]
    public async Task CertificateStatusFollowsTheRoot()
    {
        await TestEnvironment.ResetAsync();
        var options = Window_GlobalOptions.Current;
        bool Shown(string name) => Control<TextBlock>(options, name).IsVisible;
        // root is a private static cache, so clearing it makes GetRootCertificate load or make the
        // root again.
        void ForgetRoot() => typeof(CertificateFactory).GetField("root", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, null);

        bool InstallOffered() => Control<Button>(options, "Button_HttpsCertInstall").IsVisible;

        RuntimeState.CertIsInstalled = false;
        options.ResetUI();
        Assert.True(Shown("TextBlock_HttpsCertStatus_NotInstalled"));
        Assert.False(Shown("TextBlock_NotInitialized"));
        Assert.True(InstallOffered());

        ForgetRoot();
        CertificateFactory.GetRootCertificate();
        options.ResetUI();
        Assert.False(Shown("TextBlock_HttpsCertStatus_NotInstalled"));
        Assert.True(Shown("TextBlock_HttpsCertStatus_DoesNotSupportDetection"));
        Assert.True(InstallOffered());

        // With the file at the custom path, the next load treats it as a user-supplied root.
        File.Move(CertificateFactory.RootPath, CertificateFactory.CustomRootPath);
        ForgetRoot();
        CertificateFactory.GetRootCertificate();
        options.ResetUI();
        Assert.True(Shown("TextBlock_HttpsCertStatus_Customize"));
        Assert.False(InstallOffered());
        // Clears the cache and the custom file so that later tests do not load the custom root.
        ForgetRoot();
        File.Delete(CertificateFactory.CustomRootPath);
    }
}
