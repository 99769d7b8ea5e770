/*
 * Shows and edits the program's global settings: when the window loads, it copies values from
 * Config into its controls, and each later user change writes back to Config and calls
 * SettingsProvider.Save. ResetUI redraws the derived text and the certificate status, both at load
 * and each time the window becomes visible again. Current caches a single instance, and closing
 * only hides it unless RuntimeState.Exiting is set. The local port is edited in place: a button
 * swaps the label for a text box, and a matching Enter or Escape key-down and key-up pair commits
 * or cancels the edit.
 */
using SolvoMex.Global;
using SolvoMex.StableLib.Control;
using SolvoMex.StableLib.Global;
using SolvoMex.StableLib.Helper;
using System;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Platform;
using WindowState = Avalonia.Controls.WindowState;
using static SettingsProvider;

namespace SolvoMex.AppWindows;

[Serializable]
public class Window_GlobalOptions : Window
{
    /// <summary>
    /// Stays false until Window_GlobalOptions_Load has filled the controls, so the SelectionChanged
    /// raised when Load assigns the saved language is ignored instead of saving it back; the click
    /// handlers check it too.
    /// </summary>
    private bool WindowIsLoaded = false;
    /// <summary>
    /// Every control field is null until InitUiName runs, and stays null if the markup has no
    /// element of that name, which is why each use goes through ?. or a null check.
    /// </summary>
    private ComboBox ComboBox_Language = null;
    private TextBlock TextBlock_LocalAreaText = null;
    private TextBlock TextBlock_LocalPortValue = null;
    private TextBox TextBox_LocalPortValue = null;
    private Button Button_ChangeLocalPort = null;
    private TextBox TextBox_PacAutoProxyScriptPath = null;
    private ToggleButton ToggleButton_PacAutoProxyScriptPath = null;
    private Button Button_ConfigModulesSelect = null;
    private TextBlock TextBlock_WARNING_ModulesSelectChange = null;
    private TextBlock TextBlock_HttpsCertStatus_DoesNotSupportDetection = null;
    private TextBlock TextBlock_HttpsCertStatus_NotInstalled = null;
    private TextBlock TextBlock_HttpsCertStatus_Customize = null;
    private TextBlock TextBlock_NotInitialized = null;
    private TextBlock TextBlock_HttpsCertStatus_Installed = null;
    private Button Button_HttpsCertInstall = null;
    private CheckBox CheckBox_EnhanceMediaAccel = null;
    private CheckBox CheckBox_AllowRemoteConnection = null;
    private CheckBox CheckBox_UseHttpDownloadGameCache = null;
    private CheckBox CheckBox_ShowModuleStatusBar = null;
    private CheckBox CheckBox_ProxyUseSsl = null;
    private CheckBox CheckBox_AutoUpdate = null;
    private CheckBox CheckBox_StartupAutorun = null;

    /// <summary>
    /// Raised only around the programmatic reselection in the language error path, so the
    /// SelectionChanged event that reselection causes returns at once.
    /// </summary>
    private bool IsNoSelectLanguage = false;
    /// <summary>
    /// Holds Escape or Enter from the port box's KeyDown; KeyUp acts only when the released key
    /// equals it, so a key-up whose key-down happened elsewhere does nothing.
    /// </summary>
    private Key LastDownFunctionKey = Key.None;

    //窗口实例
    private static Window_GlobalOptions? _current; 

    //单实例类

    public Window_GlobalOptions()
    {
        // Must run before InitUiName, because FindControl can only find names once the markup has
        // been loaded.
        InitializeComponent();
        // In the designer only the markup is loaded, with no lookups, icon or event wiring.
        if (!ControlHelper.IsDesignMode(this))
        {
            InitUiName();
            Tools.SetWindowIcon(this);
            BindUiEvent();
            // The autorun option is hidden on non-Windows systems.
            if (!StablePredefine.IsWindowsOS) CheckBox_StartupAutorun?.SetVisible(false);
        }
    }

