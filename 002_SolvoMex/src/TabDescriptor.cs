/*
 * Plain holder of tab data, defaulting to empty titles, enabled, and no children.
 */
using System.Collections.Generic;

internal sealed class TabDescriptor
{
    public string Title = string.Empty;
    public string Subtitle = string.Empty;
    public bool IsEnabled = true;
    public List<CacheTaskInfo> Children = [];
}
