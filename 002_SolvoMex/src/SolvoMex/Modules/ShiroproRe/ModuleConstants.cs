using System.IO;

using SolvoMex.Global;

namespace SolvoMex.Modules.ShiroproRe;

internal sealed class ModuleConstants
{
	public const string ModuleKey = "ShiroproRe";

	public static string ModuleDataPath = Path.Combine(Predefine.DataDirectory, "Modules", ModuleKey);

	/// <summary>
	/// The folder the login data and game files are cached in.
	/// </summary>
	public static string UserShiroRe_LocalCache_LoginData = Path.Combine(Predefine.DataDirectory, "Cache", ModuleKey);

	/// <summary>
	/// The file the cache check keeps its results in.
	/// </summary>
	public static string UserShiroRe_LocalCache_PortData = Path.Combine(ModuleDataPath, "GameCacheCheckSave.json");
}