    private void InitUiName()
    {
        ComboBox_Language = this.FindControl<ComboBox>(nameof(ComboBox_Language));
        TextBlock_LocalAreaText = this.FindControl<TextBlock>(nameof(TextBlock_LocalAreaText));
        TextBlock_LocalPortValue = this.FindControl<TextBlock>(nameof(TextBlock_LocalPortValue));
        TextBox_LocalPortValue = this.FindControl<TextBox>(nameof(TextBox_LocalPortValue));
        Button_ChangeLocalPort = this.FindControl<Button>(nameof(Button_ChangeLocalPort));
        TextBox_PacAutoProxyScriptPath = this.FindControl<TextBox>(nameof(TextBox_PacAutoProxyScriptPath));
        ToggleButton_PacAutoProxyScriptPath = this.FindControl<ToggleButton>(nameof(ToggleButton_PacAutoProxyScriptPath));
        Button_ConfigModulesSelect = this.FindControl<Button>(nameof(Button_ConfigModulesSelect));
        TextBlock_WARNING_ModulesSelectChange = this.FindControl<TextBlock>(nameof(TextBlock_WARNING_ModulesSelectChange));
        TextBlock_HttpsCertStatus_DoesNotSupportDetection = this.FindControl<TextBlock>(nameof(TextBlock_HttpsCertStatus_DoesNotSupportDetection));
        TextBlock_HttpsCertStatus_NotInstalled = this.FindControl<TextBlock>(nameof(TextBlock_HttpsCertStatus_NotInstalled));
        TextBlock_HttpsCertStatus_Customize = this.FindControl<TextBlock>(nameof(TextBlock_HttpsCertStatus_Customize));
        TextBlock_NotInitialized = this.FindControl<TextBlock>(nameof(TextBlock_NotInitialized));
        TextBlock_HttpsCertStatus_Installed = this.FindControl<TextBlock>(nameof(TextBlock_HttpsCertStatus_Installed));
        Button_HttpsCertInstall = this.FindControl<Button>(nameof(Button_HttpsCertInstall));
        CheckBox_EnhanceMediaAccel = this.FindControl<CheckBox>(nameof(CheckBox_EnhanceMediaAccel));
        CheckBox_AllowRemoteConnection = this.FindControl<CheckBox>(nameof(CheckBox_AllowRemoteConnection));
        CheckBox_UseHttpDownloadGameCache = this.FindControl<CheckBox>(nameof(CheckBox_UseHttpDownloadGameCache));
        CheckBox_ShowModuleStatusBar = this.FindControl<CheckBox>(nameof(CheckBox_ShowModuleStatusBar));
        CheckBox_ProxyUseSsl = this.FindControl<CheckBox>(nameof(CheckBox_ProxyUseSsl));
        CheckBox_AutoUpdate = this.FindControl<CheckBox>(nameof(CheckBox_AutoUpdate));
        CheckBox_StartupAutorun = this.FindControl<CheckBox>(nameof(CheckBox_StartupAutorun));
    }

