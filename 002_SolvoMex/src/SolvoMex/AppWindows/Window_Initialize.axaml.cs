/*
 * Shows a loading window while the app's startup work against the server runs, and uses shared
 * RuntimeState flags to decide when the window may close. When the window loads, a 500 ms
 * DispatcherTimer starts and Initialize begins; Initialize sets InitializeFail while retrying and
 * sets RuntimeState.IsPreInitialized or IsInitialized on success. Each timer tick reads these
 * flags to update the message and close the window. The isPreInit flag selects which phase runs
 * and which flag is watched. Closing the window or pressing Cancel cancels the shared token, and
 * the app exits if that phase has not finished.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using SolvoMex.AppWindows;
using SolvoMex.Global;
using SolvoMex.Lib;
using SolvoMex.StableLib.Control;
using SolvoMex.StableLib.Helper;

namespace SolvoMex.AppWindows;

[Serializable]
public class Window_Initialize : Window
{
    /// <summary>
    /// Shared by Initialize's retry delays, the Closed handler and the Cancel button. Cancelling it
    /// while a Task.Delay is waiting makes the delay throw, and Initialize's outer catch handles
    /// that.
    /// </summary>
    private readonly CancellationTokenSource InitializeCanceler = new();
    /// <summary>
    /// Set true after each failed attempt and reset after success. The timer tick reads it to
    /// choose between the failure text and the progress text.
    /// </summary>
    public bool InitializeFail = false;
    /// <summary>
    /// True runs only the pre-initialization phase and watches RuntimeState.IsPreInitialized; false
    /// runs the full phase and watches RuntimeState.IsInitialized.
    /// </summary>
    private readonly bool _isPreInit = false;
    private DispatcherTimer? StatusCheckTimer = null;
    private Grid? Grid_LoadingBody = null;
    private LoadingBox? LoadingBox_Loading = null;
    private TextBlock? TextBlock_Message = null;
    private Button? Button_Cancel = null;

    public Window_Initialize(bool isPreInit)
    {
        _isPreInit = isPreInit;
        InitializeComponent();
        // In the designer, setup stops after the XAML loads, so no controls are looked up and no
        // events are wired.
        if (ControlHelper.IsDesignMode(this))
        {
            return;
        }
        InitUiName();
        Tools.SetWindowIcon(this);
        BindUiEvent();
    }

    public Window_Initialize()
    {
        InitializeComponent();
        if (Design.IsDesignMode)
        {
            return;
        }
        InitUiName();
        Tools.SetWindowIcon(this);
        BindUiEvent();
    }

    //UiNameEnd
    private void InitUiName()
    {
        Grid_LoadingBody = this.FindControl<Grid>(nameof(Grid_LoadingBody));
        LoadingBox_Loading = this.FindControl<LoadingBox>(nameof(LoadingBox_Loading));
        TextBlock_Message = this.FindControl<TextBlock>(nameof(TextBlock_Message));
        Button_Cancel = this.FindControl<Button>(nameof(Button_Cancel));
    }

    private void BindUiEvent()
    {
        // The timer and the initialization start only after the window is loaded, so the message
        // TextBlock exists before the first tick.
        Loaded += (sender, e) => Window_Initialize_Load();
        if(Button_Cancel != null) Button_Cancel.Click += Button_Cancel_Click;
        Closed += Window_Initialize_Closed;
    }

    //XamlLoader
    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    private void Window_Initialize_Load()
    {
        StatusCheckTimer = new DispatcherTimer();
        StatusCheckTimer.Tick += StatusCheckTimer_Tick;
        StatusCheckTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
        StatusCheckTimer.Start();
        InitializeThreadStart();
    }

    /// <summary>
    /// This method is async void, so it catches everything Initialize lets through. A
    /// VersionTooOldException ends up here: it is logged, its message is shown, and the app exits.
    /// </summary>
    private async void InitializeThreadStart()
    {
        try
        {
            await Initialize(InitializeCanceler.Token);
        }
        catch (Exception ex)
        {
            RuntimeState.MainLog.Writer(ex.ToString());
            await MessageBoxManager.Show(this, ex.Message, Lang.Get("MessageBox_Message_Error"), MessageBoxButton.OK,
                MessageBoxImage.Error);
            await Program.RequestExitApplication();
        }
    }

    /// <summary>
    /// When the tick closes the window after success, the phase flag is already true and the app
    /// keeps running. Closing the window mid-initialization leaves the flag false and requests
    /// exit.
    /// </summary>
    private async void Window_Initialize_Closed(object? sender, EventArgs e)
    {
        InitializeCanceler.Cancel();
        if (_isPreInit)
        {
            if (!RuntimeState.IsPreInitialized)
            {
                await Program.RequestExitApplication();
            }
        }
        else
        {
            if (!RuntimeState.IsInitialized)
            {
                await Program.RequestExitApplication();
            }
        }

        StatusCheckTimer?.Stop();
        StatusCheckTimer = null;
    }

    private async void Button_Cancel_Click(object? sender, RoutedEventArgs e)
    {
        InitializeCanceler.Cancel();
        await Program.RequestExitApplication();
    }

    /// <summary>
    /// Closes the window once its phase flag is true. The full phase also calls
    /// Window_Information.InitializeComplete first.
    /// </summary>
    private void StatusCheckTimer_Tick(object? sender, EventArgs e)
    {
        if (InitializeFail)
        {
            if (TextBlock_Message != null) TextBlock_Message.Text = Lang.Get("Window_Initialize_InitializeFail");
        }
        else
        {
            if (TextBlock_Message != null) TextBlock_Message.Text = Lang.Get("Window_Initialize_InitializeProcess");
            if (_isPreInit)
            {
                if (RuntimeState.IsPreInitialized)
                {
                    StatusCheckTimer?.Stop();
                    ControlHelper.CloseWindow(this);
                }
            }
            else
            {
                if (RuntimeState.IsInitialized)
                {
                    Window_Information.Current.InitializeComplete();
                    StatusCheckTimer?.Stop();
                    ControlHelper.CloseWindow(this);
                }
            }
        }
    }

    private async Task Initialize(CancellationToken cancellationToken)
    {
        try
        {
            // The crash report is deleted at the start of each run, so it holds only failures from
            // this run.
            var crashReportPath = Path.Combine(Predefine.Path_Log_Crash, $"CrashReport.log");
            if (File.Exists(crashReportPath)) Tools.ExDeleteFile(crashReportPath);
            var crashReportWriter = new LogWriter(crashReportPath);

            if (_isPreInit)
            {
                // Retries every 2 seconds with no limit until it succeeds, the app is exiting, or
                // the token is cancelled.
                while (true)
                {
                    if (RuntimeState.Exiting) return;
                    try
                    {
                        await ServerClient.PreInitializeAppearance(cancellationToken);
                        break;
                    }
                    catch (VersionTooOldException)
                    {
                        // Rethrown so a too-old version is never retried; the thread's handler
                        // logs it, shows its message and requests exit.
                        throw;
                    }
                    catch (Exception e)
                    {
                        InitializeFail = true;
                        crashReportWriter.Writer(e.ToString());
                        await Task.Delay(2000, cancellationToken);
                        if (cancellationToken.IsCancellationRequested) return;
                    }
                }
                InitializeFail = false;
                RuntimeState.IsPreInitialized = true;
                return;
            }

            var apiServerName = string.Empty;
            // Tries up to five times to get a node. If all five attempts fail, the loop ends with
            // apiServerName still empty, and InitializeAppearance receives that empty value.
            for (var i = 0; i < 5; i++)
            {
                if (RuntimeState.Exiting) return;
                try
                {
                    apiServerName = await ServerClient.GetAvailableNode();
                }
                catch (VersionTooOldException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    InitializeFail = true;
                    crashReportWriter.Writer(e.ToString());
                }
                // Stops retrying on the first non-empty name; otherwise waits 2 seconds before the
                // next attempt.
                if(!string.IsNullOrEmpty(apiServerName)) break;
                await Task.Delay(2000, cancellationToken);
                if (cancellationToken.IsCancellationRequested) return;
            }
            // Retries without limit, like the pre-initialization loop. This call gets no
            // cancellation token, so only the delay between attempts sees cancellation.
            while (true)
            {
                if (RuntimeState.Exiting) return;
                try
                {
                    await ServerClient.InitializeAppearance(apiServerName);
                    break;
                }
                catch (VersionTooOldException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    InitializeFail = true;
                    crashReportWriter.Writer(e.ToString());
                    await Task.Delay(2000, cancellationToken);
                    if (cancellationToken.IsCancellationRequested) return;
                }
            }
            // IsInitialized is set after InitializeFail is cleared and old files are removed. The
            // next tick then shows the progress text and closes the window.
            InitializeFail = false;
            FileManager.ClearOldFiles();
            RuntimeState.IsInitialized = true;
            RuntimeState.LastInitializeTime = DateTime.UtcNow;
            ProxyLineRegistry.Refresh();
            await Bootstrapper.CheckServerName();
        }
        catch (Exception ex) when (ex is not VersionTooOldException)
        {
            RuntimeState.MainLog.Writer(ex.ToString());
            await Program.RequestExitApplication();
        }
    }
}
