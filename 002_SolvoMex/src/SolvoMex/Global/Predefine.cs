using System;
using System.IO;
using System.Reflection;

namespace SolvoMex.Global;

/// <summary>
/// The program's folders and version: everything it keeps lives under the program folder.
/// </summary>
internal static class Predefine
{
    public static readonly string ProgramDirectory = AppContext.BaseDirectory;

    public static readonly string DataDirectory = Path.Combine(ProgramDirectory, "Data");

    public static readonly string LogDirectory = Path.Combine(DataDirectory, "Logs");

    public static readonly string Path_Log_Crash = LogDirectory;

    public static readonly string SoftwareVersion = Assembly.GetExecutingAssembly().GetName().Version?.ToString(3) ?? "0.0.0";
}
