/*
 * Process-wide static state: readiness and init flags, log writers, sign-in details, network mode,
 * proxy clients and lookup tables. Most private fields have a lock of their own, and the accessors
 * shown take it for each read or write. Some fields share a lock: all the sign-in fields use
 * currentTokenLock, and network mode uses connectedLock. The public tables are concurrent
 * dictionaries or plain collections with no lock here. HasFullAccess combines the stored sign-in
 * values into one access decision.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Text.Json;
using System.Collections.Concurrent;
using System.Security.Authentication;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using SolvoMex.Global;
using SolvoMex.Lib;
using SolvoMex.Lib.Proxy;

internal sealed class RuntimeState
{
    public static bool IsReady = false;

    public static SynchronizationContext UiContext = null;

    private static bool startupDone = false;

    private static readonly System.Threading.Lock startupLock = new System.Threading.Lock();

    private static bool checkDone = false;

    private static readonly System.Threading.Lock checkLock = new System.Threading.Lock();

    private static DateTime lastCheckTime = default(DateTime);

    private static readonly System.Threading.Lock lastCheckLock = new System.Threading.Lock();

    /// <summary>
    /// Log files live in Predefine.LogDirectory; the writers are created when the class is first
    /// used.
    /// </summary>
    private static readonly LogWriter errorLog = new LogWriter(Path.Combine(Predefine.LogDirectory, StringDecoder.ckv(-2123405514)));

    private static readonly System.Threading.Lock errorLogLock = new System.Threading.Lock();

    private static readonly LogWriter networkLog = new LogWriter(Path.Combine(Predefine.LogDirectory, StringDecoder.ckv(-2123405530)));

    private static readonly System.Threading.Lock networkLogLock = new System.Threading.Lock();

    public static readonly LogWriter MainLog = new LogWriter(Path.Combine(Predefine.LogDirectory, StringDecoder.ckv(-2123405476)));

    private static DateTime lastLogTime = default(DateTime);

    private static readonly System.Threading.Lock lastLogLock = new System.Threading.Lock();

    private static string currentToken = string.Empty;

    private static readonly System.Threading.Lock currentTokenLock = new System.Threading.Lock();

    private static string currentServer = string.Empty;

    private static readonly System.Threading.Lock currentServerLock = new System.Threading.Lock();

    private static bool connected = false;

    private static readonly System.Threading.Lock connectedLock = new System.Threading.Lock();

    private static DateTime lastConnectTime = default(DateTime);

    private static readonly System.Threading.Lock lastConnectLock = new System.Threading.Lock();

    /// <summary>
    /// PKCS#1 padding over a raw RSA engine, one instance shared by the process.
    /// </summary>
    private static Pkcs1Encoding rsaEncoding = new Pkcs1Encoding((IAsymmetricBlockCipher)new RsaEngine());

    private static readonly System.Threading.Lock rsaLock = new System.Threading.Lock();

    /// <summary>
    /// Allows TLS 1.2 and 1.3 only.
    /// </summary>
    public static SslProtocols TlsVersions = SslProtocols.Tls12 | SslProtocols.Tls13;

    private static string publicKey = string.Empty;

    private static readonly System.Threading.Lock publicKeyLock = new System.Threading.Lock();

    private static bool proxyActive = false;

    private static readonly System.Threading.Lock proxyActiveLock = new System.Threading.Lock();

    private static ProxyClient primaryClient = null;

    private static readonly System.Threading.Lock primaryClientLock = new System.Threading.Lock();

    private static ProxyClient secondaryClient = null;

    private static readonly System.Threading.Lock secondaryClientLock = new System.Threading.Lock();

    private static DateTime lastRefreshTime = default(DateTime);
    private static readonly System.Threading.Lock lastRefreshLock = new System.Threading.Lock();

    public static ConcurrentDictionary<string, ConcurrentDictionary<string, SolvoMex.Lib.ProxyLineInfo>> ProxyLinesByHost = new ConcurrentDictionary<string, ConcurrentDictionary<string, SolvoMex.Lib.ProxyLineInfo>>();

    public static ConcurrentDictionary<string, string> ResolvedUrls = new ConcurrentDictionary<string, string>();

    public static ConcurrentDictionary<string, ProxyTarget> CachedItems = new ConcurrentDictionary<string, ProxyTarget>();

    /// <summary>
    /// Plain collections with no lock of their own in this class.
    /// </summary>
    public static HashSet<string> SeenKeys = new HashSet<string>();

    public static Dictionary<string, ResourceHandler> ServerProfiles = new Dictionary<string, ResourceHandler>();

    public static MitmManager GoLocalCacheMitmManager = null;

    public static MitmManager TokenizationMitmManager = null;

    /// <summary>
    /// Marked volatile so a flag written on one thread is seen by readers on other threads without
    /// a lock.
    /// </summary>
    public static volatile bool IsPreInitialized = false;

    public static volatile bool IsInitialized = false;

    public static DateTime LastInitializeTime = default(DateTime);

    /// <summary>
    /// The exit is under way.
    /// </summary>
    public static volatile bool Exiting = false;

    /// <summary>
    /// The area code the maker's pre-init reported; Language.System when it named none, with
    /// SystemAppeared set.
    /// </summary>
    public static string AppearedLanguage = string.Empty;

    public static bool SystemAppeared = false;

    public static volatile bool CertIsInstalled = false;

    public static LogWriter GetImportantMemo()
    {
        // The lock covers only fetching the reference; writes through the returned writer are not
        // guarded by it.
        using (errorLogLock.EnterScope()) return errorLog;
    }

    private static string networkMode = string.Empty;

    public static string GetNetworkMode()
    {
        using (connectedLock.EnterScope()) return networkMode;
    }

    public static void SetNetworkMode(string mode)
    {
        // Null is stored as empty, so readers never get null.
        using (connectedLock.EnterScope()) networkMode = mode ?? string.Empty;
    }

    private static DateTime gameLineFailedAt = default(DateTime);

    /// <summary>
    /// The slow game line counts as down for a minute after it last failed.
    /// </summary>
    public static bool IsGameLineAvailable()
    {
        // Compares UTC now with the stored time, so MarkGameLineFailure needs a UTC time; with the
        // default value the line counts as available. E.g. a failure at 12:00:00 leaves the line
        // down until just after 12:01:00.
        using (lastCheckLock.EnterScope()) return (DateTime.UtcNow - gameLineFailedAt).TotalSeconds > 60;
    }

    public static void MarkGameLineFailure(DateTime failedAt)
    {
        using (lastCheckLock.EnterScope()) gameLineFailedAt = failedAt;
    }

    private static string userName = string.Empty;

    private static bool isVip = false;

    private static DateTime expireTime = default(DateTime);

    private static bool accessAllowed = true;

    /// <summary>
    /// Takes the account the maker's sign-in answered with; an empty token signs out.
    /// </summary>
    public static void SetLogin(string token, string user, bool vip, DateTime expire)
    {
        // All sign-in fields change under one lock, so a reader never sees the token of one
        // sign-in with the expiry of another; each sign-in also restores access.
        using (currentTokenLock.EnterScope())
        {
            currentToken = token ?? string.Empty;
            userName = user ?? string.Empty;
            isVip = vip;
            expireTime = expire;
            // The sign-in moment is taken in local time, as is the expiry check in HasFullAccess.
            lastConnectTime = DateTime.Now;
            accessAllowed = true;
        }
    }

    public static string GetToken()
    {
        using (currentTokenLock.EnterScope()) return currentToken;
    }

    public static bool HasLogedIn()
    {
        using (currentTokenLock.EnterScope()) return !string.IsNullOrEmpty(currentToken);
    }

    public static bool GetIsVIP()
    {
        using (currentTokenLock.EnterScope()) return isVip;
    }

    public static DateTime GetLoginDateTime()
    {
        using (currentTokenLock.EnterScope()) return lastConnectTime;
    }

    public static string GetUserName()
    {
        using (currentTokenLock.EnterScope()) return userName;
    }

    public static DateTime GetExpireTime()
    {
        using (currentTokenLock.EnterScope()) return expireTime;
    }

    /// <summary>
    /// Taken away when the maker's server refuses a download.
    /// </summary>
    public static void SetAccessAllowed(bool allowed)
    {
        // The next SetLogin sets this back to true.
        using (currentTokenLock.EnterScope()) accessAllowed = allowed;
    }

    /// <summary>
    /// A signed-in, paid account whose time has not run out, and that no refusal has taken away.
    /// </summary>
    public static bool HasFullAccess()
    {
        // All four conditions are read under the same lock; an expired time, a non-VIP account or
        // a refusal each deny access even with a token. Expiry is compared with local
        // DateTime.Now, so expire must be in local time.
        using (currentTokenLock.EnterScope())
            return !string.IsNullOrEmpty(currentToken) && isVip && expireTime > DateTime.Now && accessAllowed;
    }
}
