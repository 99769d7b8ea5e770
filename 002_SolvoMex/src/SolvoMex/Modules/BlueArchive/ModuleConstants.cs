/*
 * Fixed module key, comma-separated search keywords, data folder path and supported language codes
 * for one module.
 */
using System.Collections.Generic;
using System.IO;

using SolvoMex.Global;

namespace SolvoMex.Modules.BlueArchive;

internal sealed class ModuleConstants
{
	public const string ModuleKey = "BlueArchive";

	public const string SearchTags = "蔚蓝档案,碧蓝档案,BlueArchive,Blue Archive,yostar,悠星,日服";

	/// <summary>
	/// Combined once, at type initialization, from Predefine.DataDirectory.
	/// </summary>
	public static string ModuleDataPath = Path.Combine(Predefine.DataDirectory, "Modules", "BlueArchive");

	public static HashSet<string> SupportedLanguages = ["zh-CN", "zh-TW", "en-US"];
}
