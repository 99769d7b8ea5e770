/*
 * Owns the application lifecycle: the Avalonia builder, the two MITM listeners held in
 * RuntimeState, shutdown and restart. StartLocalCache first stops any running listeners, then
 * starts the tokenization listener and then the local-cache listener; if either fails, both are
 * torn down and a notification is shown. IntegratedShutDown runs teardown on a worker thread for
 * at most two seconds, then kills the process whatever the result. RestartProgram closes the
 * mutex, stops the listeners, launches a new copy of the executable and then shuts down.
 */
using Avalonia;
using DnsClient;
using SolvoMex;
using SolvoMex.Lib;
using SolvoMex.Lib.Proxy;
using SolvoMex.StableLib;
using SolvoMex.StableLib.Helper;
using SolvoMex.StableLib.Proxy;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

internal sealed partial class Program
{
    /// <summary>
    /// Closed in RestartProgram before the new process is launched.
    /// </summary>
    static Mutex? _appMutex;

    public static AppBuilder BuildAvaloniaApp()
        => AppBuilder.Configure<App>()
            .UsePlatformDetect();

    static async Task IntegratedShutDown()
    {
        try
        {
            var shutdownTask = Task.Run(async () =>
            {
                RuntimeState.Exiting = true;

                await Bootstrapper.DisableSystemProxy();

                RemoteScanServer.Stop();

                DialogHelper.CloseAll();

                await StopMitmServers();

                ResetHosts();

                BackgroundUpdateService.Stop();

                // If there is no UI context, nothing is posted and the Kill in finally ends the
                // process instead.
                RuntimeState.UiContext?.Post(_ => Environment.Exit(0), null);
            });
            var timeoutTask = Task.Delay(2000);
            // After 2000 ms the wait gives up and any unfinished teardown is abandoned.
            _ = await Task.WhenAny(shutdownTask, timeoutTask);
        }
        catch { }
        finally
        {
            // Runs on every path, so the process ends even if Environment.Exit never ran.
            Process.GetCurrentProcess().Kill();
        }

        return;
    }

    static async Task StartLocalCache()
    {
        await StopMitmServers();

        try
        {
            RuntimeState.TokenizationMitmManager = new();
            // Port 0 has the OS choose a free port for this listener.
            await RuntimeState.TokenizationMitmManager.StartListen(0, false, CertificateFactory.GetCertificate);

            RuntimeState.GoLocalCacheMitmManager = new();
            await RuntimeState.GoLocalCacheMitmManager.StartListen(SettingsProvider.Config.LocalProxyPort, SettingsProvider.Config.AllowRemoteConnection);
        }
        catch (Exception)
        {
            // Rolls back a partial start, for example when the tokenization listener started but
            // the configured port was taken.
            await StopMitmServers();
            DialogHelper.Notify(Lang.Get("Notify_PortInUse"), Lang.Get("Notify_LocalCacheServerStartFail"), 5000);
        }

        return;
    }

    static async Task StopMitmServers()
    {
        if (RuntimeState.GoLocalCacheMitmManager != null)
            try { await RuntimeState.GoLocalCacheMitmManager.StopListen(new CancellationToken(true)); } catch { }

        // Cleared even if stopping threw, so a later start begins from null.
        RuntimeState.GoLocalCacheMitmManager = null;

        if (RuntimeState.TokenizationMitmManager != null)
            try { await RuntimeState.TokenizationMitmManager.StopListen(new CancellationToken(true)); } catch { }

        RuntimeState.TokenizationMitmManager = null;

        return;
    }

    static void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        try
        {
            if (e.ExceptionObject is Exception ex) RuntimeState.GetImportantMemo().Writer("AppDomain_UnhandledException" + ex.ToString());
        }
        catch { }
        finally
        {
            // Waited for here: the runtime ends the process as soon as this handler returns. It
            // runs off the UI thread, whose dispatcher may be the one that failed.
            Task.Run(IntegratedShutDown).Wait();
        }
    }

    internal static async Task RestartProgram()
    {
        _appMutex?.Close();

        await StopMitmServers();

        // MainModule may be null; with no path, no new process starts but shutdown still follows.
        var s = Process.GetCurrentProcess().MainModule?.FileName;
        if(!string.IsNullOrEmpty(s)) Process.Start(s);

        await IntegratedShutDown();

        return;
    }
}