    /// <summary>
    /// 窗口实例
    /// </summary>
    public static Window_GlobalOptions Current
    {
        get
        {
            // Created on first access and then reused; the Closing handler hides the window rather
            // than closing it, so this reference stays usable.
            if (_current == null) _current = new Window_GlobalOptions();
            return _current;
        }
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    private void BindUiEvent()
    {
        //Window
        this.Closing += Window_GlobalOptions_Closing;

        //ComboBox
        ComboBox_Language?.SelectionChanged += ComboBox_Language_SelectionChanged;

        //Button
        Button_ChangeLocalPort?.Click += Button_ChangeLocalPort_Click;
        Button_ConfigModulesSelect?.Click += Button_ConfigModulesSelect_Click;
        Button_HttpsCertInstall?.Click += Button_HttpsCertInstall_Click;

        //CheckBox
        CheckBox_EnhanceMediaAccel?.Click += CheckBox_EnhanceMediaAccel_Click;
        CheckBox_AllowRemoteConnection?.Click += CheckBox_AllowRemoteConnection_Click;
        CheckBox_ShowModuleStatusBar?.Click += CheckBox_ShowModuleStatusBar_Click;
        CheckBox_ProxyUseSsl?.Click += CheckBox_ProxyUseSsl_Click;
        CheckBox_AutoUpdate?.Click += CheckBox_AutoUpdate_Click;

        //TextBox
        TextBox_LocalPortValue?.KeyDown += TextBox_LocalPortValue_KeyDown;
        TextBox_LocalPortValue?.KeyUp += TextBox_LocalPortValue_KeyUp;

        TextBox_PacAutoProxyScriptPath?.GotFocus += TextBox_PacAutoProxyScriptPath_GotFocus;
        TextBox_PacAutoProxyScriptPath?.LostFocus += TextBox_PacAutoProxyScriptPath_LostFocus;

        //ToggleButton
        ToggleButton_PacAutoProxyScriptPath?.Click += ToggleButton_PacAutoProxyScriptPath_Click;

        // Listens for IsVisible changes through the generic PropertyChanged event, so a window
        // shown again after Hide refreshes its status text.
        this.PropertyChanged += (s, e) =>
        {
            if (e.Property == IsVisibleProperty)
                //侦听IsVisible属性
                Window_GlobalOptions_IsVisibleChanged(IsVisible);
        };
        this.Loaded += (sender, e) => Window_GlobalOptions_Load();
    }

    private void Window_GlobalOptions_Load()
    {
        // Assigning SelectedItem here raises SelectionChanged, but WindowIsLoaded is still false,
        // so nothing is saved; if no Code matches Config.LanguageCode, nothing is selected.
        ComboBox_Language?.SetItemsSource(Lang.LanguageList.Values);
        foreach (var languageItem in Lang.LanguageList.Values)
            if (Config.LanguageCode == languageItem.Code)
                ComboBox_Language?.SelectedItem = languageItem;
        CheckBox_EnhanceMediaAccel?.IsChecked = Config.EnhanceMediaAccel;
        CheckBox_AllowRemoteConnection?.IsChecked = Config.AllowRemoteConnection;
        CheckBox_ProxyUseSsl?.IsChecked = Config.ProxyUseSsl;
        CheckBox_ShowModuleStatusBar?.IsChecked = Config.ShowModuleStatusBar;
        CheckBox_StartupAutorun?.IsChecked = CheckIsStartupAutorun();
        CheckBox_AutoUpdate?.IsChecked = Config.AutoUpdate;
        ResetUI();

        // Set last, so that none of the assignments above can trigger a save.
        WindowIsLoaded = true;
    }

    /// <summary>
    /// Unless RuntimeState.Exiting is set, closing only hides the window and cancels, so the
    /// instance cached by Current stays reusable.
    /// </summary>
    private void Window_GlobalOptions_Closing(object sender, CancelEventArgs e)
    {
        //仅单实例通过
        if (!RuntimeState.Exiting)
        {
            // Hide plus e.Cancel keeps the instance alive for the next Current access; during exit
            // the close goes ahead.
            Hide();
            e.Cancel = true;
        }
    }

    /// <summary>
    /// 侦听IsVisible属性
    /// </summary>
    private void Window_GlobalOptions_IsVisibleChanged(bool isVisible)
    {
        if (isVisible) ResetUI();
    }

    private static bool CheckIsStartupAutorun()
    {
        return false;
    }

    /// <summary>
    /// 刷新 UI
    /// </summary>
    public void ResetUI()
    {
        // RegionInfo throws for a name it does not recognise, and the catch then shows
        // Str.UnknownArea instead.
        try
        {
            if (RuntimeState.AppearedLanguage == Language.System && RuntimeState.SystemAppeared)
                TextBlock_LocalAreaText?.Text = Str.System;
            else
                TextBlock_LocalAreaText?.Text = new System.Globalization.RegionInfo(RuntimeState.AppearedLanguage).DisplayName;
        }
        catch
        {
            TextBlock_LocalAreaText?.Text = Str.UnknownArea;
        }

        TextBlock_LocalPortValue?.Text = Config.LocalProxyPort.ToString();

        // Built by concatenating Str.Local, the current port and Str.ProxyScript, so it follows
        // any port change the next time ResetUI runs.
        TextBox_PacAutoProxyScriptPath?.Text = Str.Local + Config.LocalProxyPort + Str.ProxyScript;

        // Three states are covered: certificate not installed (status text and install button
        // shown), custom certificate (only the custom text shown), and otherwise (install button
        // and the no-detection text shown).
        if (!RuntimeState.CertIsInstalled)
        {
            TextBlock_HttpsCertStatus_NotInstalled?.SetVisible(true);
            Button_HttpsCertInstall?.SetVisible(true);
            TextBlock_HttpsCertStatus_Installed?.SetVisible(false);
            TextBlock_HttpsCertStatus_Customize?.SetVisible(false);
            TextBlock_NotInitialized?.SetVisible(false);
        }
        else
        {
            if (CertificateFactory.IsCustomCert)
            {
                TextBlock_NotInitialized?.SetVisible(false);
                TextBlock_HttpsCertStatus_NotInstalled?.SetVisible(false);
                Button_HttpsCertInstall?.SetVisible(false);
                TextBlock_HttpsCertStatus_Installed?.SetVisible(false);
                TextBlock_HttpsCertStatus_Customize?.SetVisible(true);
            }
            else
            {
                TextBlock_NotInitialized?.SetVisible(false);
                TextBlock_HttpsCertStatus_Customize?.SetVisible(false);
                TextBlock_HttpsCertStatus_Installed?.SetVisible(false);
                TextBlock_HttpsCertStatus_NotInstalled?.SetVisible(false);
                // Whether it is installed cannot be told here, so installing stays on offer.
                Button_HttpsCertInstall?.SetVisible(true);
                TextBlock_HttpsCertStatus_DoesNotSupportDetection?.SetVisible(true);
            }
        }
    }

    //Controls Event

    private async void ComboBox_Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (WindowIsLoaded)
        {
            // Set during the error-path reselection below, so that reselection does not try to
            // save again.
            if (IsNoSelectLanguage) return;
            var selectedItem = ComboBox_Language?.SelectedItem;
            if (selectedItem is LanguageInfo languageInfo)
            {
                try
                {
                    // Config.LanguageCode is assigned before Save, so a failing Save leaves it
                    // holding the new code.
                    Config.LanguageCode = languageInfo.Code;
                    SettingsProvider.Save();
                }
                catch (Exception ex)
                {
                    await MessageBoxManager.Show(this, ex.Message, Lang.Get(Str.Error), MessageBoxButton.OK,
                        MessageBoxImage.Error);

                    // Reselects the item whose Code equals Config.LanguageCode, with
                    // IsNoSelectLanguage raised around the assignment so the handler's re-entry
                    // returns early.
                    foreach (LanguageInfo item in ComboBox_Language?.Items.Cast<LanguageInfo>())
                    {
                        if (item?.Code == Config.LanguageCode)
                        {
                            IsNoSelectLanguage = true;
                            ComboBox_Language.SelectedItem = item;
                            IsNoSelectLanguage = false;
                        }
                    }
                }
            }
        }
    }

