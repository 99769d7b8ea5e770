using System;
using System.IO;
using System.IO.Compression;
using Avalonia.Controls;
using Avalonia.Platform;

/// <summary>
/// Small helpers shared by the windows and the proxy.
/// </summary>
internal static class Tools
{
    private static WindowIcon? icon;

    public static void SetWindowIcon(Window window)
    {
        icon ??= new WindowIcon(AssetLoader.Open(new Uri("avares://SolvoMex/Assets/SolvoMex.png")));
        window.Icon = icon;
    }

    /// <summary>
    /// Deletes a file even when it is read-only; a file that cannot be deleted is left.
    /// </summary>
    public static void ExDeleteFile(string path)
    {
        try
        {
            File.SetAttributes(path, FileAttributes.Normal);
            File.Delete(path);
        }
        catch { }
    }

    public static byte[] UnGzip(byte[] data)
    {
        using var input = new GZipStream(new MemoryStream(data), CompressionMode.Decompress);
        using var output = new MemoryStream();
        input.CopyTo(output);
        return output.ToArray();
    }

    public static DateTime UnixTimestampToUtcDateTime(long seconds) => DateTime.UnixEpoch.AddSeconds(seconds);

    /// <summary>
    /// A ratio as a percentage with two decimals: 0.25 gives "25.00%".
    /// </summary>
    public static string FormatProgressPercentText(double percent) => (percent * 100).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "%";
}
