using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

/// <summary>
/// The WebSocket clients the proxy accepted; every module config change is sent to all of them as
/// JSON: {"module": name, "config": {key: value}}.
/// </summary>
internal static class SocketHub
{
    private static readonly ConcurrentDictionary<WebSocket, SemaphoreSlim> Clients = new();

    /// <summary>
    /// Accepts the client and keeps it until it closes; what it sends is not read for anything.
    /// </summary>
    public static async Task AcceptAsync(HttpContext context)
    {
        using var socket = await context.WebSockets.AcceptWebSocketAsync();
        Clients[socket] = new SemaphoreSlim(1, 1);
        try
        {
            var buffer = new byte[4096];
            while (socket.State == WebSocketState.Open)
            {
                var received = await socket.ReceiveAsync(buffer, context.RequestAborted);
                if (received.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                    break;
                }
            }
        }
        catch { }
        finally
        {
            Clients.TryRemove(socket, out _);
        }
    }

    public static async Task Broadcast(string module, Dictionary<string, object?> config)
    {
        var message = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new Dictionary<string, object> { ["module"] = module, ["config"] = config }));
        foreach (var (socket, sending) in Clients)
        {
            await sending.WaitAsync();
            try { await socket.SendAsync(message, WebSocketMessageType.Text, true, CancellationToken.None); }
            catch { Clients.TryRemove(socket, out _); }
            finally { sending.Release(); }
        }
    }
}
