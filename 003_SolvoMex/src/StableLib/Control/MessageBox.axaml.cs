/*
 * Shows a modal dialog with a title, a text and a button set picked by MessageBoxButton, and
 * returns the result of the button that closed it. Show builds the buttons through a local helper,
 * and every button, the helper and the Closed handler share one captured result variable. A click
 * stores its result and closes the window, then Closed hands the stored result to a
 * TaskCompletionSource that Show awaits. MessageBoxManager forwards to Show.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using SolvoMex.StableLib.Helper;
using System.Text.Json;

namespace SolvoMex.StableLib.Control;

public enum MessageBoxResult { OK, Cancel, Yes, No }
public enum MessageBoxButton { OK, OKCancel, YesNo, YesNoCancel }
public enum MessageBoxImage
{
    /// <summary>
    /// Several names share a value, so Hand, Stop and Error are equal, as are Exclamation and
    /// Warning.
    /// </summary>
    None = 0,
    Hand = Stop,
    Stop = 0x10,
    Error = 0x10,
    Question = 0x20,
    Exclamation = 0x30,
    Warning = 0x30,
    Asterisk = 0x40,
    Information = Asterisk
}
public partial class MessageBox : Window
{
    public MessageBox()
    {
        InitializeComponent();
        if (!ControlHelper.IsDesignMode(this))
        {

        }
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public static async Task<MessageBoxResult> Show(
    Window? parent,
    string text,
    string title,
    MessageBoxButton buttons)
    {
        // Each default button overwrites this, so the last one added wins: OKCancel and
        // YesNoCancel end on Cancel, YesNo on No. Closing the window without a click returns that
        // value.
        MessageBoxResult res = MessageBoxResult.OK;
        MessageBox? msgbox = new(); msgbox.Title = title;
        var textBlock = msgbox.FindControl<TextBlock>("Text");
        // Null-conditional assignment: with no control named "Text", the message is dropped and no
        // error is raised.
        textBlock?.Text = text;

        var buttonPanel = msgbox.FindControl<StackPanel>("Buttons");
        Button? defaultBtn = null;

        void AddButtonIf(bool cond, string caption, MessageBoxResult r, bool def = false)
        {
            if (!cond) return;

            var btn = new Button { Content = caption };
            // Stores the result before closing, because the Closed handler reads res once the
            // window shuts.
            btn.Click += (_, __) =>
            {
                res = r;
                ControlHelper.CloseWindow(msgbox);
            };

            buttonPanel?.Children.Add(btn);

            // Marks the result returned when the window closes without a click, and the button
            // that gets focus on open.
            if (def)
            {
                res = r;
                defaultBtn = btn;
            }
        }
        AddButtonIf(buttons is MessageBoxButton.OK or MessageBoxButton.OKCancel, Lang.Get("Button_OK"), MessageBoxResult.OK, def: true);
        AddButtonIf(buttons is MessageBoxButton.YesNo or MessageBoxButton.YesNoCancel, Lang.Get("Button_Yes"), MessageBoxResult.Yes);
        AddButtonIf(buttons is MessageBoxButton.YesNo or MessageBoxButton.YesNoCancel, Lang.Get("Button_No"), MessageBoxResult.No, def: true);
        AddButtonIf(buttons is MessageBoxButton.OKCancel or MessageBoxButton.YesNoCancel, Lang.Get("Button_Cancel"), MessageBoxResult.Cancel, def: true);
        var tcs = new TaskCompletionSource<MessageBoxResult>();

        msgbox.Closed += (_, __) =>
        {
            tcs.TrySetResult(res);
        };
        if (defaultBtn is not null)
        {
            msgbox.Opened += (_, __) => defaultBtn.Focus();
        }
        if (parent is not null)
        {
            msgbox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            await msgbox.ShowDialog(parent);
        }
        else
        {
            msgbox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            await msgbox.ShowDialog();
        }
        // Resolves through TrySetResult in the Closed handler, so it holds the last stored result.
        return await tcs.Task;
    }
}
public class MessageBoxManager
{
    static async public Task<MessageBoxResult> Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.OK)
    {
        return await MessageBox.Show(owner, messageBoxText, caption, button);
    }
}
