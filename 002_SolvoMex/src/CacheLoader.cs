using System.Collections.Generic;

internal sealed class CacheLoader
{
    /// <summary>
    /// Static, so one set of tables is shared across the whole process; each category maps entry
    /// keys to string values.
    /// </summary>
    private static readonly Dictionary<CacheCategory, Dictionary<string, string>> CategoryEntries = new Dictionary<CacheCategory, Dictionary<string, string>>();

    private static readonly Dictionary<string, List<string>> FileLists = new Dictionary<string, List<string>>();
}
