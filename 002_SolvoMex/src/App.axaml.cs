using System;
using System.Threading;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using SolvoMex.AppWindows;
using SolvoMex.StableLib.Helper;

/// <summary>
/// Loads the settings and the language, then shows the pre-init window, and after it the main
/// window with the init window over it; once init is done the program's start work runs.
/// </summary>
public partial class App : Application
{
    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        LoadLanguage();
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            // Windows hide instead of closing, so the exit is always explicit.
            desktop.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            RuntimeState.UiContext = SynchronizationContext.Current;
            var preInit = new Window_Initialize(true);
            preInit.Closed += (sender, e) =>
            {
                if (RuntimeState.IsPreInitialized) ShowMainWindow();
            };
            preInit.Show();
        }
        base.OnFrameworkInitializationCompleted();
    }

    /// <summary>
    /// The saved language, else the default one.
    /// </summary>
    public static void LoadLanguage()
    {
        try { Lang.SetLanguage(SettingsProvider.Config.LanguageCode); }
        catch (Exception ex)
        {
            RuntimeState.MainLog.Writer(ex.ToString());
            Lang.SetLanguage(Lang.DefaultLanguageCode);
        }
    }

    private static void ShowMainWindow()
    {
        Program.RegisterModules();
        var main = Window_Information.Current;
        main.Show();
        var init = new Window_Initialize();
        init.Closed += async (sender, e) =>
        {
            if (RuntimeState.IsInitialized) await Program.RunDefaultTask();
        };
        init.Show(main);
    }
}
