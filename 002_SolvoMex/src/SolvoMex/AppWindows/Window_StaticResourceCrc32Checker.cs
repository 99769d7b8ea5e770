using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Threading;
using SolvoMex.Global;
using SolvoMex.Lib;
using SolvoMex.StableLib.Helper;
using SolvoMex.StableLib.Lib;
using static SolvoMex.Lib.GameCacheCheckSave;

namespace SolvoMex.AppWindows;

/// <summary>
/// Checks a cache folder's files against the resource map by size and hash, deletes the bad
/// ones, keeps what it found in a GameCacheCheckSave file, and reports the good count and the
/// files to fetch again. Closing the window cancels the check.
/// </summary>
public class Window_StaticResourceCrc32Checker : Window
{
    private readonly TextBlock message = new() { Margin = new(0, 0, 0, 10) };
    private readonly ProgressBar progress = new() { Minimum = 0, Maximum = 1 };
    private readonly CancellationTokenSource canceler = new();

    public Window_StaticResourceCrc32Checker()
    {
        Title = Lang.Get("Window_StaticResourceCrc32Checker_Title");
        Width = 400;
        SizeToContent = SizeToContent.Height;
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
        var cancel = new Button { Content = Lang.Get("Window_Initialize_Cancel"), HorizontalAlignment = HorizontalAlignment.Center, Margin = new(0, 10, 0, 0) };
        cancel.Click += (_, _) => Close();
        Content = new StackPanel { Margin = new(15), Children = { message, progress, cancel } };
        Closed += (_, _) => canceler.Cancel();
    }

    /// <summary>
    /// Opens the window and checks the folder; complete gets (true, good count, files to fetch
    /// again) when the check ends, or (false, 0, null) when it is cancelled.
    /// </summary>
    public static void RunNew(string directory, Dictionary<string, DownloadResourceInfo> map, string savePath,
        Action<bool, long, Dictionary<string, DownloadResourceInfo>?> complete, List<string>? excludeStartPaths, List<string>? excludeEndPaths, HashType hashType)
    {
        var window = new Window_StaticResourceCrc32Checker();
        var main = Window_Information.Current;
        if (main.IsVisible) window.Show(main); else window.Show();
        var report = new Progress<(int Done, int Total)>(x =>
        {
            window.progress.Value = x.Total == 0 ? 1 : (double)x.Done / x.Total;
            window.message.Text = Lang.Format("CheckGameCacheProgress", x.Done, x.Total);
        });
        Task.Run(() => Check(directory, map, savePath, excludeStartPaths, excludeEndPaths, hashType, report, window.canceler.Token)).ContinueWith(task =>
        {
            window.Close();
            if (task.IsCompletedSuccessfully) complete(true, task.Result.Good, task.Result.NeedDownload);
            else
            {
                if (task.Exception != null) RuntimeState.MainLog.Writer(task.Exception.ToString());
                complete(false, 0, null);
            }
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Where an entry of the map is kept in the cache folder: its LocalPath, else its key.
    /// </summary>
    public static string GetCachePath(string directory, string key, DownloadResourceInfo info) =>
        Path.Combine(directory, string.IsNullOrEmpty(info.LocalPath) ? key : info.LocalPath);

    /// <summary>
    /// The check itself. An entry whose path starts or ends with an excluded path is skipped. A
    /// file is good when its size (if the map gives one) and hash match; a missing or bad file is
    /// to fetch again, and a bad one is deleted. Files whose saved record still matches are not
    /// hashed again.
    /// </summary>
    public static (long Good, Dictionary<string, DownloadResourceInfo> NeedDownload) Check(string directory, Dictionary<string, DownloadResourceInfo> map, string savePath,
        List<string>? excludeStartPaths, List<string>? excludeEndPaths, HashType hashType, IProgress<(int, int)>? report, CancellationToken cancellationToken)
    {
        var save = new GameCacheCheckSave(savePath);
        var needDownload = new Dictionary<string, DownloadResourceInfo>();
        long good = 0;
        var done = 0;
        foreach (var (key, info) in map)
        {
            cancellationToken.ThrowIfCancellationRequested();
            report?.Report((done++, map.Count));
            var relative = string.IsNullOrEmpty(info.LocalPath) ? key : info.LocalPath;
            if ((excludeStartPaths?.Any(relative.StartsWith) ?? false) || (excludeEndPaths?.Any(relative.EndsWith) ?? false)) continue;
            var path = Path.Combine(directory, relative);
            var file = new FileInfo(path);
            if (!file.Exists)
            {
                needDownload[key] = info;
                continue;
            }
            var expected = hashType == HashType.MD5 ? info.Md5.ToLowerInvariant() : info.Crc32.ToString();
            var writeTime = (uint)(file.LastWriteTimeUtc - DateTime.UnixEpoch).TotalSeconds;
            var sizeOk = info.Size == 0 || file.Length == info.Size;
            if (sizeOk && (save.Check(path, (int)file.Length, writeTime, hashType, expected) || HashOrEmpty(path, hashType) == expected))
            {
                save.Set(path, (int)file.Length, writeTime, hashType, expected);
                good++;
                continue;
            }
            Tools.ExDeleteFile(path);
            needDownload[key] = info;
        }
        report?.Report((done, map.Count));
        save.Save();
        return (good, needDownload);
    }

    /// <summary>
    /// The file's hash as the map writes it; empty when the file cannot be read.
    /// </summary>
    private static string HashOrEmpty(string path, HashType hashType)
    {
        try { return Hash(path, hashType); }
        catch (IOException) { return string.Empty; }
        catch (UnauthorizedAccessException) { return string.Empty; }
    }

    private static string Hash(string path, HashType hashType)
    {
        using var stream = File.OpenRead(path);
        if (hashType == HashType.MD5) return Convert.ToHexStringLower(MD5.HashData(stream));
        ICRC crc = new Crc32();
        var buffer = new byte[81920];
        int read;
        while ((read = stream.Read(buffer, 0, buffer.Length)) > 0) crc.Crc(buffer, 0, read);
        return crc.Value.ToString();
    }
}
