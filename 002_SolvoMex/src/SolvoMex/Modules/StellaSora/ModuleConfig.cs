/*
 * The static constructor registers this namespace once, before NetAccel (default true) is first
 * read or set.
 */
namespace SolvoMex.Modules.StellaSora;

public static class ModuleConfig
{
	public static bool NetAccel { get; set; } = true;

	static ModuleConfig()
	{
		string ns = typeof(ModuleConfig).Namespace;
		if (ns != null)
			ModuleConfigRegistry.Register(ns);
	}
}
