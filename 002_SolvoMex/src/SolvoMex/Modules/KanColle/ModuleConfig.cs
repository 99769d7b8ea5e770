namespace SolvoMex.Modules.KanColle;

public static class ModuleConfig
{
	public const string ConfigName_AutoDownloadCache = "AutoDownloadCache";
	public const string ConfigName_UseLocalCache = "UseLocalCache";
	public const string ConfigName_LocalHack_UseFullBook = "LocalHack_UseFullBook";
	public const string ConfigName_UseGameScreen2x = "UseGameScreen2x";

	public static bool AutoDownloadCache { get; set; } = false;
	public static bool UseLocalCache { get; set; } = true;
	public static bool LocalHack_UseFullBook { get; set; } = false;
	public static bool UseGameScreen2x { get; set; } = false;

	static ModuleConfig()
	{
		string ns = typeof(ModuleConfig).Namespace;
		if (ns != null)
			ModuleConfigRegistry.Register(ns);
	}

	/// <summary>
	/// Writes the settings to the file given, the one Register reads.
	/// </summary>
	public static void Serialize(string path) => ModuleConfigRegistry.Serialize(typeof(ModuleConfig), path);
}
