using SolvoMex.Lib;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using SolvoMex.Global;

/// <summary>
/// Holds proxy line state for the whole process in static fields; all lines start unset.
/// </summary>
internal sealed class ProxyLineRegistry
{
    /// <summary>
    /// Tested and failed sets are concurrent, but the other dictionaries have no locking of their
    /// own.
    /// </summary>
    private static readonly ConcurrentDictionary<string, bool> _testedLines = new ConcurrentDictionary<string, bool>();
    private static readonly Dictionary<string, ProxyLineInfo> _lines = new Dictionary<string, ProxyLineInfo>();
    private static ProxyLineInfo _primaryLine = null;
    private static ProxyLineInfo _secondaryLine = null;
    private static ProxyLineInfo _fallbackLine = null;
    private static ProxyLineInfo _currentLine = null;
    private static ProxyLineInfo _lastLine = null;
    private static ProxyLineInfo _backupLine = null;
    private static readonly Dictionary<string, ProxyLineInfo> _customLines = new Dictionary<string, ProxyLineInfo>();
    public static string SelectedProxyName = string.Empty;
    private static readonly ConcurrentDictionary<string, bool> _failedLines = new ConcurrentDictionary<string, bool>();

    /// <summary>
    /// A line as the maker's init describes it; Refresh builds a ProxyLineInfo from each.
    /// </summary>
    public sealed class LineDefinition
    {
        public string Name { get; set; } = string.Empty;
        public string Note { get; set; } = string.Empty;
        public ConnectionKind Kind { get; set; }
        public string PrimaryTemplate { get; set; } = string.Empty;
        public ushort MaxRequests { get; set; }
        public ushort WindowSize { get; set; }
        public string[] PrimaryHosts { get; set; } = [];
        public string SecondaryTemplate { get; set; } = string.Empty;
        public string[] SecondaryHosts { get; set; } = [];
        public ushort[] Ports { get; set; } = [];
        public ushort Port { get; set; }
    }

    /// <summary>
    /// Set by the maker's init.
    /// </summary>
    public static List<LineDefinition> Definitions = [];

    /// <summary>
    /// Where hosts with a static-file CDN are redirected: the CDN's base address, followed by the
    /// host and the path. Set by the maker's init.
    /// </summary>
    public static string StaticFileCdn = string.Empty;

    /// <summary>
    /// Hosts of the development game servers, which take the slow game line. Set by the maker's
    /// init.
    /// </summary>
    public static HashSet<string> DevServerHosts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    private static readonly System.Threading.Lock _linesLock = new System.Threading.Lock();

    public static void Refresh()
    {
        using (_linesLock.EnterScope())
        {
            _lines.Clear();
            foreach (var d in Definitions)
                _lines[d.Name] = new ProxyLineInfo(d.PrimaryTemplate, d.MaxRequests, d.WindowSize, d.PrimaryHosts, d.SecondaryTemplate, d.SecondaryHosts, d.Ports, d.Port)
                {
                    Name = d.Name,
                    Note = d.Note,
                    Kind = d.Kind,
                    IsEnabled = true,
                };
        }
    }

    /// <summary>
    /// The lines the user chooses from: the primary ones.
    /// </summary>
    public static List<ProxyLineInfo> GetProxyLineInfos()
    {
        using (_linesLock.EnterScope()) return _lines.Values.Where(x => x.Kind == ConnectionKind.Primary).ToList();
    }

    /// <summary>
    /// The line of that kind whose note the user chose, else the first of that kind.
    /// </summary>
    public static ProxyLineInfo GetLine(ConnectionKind kind)
    {
        var chosen = SettingsProvider.Config.NetworkLine;
        using (_linesLock.EnterScope())
        {
            var lines = _lines.Values.Where(x => x.Kind == kind).ToList();
            return lines.FirstOrDefault(x => x.Note == chosen) ?? lines.FirstOrDefault();
        }
    }

    private static bool InList(string host, HashSet<string> hosts, HashSet<string> postfixs) =>
        hosts.Contains(host) || postfixs.Any(host.EndsWith);

