using SolvoMex.Lib;
using System.Collections.Concurrent;
using System.Collections.Generic;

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
}
