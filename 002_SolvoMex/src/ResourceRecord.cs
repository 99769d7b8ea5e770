/*
 * A plain record with four text fields that default to empty, a kind, and a map of tab descriptors
 * keyed by name.
 */
using System.Collections.Generic;

internal sealed class ResourceRecord
{
    public string Label = string.Empty;

    public string Description = string.Empty;

    public string Source = string.Empty;

    public string Target = string.Empty;

    public ResourceKind Mode = default;

    public Dictionary<string, TabDescriptor> Entries = new Dictionary<string, TabDescriptor>();
}
