using System;
using System.Collections.Generic;
using System.Globalization;

namespace SolvoMex.StableLib.Global;

public static class StablePredefine
{
    /// <summary>
    /// Orders names as Chinese readers expect, so mixed Chinese and Latin names sort by reading.
    /// </summary>
    public static readonly IComparer<string> ComparerChinese = StringComparer.Create(new CultureInfo("zh-CN"), true);

    public static readonly bool IsWindowsOS = OperatingSystem.IsWindows();
}