    //ChangeLocalProxyPort

    private void Button_ChangeLocalPort_Click(object sender, RoutedEventArgs e)
    {
        TextBox_LocalPortValue?.Text = Config.LocalProxyPort.ToString();
        // The label's visibility is set from the value returned by the button's SetVisible(false)
        // call, or false when the button is missing, so the button and the label are hidden
        // together.
        TextBlock_LocalPortValue?.SetVisible(Button_ChangeLocalPort?.SetVisible(false) ?? false);
        TextBox_LocalPortValue?.SetVisible();
        // Places the caret after the last character, for example at position 4 for "8080", so
        // typing appends to the current value.
        TextBox_LocalPortValue?.SelectionStart = TextBox_LocalPortValue.SelectionEnd = TextBox_LocalPortValue.Text?.Length ?? 0;
        TextBox_LocalPortValue?.Focus();
    }

    private void TextBox_LocalPortValue_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key is Key.Escape or Key.Enter) LastDownFunctionKey = e.Key;
    }

    private async void TextBox_LocalPortValue_KeyUp(object sender, KeyEventArgs e)
    {
        if (LastDownFunctionKey == e.Key)
        {
            if (e.Key == Key.Escape)
            {
                TextBox_LocalPortValue?.SetVisible(false);
                Button_ChangeLocalPort?.SetVisible();
                TextBlock_LocalPortValue?.SetVisible();
            }
            else if (e.Key == Key.Enter)
            {
                try
                {
                    // Only whole numbers from 1 to 65535 pass; for example "8080" passes, while
                    // "0", "70000" and "abc" all throw the same message, which the catch below
                    // displays.
                    if (int.TryParse(TextBox_LocalPortValue?.Text, out var outPort))
                    {
                        if (outPort < 1 || outPort > 65535)
                            throw new Exception(Lang.Get(Str.NeedNumberByOneToSixtyFive));
                    }
                    else
                    {
                        throw new Exception(Lang.Get(Str.NeedNumberByOneToSixtyFive));
                    }

                    // When the port is unchanged, nothing is saved or restarted, but the editor
                    // still closes below.
                    if (outPort != Config.LocalProxyPort)
                    {
                        Config.LocalProxyPort = outPort;
                        SettingsProvider.Save();
                        // Calls Bootstrapper.StopManaged, Program.ApplyProxySettings and
                        // Bootstrapper.StartManaged in that order, awaiting each one, so the new
                        // port is applied between the stop and the start.
                        await Bootstrapper.StopManaged();
                        await Program.ApplyProxySettings();
                        await Bootstrapper.StartManaged();
                    }

                    ResetUI();
                    TextBox_LocalPortValue?.SetVisible(false);
                    Button_ChangeLocalPort?.SetVisible();
                    TextBlock_LocalPortValue?.SetVisible();
                }
                catch (Exception ex)
                {
                    // On failure the editor stays open, with the caret moved to the end and focus
                    // returned, so the user can correct the value or press Escape.
                    await MessageBoxManager.Show(this, ex.Message, Lang.Get(Str.Error), MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    TextBox_LocalPortValue?.SelectionEnd = TextBox_LocalPortValue.SelectionStart =
                        TextBox_LocalPortValue.Text?.Length ?? 0;
                    TextBox_LocalPortValue?.Focus();
                }
            }

            // Cleared after either key is handled, so a later stray KeyUp cannot repeat the
            // action.
            LastDownFunctionKey = Key.None;
        }
    }

    //TextBox_PacAutoProxyScriptPath

    private void TextBox_PacAutoProxyScriptPath_LostFocus(object sender, RoutedEventArgs e)
    {
        // Shows the toggle again once the text box loses focus, undoing what
        // ToggleButton_PacAutoProxyScriptPath_Click hid.
        if (ToggleButton_PacAutoProxyScriptPath != null) ToggleButton_PacAutoProxyScriptPath.IsVisible = true;
    }

    private void TextBox_PacAutoProxyScriptPath_GotFocus(object sender, GotFocusEventArgs e)
    {
        // Selects the whole script path on focus so it can be copied in one step.
        if (TextBox_PacAutoProxyScriptPath != null)
            TextBox_PacAutoProxyScriptPath.SelectionStart = 0;
        if (TextBox_PacAutoProxyScriptPath != null) TextBox_PacAutoProxyScriptPath.SelectionEnd = TextBox_PacAutoProxyScriptPath.Text?.Length ?? 0;
    }

    private void ToggleButton_PacAutoProxyScriptPath_Click(object sender, RoutedEventArgs e)
    {
        TextBox_PacAutoProxyScriptPath?.Focus();
        // Hidden while the text box has focus; LostFocus brings it back.
        if (ToggleButton_PacAutoProxyScriptPath != null) ToggleButton_PacAutoProxyScriptPath.IsVisible = false;
    }

    private async void Button_ConfigModulesSelect_Click(object sender, RoutedEventArgs e)
    {
        // A new dialog is created for each click and shown modally; its isCancel field decides
        // whether anything follows.
        var Window_ConfigModulesSelect = new Window_ConfigModulesSelect { WindowStartupLocation = WindowStartupLocation.CenterOwner };
        await Window_ConfigModulesSelect.ShowDialog(this);
        if (!Window_ConfigModulesSelect.isCancel)
        {
            // The warning is shown whether or not the user agrees to restart now.
            TextBlock_WARNING_ModulesSelectChange?.SetVisible();
            var resultbox = await MessageBoxManager.Show(this, Lang.Get(Str.NeedRestart),
                Lang.Get(Str.Kindness), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
            if (resultbox == MessageBoxResult.Yes)
            {
                await Program.RestartProgram();
            }
        }
    }

    //Button_HttpsCertInstall
    private void Button_HttpsCertInstall_Click(object sender, RoutedEventArgs e)
    {
        CertificateFactory.InstallCertificate();
        // Redraws the certificate section, which reads RuntimeState.CertIsInstalled and
        // CertificateFactory.IsCustomCert again.
        ResetUI();
    }

    //Config

    private void CheckBox_EnhanceMediaAccel_Click(object sender, RoutedEventArgs e)
    {
        if (WindowIsLoaded)
        {
            // IsChecked is nullable; an indeterminate or missing checkbox is stored as false. The
            // same mapping applies in every checkbox handler below.
            Config.EnhanceMediaAccel = CheckBox_EnhanceMediaAccel?.IsChecked ?? false;
            SettingsProvider.Save();
        }
    }

    private async void CheckBox_AllowRemoteConnection_Click(object sender, RoutedEventArgs e)
    {
        if (WindowIsLoaded)
        {
            // The value is saved before the restart prompt, so it stays saved even when the user
            // answers No.
            Config.AllowRemoteConnection = CheckBox_AllowRemoteConnection?.IsChecked ?? false;
            SettingsProvider.Save();
            var resultbox = await MessageBoxManager.Show(this, Lang.Get(Str.NeedRestart),
                Lang.Get(Str.Kindness), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
            if (resultbox == MessageBoxResult.Yes)
            {
                await Program.RestartProgram();
            }
        }
    }

    /// <summary>
    /// Only updates and saves the setting; nothing in this handler redraws the status bar.
    /// </summary>
    private void CheckBox_ShowModuleStatusBar_Click(object sender, RoutedEventArgs e)
    {
        if (WindowIsLoaded)
        {
            Config.ShowModuleStatusBar = CheckBox_ShowModuleStatusBar?.IsChecked ?? false;
            SettingsProvider.Save();
        }
    }

    /// <summary>
    /// Saved immediately; unlike the port change, this handler does not restart anything.
    /// </summary>
    private void CheckBox_ProxyUseSsl_Click(object sender, RoutedEventArgs e)
    {
        if (WindowIsLoaded)
        {
            Config.ProxyUseSsl = CheckBox_ProxyUseSsl?.IsChecked ?? false;
            SettingsProvider.Save();
        }
    }

    /// <summary>
    /// Saved as soon as the checkbox is clicked, once the window has loaded.
    /// </summary>
    private void CheckBox_AutoUpdate_Click(object sender, RoutedEventArgs e)
    {
        if (WindowIsLoaded)
        {
            Config.AutoUpdate = CheckBox_AutoUpdate?.IsChecked ?? false;
            SettingsProvider.Save();
        }
    }
}
