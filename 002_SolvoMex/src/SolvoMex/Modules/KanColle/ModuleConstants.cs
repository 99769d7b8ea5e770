using System.IO;

using SolvoMex.Global;

namespace SolvoMex.Modules.KanColle;

internal sealed class ModuleConstants
{
	public const string ModuleKey = "KanColle";

	public static string ModuleDataPath = Path.Combine(Predefine.DataDirectory, "Modules", "KanColle");

	/// <summary>
	/// The cache folders of the modules, each named after its module's MemoFilename.
	/// </summary>
	public static string CacheRoot = Path.Combine(Predefine.DataDirectory, "Cache");

	/// <summary>
	/// The file the cache check of the default game server keeps its results in.
	/// </summary>
	public static string GameCacheCheckFile = Path.Combine(ModuleDataPath, "GameCacheCheckSave.json");

	public static string GetConfigLocation() => ModuleConfigRegistry.GetConfigPath(typeof(ModuleConfig).Namespace!);
}
