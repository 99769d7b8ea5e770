/*
 * A mutable record that groups cache entries under one resource kind, priority, path and name.
 */
using System.Collections.Generic;

internal sealed class CacheTaskInfo
{
    public ResourceKind2 Kind = default;
    public LoadPriority Priority = default;
    public string Path = string.Empty;
    public string Name = string.Empty;
    public List<CacheEntry> Items = new();
}
