using System.IO;

using SolvoMex.Global;

namespace SolvoMex.Modules.DmmAigis;

internal sealed class ModuleConstants
{
	public static string ModuleDataPath = Path.Combine(Predefine.DataDirectory, "Modules", ModuleInfomation.ModuleID);

	/// <summary>
	/// The folder the static game files are cached in.
	/// </summary>
	public static string LocalStaticGameFilesHashSaveDataRootPath = Path.Combine(Predefine.DataDirectory, "Cache", ModuleInfomation.ModuleID);

	/// <summary>
	/// The file the cache check keeps its results in.
	/// </summary>
	public static string LocalStaticGameFilesHashSaveDataTempPath = Path.Combine(ModuleDataPath, "GameCacheCheckSave.json");
}

internal static class ModuleInfomation
{
	public const string ModuleID = "DmmAigis";
}
