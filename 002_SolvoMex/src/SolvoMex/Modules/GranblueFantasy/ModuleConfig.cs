namespace SolvoMex.Modules.GranblueFantasy;

public static class ModuleConfig
{
	public static bool UseRemoteCache { get; set; } = false;

	static ModuleConfig()
	{
		string ns = typeof(ModuleConfig).Namespace;
		if (ns != null)
			ModuleConfigRegistry.Register(ns);
	}
}

internal static class ModuleNames
{
	/// <summary>
	/// The module's key, under which its page and config messages go.
	/// </summary>
	public const string e16a69e0 = "GranblueFantasy";
}
