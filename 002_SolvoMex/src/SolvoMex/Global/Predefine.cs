using System;
using System.IO;
using System.Reflection;

namespace SolvoMex.Global;

/// <summary>
/// The program's folders and version: everything it keeps lives under the program folder.
/// </summary>
internal static class Predefine
{
    public static readonly string ddw = AppContext.BaseDirectory;

    public static readonly string dat = Path.Combine(ddw, "Data");

    public static readonly string ddv = Path.Combine(dat, "Logs");

    public static readonly string Path_Log_Crash = ddv;

    public static readonly string SoftwareVersion = Assembly.GetExecutingAssembly().GetName().Version?.ToString(3) ?? "0.0.0";
}
