namespace SolvoMex.StableLib.Helper;
using System.Collections;
using Avalonia.Controls;
using Avalonia.Media;

public static partial class ControlHelper
{
    /// <summary>
    /// Returns the visibility it set, so a call can pass it on to another control.
    /// </summary>
    public static bool SetVisible(this Control control, bool visible = true)
    {
        control.IsVisible = visible;
        return visible;
    }

    public static bool GetVisible(this Control control) => control.IsVisible;

    public static void SetItemsSource(this ItemsControl control, IEnumerable? items) => control.ItemsSource = items;

    public static void SetItemsSource(this DataGrid grid, IEnumerable? items) => grid.ItemsSource = items;

    public static void CloseWindow(Window window) => window.Close();

    public static IBrush ParseBrush(string color) => Brush.Parse(color);

    /// <summary>
    /// Shows the window and completes when it closes; for a dialog that has no owner window.
    /// </summary>
    public static Task ShowDialog(this Window window)
    {
        var closed = new TaskCompletionSource();
        window.Closed += (_, _) => closed.TrySetResult();
        window.Show();
        return closed.Task;
    }
}
