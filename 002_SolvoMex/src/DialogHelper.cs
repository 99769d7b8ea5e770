/*
 * Provides static UI helpers: a yes/no prompt that unlocks the cache swap, a wrapper that awaits
 * the program's default task, and small self-closing notice windows. Notices are created and
 * closed through the UI dispatcher, and a shared list tracks which ones are still open.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Threading;
using Avalonia.Controls;
using SolvoMex.Modules;
using SolvoMex.Modules.DmmAigis;
using SolvoMex.StableLib;
using SolvoMex.StableLib.Control;
using SolvoMex.StableLib.Helper;

internal sealed class DialogHelper
{
    public static async void UnlockLocalStaticGameFilesCacheLocalSaveSettings()
    {
        // Only an explicit Yes starts the unlock; No is the default result, and closing the box
        // any other way does nothing.
        if (await MessageBoxManager.Show(null, Lang.Get("zh_CN|是否解封本地静态资源缓存区文件交换功能？|en_US|You|ja_JP|You|ko_KR|You"), Lang.Get("zh_CN|温馨提示|en_US|You|ja_JP|You|ko_KR|You"), MessageBoxButton.YesNo, MessageBoxImage.Information, MessageBoxResult.No) == MessageBoxResult.Yes)
        {
            await Program.UnlockStaticGameFilesCacheSwap();
        }
    }

    public static async Task AwaitDefaultTask()
    {
        await Program.RunDefaultTask();
    }

    /// <summary>
    /// Holds every notice that is still open; it is only touched inside UIThread.Post callbacks or
    /// the Closed event.
    /// </summary>
    private static readonly List<Window> Notifications = [];

    /// <summary>
    /// Shows a small notice that closes itself after the given milliseconds.
    /// </summary>
    public static void Notify(string title, string message, int milliseconds)
    {
        Dispatcher.UIThread.Post(() =>
        {
            var window = new Window
            {
                Title = title,
                Width = 320,
                SizeToContent = SizeToContent.Height,
                CanResize = false,
                ShowActivated = false,
                Topmost = true,
                Content = new TextBlock { Text = message, TextWrapping = Avalonia.Media.TextWrapping.Wrap, Margin = new(15) },
            };
            // Removing the window on Closed keeps the list accurate whether the timer or CloseAll
            // closes it.
            window.Closed += (_, _) => Notifications.Remove(window);
            Notifications.Add(window);
            window.Show();
            // Closes the notice once after the given delay; for example, 3000 closes it after
            // three seconds.
            DispatcherTimer.RunOnce(window.Close, System.TimeSpan.FromMilliseconds(milliseconds));
        });
    }

    /// <summary>
    /// Closes every notice still open.
    /// </summary>
    public static void CloseAll()
    {
        Dispatcher.UIThread.Post(() =>
        {
            // Closing can remove the window from Notifications through the Closed handler, so the
            // loop walks a copy to avoid changing the list it enumerates.
            foreach (var window in Notifications.ToArray()) window.Close();
        });
    }
}
