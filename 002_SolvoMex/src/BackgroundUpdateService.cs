using System;
using System.Threading;
using SolvoMex.StableLib.Helper;

/// <summary>
/// While AutoUpdate is on, asks the maker's server every hour for the newest version and tells the
/// user when it is newer than this one.
/// </summary>
internal static class BackgroundUpdateService
{
    private static Timer? timer;

    public static void Start() => timer ??= new Timer(async _ =>
    {
        try
        {
            var latest = await ServerClient.GetLatestVersion();
            if (Program.IsNewerVersion(latest))
                DialogHelper.Notify(Lang.Get("Kindness"), Lang.Format("NewVersionAvailable", latest), 10000);
        }
        catch (Exception ex)
        {
            RuntimeState.MainLog.Writer(ex.ToString());
        }
    }, null, TimeSpan.Zero, TimeSpan.FromHours(1));

    public static void Stop()
    {
        timer?.Dispose();
        timer = null;
    }
}
