namespace SolvoMex.Modules.DmmAigis;

public static class ModuleConfig
{
	public static bool AutoDownloadCache_AllPC { get; set; } = false;
	public static bool AutoDownloadCache_R18PC { get; set; } = false;
	public static bool AutoDownloadCache_AllMobile { get; set; } = false;
	public static bool AutoDownloadCache_R18Mobile { get; set; } = false;
	public static bool UseGameScreen2x { get; set; } = false;
	public static bool UseLocalCache { get; set; } = true;
	public static bool UseRemoteCache { get; set; } = true;
	public static bool NetAccel { get; set; } = true;
	public static bool TranslateCn { get; set; } = false;

	static ModuleConfig()
	{
		string ns = typeof(ModuleConfig).Namespace;
		if (ns != null)
			ModuleConfigRegistry.Register(ns);
	}
}
