using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using SolvoMex.Global;
using SolvoMex.StableLib.Control;
using SolvoMex.StableLib.Helper;

namespace SolvoMex.AppWindows;

/// <summary>
/// Signs in to the maker's server; one window at a time.
/// </summary>
public class Window_Login : Window
{
    /// <summary>
    /// This is the open window, cleared on Closed so the next ShowOne makes a new one.
    /// </summary>
    private static Window_Login? _current;

    private TextBox? TextBox_UserName = null;
    private TextBox? TextBox_Password = null;
    private Button? Button_Login = null;

    public Window_Login()
    {
        InitializeComponent();
        if (ControlHelper.IsDesignMode(this)) return;
        InitUiName();
        Tools.SetWindowIcon(this);
        BindUiEvent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    private void InitUiName()
    {
        TextBox_UserName = this.FindControl<TextBox>(nameof(TextBox_UserName));
        TextBox_Password = this.FindControl<TextBox>(nameof(TextBox_Password));
        Button_Login = this.FindControl<Button>(nameof(Button_Login));
    }

    private void BindUiEvent()
    {
        Button_Login?.Click += Button_Login_Click;
        Closed += (sender, e) => _current = null;
    }

    /// <summary>
    /// Shows the sign-in window over the owner, or brings the open one forward; as a dialog when
    /// asked.
    /// </summary>
    public static void ShowOne(Window owner, bool isDialog)
    {
        if (_current != null)
        {
            _current.Activate();
            return;
        }
        _current = new Window_Login();
        // The dialog's task is discarded, so ShowOne returns at once even as a dialog.
        if (isDialog) _ = _current.ShowDialog(owner); else _current.Show(owner);
    }

    private async void Button_Login_Click(object? sender, RoutedEventArgs e)
    {
        // The name is trimmed; the password is taken exactly as typed.
        var user = TextBox_UserName?.Text?.Trim() ?? string.Empty;
        var password = TextBox_Password?.Text ?? string.Empty;
        if (user.Length == 0 || password.Length == 0)
        {
            await MessageBoxManager.Show(this, Lang.Get("Window_Login_NeedUserAndPassword"), Lang.Get(Str.Kindness), MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }
        // The button is off during the call so a second click cannot send a second sign-in.
        // finally turns it back on, even after Close.
        Button_Login?.IsEnabled = false;
        try
        {
            await ServerClient.SignIn(user, password);
            Close();
        }
        catch (Exception ex)
        {
            // Both a server refusal (its message) and a network failure end up here.
            await MessageBoxManager.Show(this, ex.Message, Lang.Get(Str.Error), MessageBoxButton.OK, MessageBoxImage.Error);
        }
        finally
        {
            Button_Login?.IsEnabled = true;
        }
    }
}
