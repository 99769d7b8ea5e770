using SolvoMex.StableLib.Helper;

namespace SolvoMex.Global;

/// <summary>
/// Language keys and fixed texts of the options window.
/// </summary>
internal static class Str
{
    public const string Error = "MessageBox_Message_Error";
    public const string Kindness = "Kindness";
    public const string NeedNumberByOneToSixtyFive = "NeedNumberByOneToSixtyFive";
    public const string NeedRestart = "NeedRestart";

    /// <summary>
    /// The entry's address on this machine; the port follows it.
    /// </summary>
    public const string Local = "http://127.0.0.1:";

    /// <summary>
    /// The path the proxy serves the PAC script at (ProxyClient.RunStaticResource).
    /// </summary>
    public static string ProxyScript => StringDecoder.Decode(-2123429638);

    public static string System => Lang.Get("LocalArea_System");

    public static string UnknownArea => Lang.Get("UnknownArea");
}