    /// <summary>
    /// The route the host lists give: blacklisted hosts are blocked; hosts with a static-file CDN
    /// are redirected to it, unless media jumps are disabled for them; the rest take a line by the
    /// list they are on. Hosts on no list are None.
    /// </summary>
    public static ProxyTarget GetConfig(Uri uri)
    {
        var host = uri.Host.ToLowerInvariant();
        if (InList(host, HostConstants.BlacklistHosts_ForCN, HostConstants.BlacklistHostPostfixs_ForCN)) return ProxyTarget.Block;
        if (InList(host, HostConstants.HaveStaticFileCdnHosts_ForCN, HostConstants.HaveStaticFileCdnHostPostfixs_ForCN)
            && !InList(host, HostConstants.DisableMediaCnJumpHosts, HostConstants.DisableMediaCnJumpHostPostfixs)) return ProxyTarget.Redirect;
        if (InList(host, HostConstants.Hosts_NeedJP, HostConstants.HostPostfixs_NeedJP)
            || InList(host, HostConstants.NeedMediaSocketProxyHosts_NeedJP, HostConstants.NeedMediaSocketProxyHostPostfixs_NeedJP)) return ProxyTarget.GameServer;
        if (InList(host, HostConstants.NeedMediaSocketProxyHosts_NeedHK, HostConstants.NeedMediaSocketProxyHostPostfixs_NeedHK)) return ProxyTarget.ExtraLine;
        if (InList(host, HostConstants.Hosts_ForCN, HostConstants.HostPostfixs_ForCN)
            || InList(host, HostConstants.NeedMediaSocketProxyHosts_ForGFW, HostConstants.NeedMediaSocketProxyHostPostfixs_ForGFW)) return ProxyTarget.PrimaryLine;
        return ProxyTarget.None;
    }

    /// <summary>
    /// China Mobile's hosts, which take the Android line in its network mode.
    /// </summary>
    public static bool IsSpecialHost(string host) => InList(host.ToLowerInvariant(), HostConstants.ChinaMobileHosts, HostConstants.ChinaMobileHostsPostfixs);

    public static bool IsDevServerHost(string host) => DevServerHosts.Contains(host);

    /// <summary>
    /// Hosts the lines carry for every user, paid or not: the other hosts of the PAC.
    /// </summary>
    public static bool IsDirectHost(string host) => InList(host.ToLowerInvariant(), HostConstants.OtherPacHosts, HostConstants.OtherPacHostPostfixs);

    public static string GetRedirectUrl(Uri uri) =>
        string.IsNullOrEmpty(StaticFileCdn) ? string.Empty : StaticFileCdn.TrimEnd('/') + "/" + uri.Host + uri.PathAndQuery;

    /// <summary>
    /// A PAC script that sends every listed host to the proxy at host:port (port 0: the local
    /// proxy port) and the rest direct.
    /// </summary>
    public static string GetPacScript(string host, int port)
    {
        if (port == 0) port = SettingsProvider.Config.LocalProxyPort;
        (HashSet<string> Hosts, HashSet<string> Postfixs)[] lists =
        [
            (HostConstants.BlacklistHosts_ForCN, HostConstants.BlacklistHostPostfixs_ForCN),
            (HostConstants.HaveStaticFileCdnHosts_ForCN, HostConstants.HaveStaticFileCdnHostPostfixs_ForCN),
            (HostConstants.Hosts_NeedJP, HostConstants.HostPostfixs_NeedJP),
            (HostConstants.NeedMediaSocketProxyHosts_NeedJP, HostConstants.NeedMediaSocketProxyHostPostfixs_NeedJP),
            (HostConstants.NeedMediaSocketProxyHosts_NeedHK, HostConstants.NeedMediaSocketProxyHostPostfixs_NeedHK),
            (HostConstants.Hosts_ForCN, HostConstants.HostPostfixs_ForCN),
            (HostConstants.NeedMediaSocketProxyHosts_ForGFW, HostConstants.NeedMediaSocketProxyHostPostfixs_ForGFW),
            (HostConstants.ChinaMobileHosts, HostConstants.ChinaMobileHostsPostfixs),
            (HostConstants.OtherPacHosts, HostConstants.OtherPacHostPostfixs),
        ];
        var hosts = new SortedSet<string>(lists.SelectMany(x => x.Hosts), StringComparer.Ordinal);
        var postfixs = new SortedSet<string>(lists.SelectMany(x => x.Postfixs), StringComparer.Ordinal);
        var proxy = "\"PROXY " + host + ":" + port + "\"";
        var script = new StringBuilder();
        script.Append("var hosts = {").AppendJoin(",", hosts.Select(x => "\"" + x + "\":1")).Append("};\n");
        script.Append("var postfixs = [").AppendJoin(",", postfixs.Select(x => "\"" + x + "\"")).Append("];\n");
        script.Append("function FindProxyForURL(url, host) {\n");
        script.Append("    if (hosts.hasOwnProperty(host)) return ").Append(proxy).Append(";\n");
        script.Append("    for (var i = 0; i < postfixs.length; i++) if (dnsDomainIs(host, postfixs[i])) return ").Append(proxy).Append(";\n");
        script.Append("    return \"DIRECT\";\n}\n");
        return script.ToString();
    }
}
