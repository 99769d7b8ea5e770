/// <summary>
/// The state of the manifest cache: a reset makes the next fetch skip the cached copy, once.
/// </summary>
internal static class CacheActions
{
    private static volatile bool refresh;

    public static void Reset() => refresh = true;

    /// <summary>
    /// Whether the next manifest fetch asks anew; reading it clears a reset.
    /// </summary>
    public static bool GetCacheOptions()
    {
        var value = refresh;
        refresh = false;
        return value;
    }
}
