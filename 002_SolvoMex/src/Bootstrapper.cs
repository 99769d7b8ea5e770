using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using SolvoMex.Lib;

/// <summary>
/// The program's services around the proxy: LAN discovery, the system proxy, the TUN helper
/// process (its path is the SudoHelperPath setting) and the check of the API server's name.
/// </summary>
internal static class Bootstrapper
{
    private static Process? sudoHelper;

    /// <summary>
    /// On this platform the program leaves the system proxy alone (the browser is pointed at the
    /// PAC address), so there is nothing to switch off.
    /// </summary>
    public static Task DisableSystemProxy() => Task.CompletedTask;

    /// <summary>
    /// Stops the services that answer with the proxy port, before the port changes.
    /// </summary>
    public static Task StopManaged()
    {
        RemoteScanServer.Stop();
        return Task.CompletedTask;
    }

    public static Task StartManaged()
    {
        RemoteScanServer.Start();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Checks that the API server's name resolves, and logs it when it does not.
    /// </summary>
    public static async Task CheckServerName()
    {
        var host = new Uri(SettingsProvider.Config.ApiServer).Host;
        try { await Dns.GetHostAddressesAsync(host); }
        catch (Exception ex) { RuntimeState.MainLog.Writer("CheckServerName " + host + ": " + ex.Message); }
    }

    /// <summary>
    /// Ends every running process of the helper program.
    /// </summary>
    public static Task KillSudoHelperProcessIfExists()
    {
        var path = SettingsProvider.Config.SudoHelperPath;
        if (string.IsNullOrEmpty(path)) return Task.CompletedTask;
        foreach (var process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(path)))
        {
            try { process.Kill(); } catch { }
            process.Dispose();
        }
        sudoHelper = null;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Starts the helper with the proxy port and waits until it runs; it fails when the helper
    /// ends first or the token is cancelled.
    /// </summary>
    public static async Task StartSudoHelperProcessAndConnectAsync(CancellationToken cancellationToken)
    {
        var path = SettingsProvider.Config.SudoHelperPath;
        if (string.IsNullOrEmpty(path) || !File.Exists(path)) throw new FileNotFoundException(path);
        sudoHelper = Process.Start(new ProcessStartInfo(path, "--proxy-port " + SettingsProvider.Config.LocalProxyPort) { UseShellExecute = false })
            ?? throw new InvalidOperationException(path);
        await Task.Delay(1000, cancellationToken);
        if (sudoHelper.HasExited) throw new InvalidOperationException(path + " exited with " + sudoHelper.ExitCode);
    }

    /// <summary>
    /// Turns the TUN mode off for this program: the helper it started is ended.
    /// </summary>
    public static Task DisableForMe()
    {
        try { if (sudoHelper is { HasExited: false }) sudoHelper.Kill(); } catch { }
        sudoHelper = null;
        return Task.CompletedTask;
    }
}
