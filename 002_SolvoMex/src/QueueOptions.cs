/*
 * Pending and completed download proxy lists, with a parallel limit of 10 and a backoff factor of
 * 1. The static counters and their locks are shared by every instance.
 */
using System.Collections.Generic;
using System.Threading;

internal sealed class QueueOptions
{
    public List<DownloadProxyConfig> PendingItems = new List<DownloadProxyConfig>();
    public List<DownloadProxyConfig> CompletedItems = new List<DownloadProxyConfig>();
    public int MaxParallel = 10;
    public double BackoffFactor = 1;
    private static int _pendingCount = 0;
    private static readonly Lock _pendingLock = new();
    private static int _completedCount = 0;
    private static readonly Lock _completedLock = new();
}
