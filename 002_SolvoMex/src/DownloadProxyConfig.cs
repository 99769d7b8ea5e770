internal sealed class DownloadProxyConfig
{
    /// <summary>
    /// Defaults are ProxyKind.None and empty strings, so a new instance starts with no null fields.
    /// </summary>
    public ProxyKind ProxyType = ProxyKind.None;

    public string Address = string.Empty;

    public string UserName = string.Empty;

    public string Password = string.Empty;
}

internal sealed class Placeholder
{
}
