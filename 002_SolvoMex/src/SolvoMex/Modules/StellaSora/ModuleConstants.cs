using System.IO;

using SolvoMex.Global;

namespace SolvoMex.Modules.StellaSora;

internal sealed class ModuleConstants
{
	public const string ModuleKey = "StellaSora";

	public const string SearchTags = "星塔旅人,StellaSora,Stella Sora,yostar,悠星,日服";

	/// <summary>
	/// Computed once when the type initializes, so later changes to Predefine.DataDirectory are not seen.
	/// </summary>
	public static string ModuleDataPath = Path.Combine(Predefine.DataDirectory, "Modules", "StellaSora");
}
