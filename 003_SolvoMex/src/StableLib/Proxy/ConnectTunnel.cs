using System.Buffers;
using System.IO.Pipelines;
using System.Text;

namespace SolvoMex.StableLib.Proxy;

/// <summary>
/// An HTTP CONNECT request read off a connection before any HTTP server parses it, and the byte
/// pump of the tunnel it opens.
/// </summary>
public static class ConnectTunnel
{
    private const int MaxHeadLength = 16384;

    /// <summary>
    /// Reads the connection's request head. A CONNECT is consumed and its target returned; for
    /// anything else nothing is consumed (the bytes stay for the next reader) and null is returned.
    /// </summary>
    public static async Task<(string Host, int Port)?> ReadConnectAsync(PipeReader input, CancellationToken cancellationToken = default)
    {
        while (true)
        {
            var read = await input.ReadAsync(cancellationToken);
            var buffer = read.Buffer;
            var text = Encoding.ASCII.GetString(buffer.Slice(0, Math.Min(buffer.Length, MaxHeadLength)));
            var isConnect = "CONNECT ".StartsWith(text[..Math.Min(text.Length, 8)], StringComparison.Ordinal);
            var end = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (!isConnect || (end < 0 && (read.IsCompleted || buffer.Length >= MaxHeadLength)))
            {
                input.AdvanceTo(buffer.Start);
                return null;
            }
            if (end < 0)
            {
                input.AdvanceTo(buffer.Start, buffer.End);
                continue;
            }
            input.AdvanceTo(buffer.GetPosition(end + 4));
            var target = text[..text.IndexOf("\r\n", StringComparison.Ordinal)].Split(' ')[1];
            var colon = target.LastIndexOf(':');
            if (colon < 0 || !int.TryParse(target[(colon + 1)..], out var port)) return (target.Trim('[', ']'), 443);
            return (target[..colon].Trim('[', ']'), port);
        }
    }

    /// <summary>
    /// Copies both ways until either side closes.
    /// </summary>
    public static async Task PumpAsync(Stream client, Stream upstream)
    {
        try
        {
            await Task.WhenAny(client.CopyToAsync(upstream), upstream.CopyToAsync(client));
        }
        catch { }
    }
}
