using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using SolvoMex;
using SolvoMex.Global;
using SolvoMex.StableLib.Helper;

/// <summary>
/// The program's settings: one object, Config, kept as JSON in the data folder. Module configs
/// are kept per namespace by ModuleConfigRegistry.
/// </summary>
internal sealed class SettingsProvider
{
    public static string SettingsPath => Path.Combine(Predefine.DataDirectory, "Settings.json");

    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = true, IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

    private static SettingsProvider? config;

    public int LocalProxyPort { get; set; } = 8099;
    public bool AllowRemoteConnection { get; set; }
    public string LanguageCode { get; set; } = Lang.DefaultLanguageCode;
    public bool EnhanceMediaAccel { get; set; }
    public bool ProxyUseSsl { get; set; }
    public bool ShowModuleStatusBar { get; set; }
    public bool AutoUpdate { get; set; }
    public string NetworkLine { get; set; } = string.Empty;
    public bool EnableTunMode { get; set; }
    public ModulesStatus ModulesStatus { get; set; } = new();

    /// <summary>
    /// The address of the maker's API; by default the stand-in on this machine.
    /// </summary>
    public string ApiServer { get; set; } = "http://127.0.0.1:18080";

    /// <summary>
    /// The program the TUN switch starts; empty when there is none.
    /// </summary>
    public string SudoHelperPath { get; set; } = string.Empty;

    public const string AutoDownloadCache_AllPCKeyName = "AutoDownloadCache_AllPC";
    public const string AutoDownloadCache_R18PCKeyName = "AutoDownloadCache_R18PC";
    public const string AutoDownloadCache_AllMobileKeyName = "AutoDownloadCache_AllMobile";
    public const string AutoDownloadCache_R18MobileKeyName = "AutoDownloadCache_R18Mobile";
    public const string UseGameScreen2xKeyName = "UseGameScreen2x";
    public const string UseLocalCacheKeyName = "UseLocalCache";
    public const string UseRemoteCacheKeyName = "UseRemoteCache";
    public const string NetAccelKeyName = "NetAccel";
    public const string TranslateCnKeyName = "TranslateCn";

    /// <summary>
    /// The saved settings, read on first use; defaults when there are none or they cannot be read.
    /// </summary>
    public static SettingsProvider Config => config ??= Load();

    public static ModulesStatus GetModuleSettings() => Config.ModulesStatus;

    private static SettingsProvider Load()
    {
        try
        {
            if (File.Exists(SettingsPath))
                return JsonSerializer.Deserialize<SettingsProvider>(File.ReadAllText(SettingsPath), JsonOptions) ?? new();
        }
        catch (Exception ex)
        {
            RuntimeState.MainLog.Writer(ex.ToString());
        }
        return new();
    }

    /// <summary>
    /// Applies the language and writes the settings. A language that cannot be loaded throws and
    /// puts the current one back into LanguageCode.
    /// </summary>
    public static void Save()
    {
        if (Config.LanguageCode != Lang.CurrentLanguageCode)
        {
            try { Lang.SetLanguage(Config.LanguageCode); }
            catch
            {
                Config.LanguageCode = Lang.CurrentLanguageCode;
                throw;
            }
        }
        Directory.CreateDirectory(Predefine.DataDirectory);
        File.WriteAllText(SettingsPath, JsonSerializer.Serialize(Config, JsonOptions));
    }

    /// <summary>
    /// Writes the config of the module whose namespace is given.
    /// </summary>
    public static void Save(string moduleNamespace) => ModuleConfigRegistry.Save(moduleNamespace);
}
