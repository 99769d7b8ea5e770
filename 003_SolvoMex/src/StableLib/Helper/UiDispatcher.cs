using Avalonia.Threading;

namespace SolvoMex.StableLib.Helper;

public static class UiDispatcher
{
    /// <summary>
    /// Runs the action on the UI thread and waits for it.
    /// </summary>
    public static void Invoke(Action action) => Dispatcher.UIThread.Invoke(action);
}
