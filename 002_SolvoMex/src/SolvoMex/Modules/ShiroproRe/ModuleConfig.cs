namespace SolvoMex.Modules.ShiroproRe;

public static class ModuleConfig
{
	public static bool UseLocalCache { get; set; } = true;
	public static bool AutoDownloadCache { get; set; } = false;
	public static bool UseRemoteCache { get; set; } = true;
	public static bool NetAccel { get; set; } = true;
	public static bool UseGameScreen2x { get; set; } = false;

	static ModuleConfig()
	{
		string ns = typeof(ModuleConfig).Namespace;
		if (ns != null)
			ModuleConfigRegistry.Register(ns);
	}
}
