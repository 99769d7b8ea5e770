/*
 * Helpers for Avalonia controls; IsDesignMode answers from Avalonia's global design-mode flag and
 * ignores the control passed in.
 */
namespace SolvoMex.StableLib.Helper;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Threading;
using SolvoMex.StableLib.Control;
using SolvoMex.StableLib.Lib;
using SolvoMex.StableLib.Style;
using System.Collections.Concurrent;
using System.Text.Json;
public static partial class ControlHelper
{
    /// <summary>
    /// It is only for Avalonia, not for WinForms.
    /// </summary>
    public static bool IsDesignMode(Control control)
    {
        return Design.IsDesignMode;
    }
}
