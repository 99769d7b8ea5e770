using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using SolvoMex.StableLib.Helper;

namespace SolvoMex.AppWindows;

/// <summary>
/// A box per module of ModulesStatus, checked unless the module is disabled; OK saves the
/// statuses, and closing any other way leaves isCancel set.
/// </summary>
public class Window_ConfigModulesSelect : Window
{
    /// <summary>
    /// This starts true so that Cancel and the title bar both read as cancelled; only OK clears it.
    /// </summary>
    public bool isCancel = true;

    private StackPanel? StackPanel_Modules = null;
    private Button? Button_OK = null;
    private Button? Button_Cancel = null;

    private readonly Dictionary<string, CheckBox> ModuleBoxes = [];

    public Window_ConfigModulesSelect()
    {
        InitializeComponent();
        if (ControlHelper.IsDesignMode(this)) return;
        StackPanel_Modules = this.FindControl<StackPanel>(nameof(StackPanel_Modules));
        Button_OK = this.FindControl<Button>(nameof(Button_OK));
        Button_Cancel = this.FindControl<Button>(nameof(Button_Cancel));
        Tools.SetWindowIcon(this);
        var status = SettingsProvider.GetModuleSettings();
        foreach (var (name, field) in ModulesStatus.FieldMap)
        {
            // Fields of other types get no box, and OK never writes them.
            if (field.FieldType != typeof(ModuleStatus)) continue;
            // Any status but Disable shows as checked. OK writes only Enable or Disable, so a
            // checked module's other status becomes Enable.
            var box = new CheckBox { Content = name, IsChecked = field.GetValue(status) is not ModuleStatus.Disable };
            ModuleBoxes[name] = box;
            StackPanel_Modules?.Children.Add(box);
        }
        Button_OK?.Click += Button_OK_Click;
        Button_Cancel?.Click += (sender, e) => Close();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    private void Button_OK_Click(object? sender, RoutedEventArgs e)
    {
        var status = SettingsProvider.GetModuleSettings();
        foreach (var (name, box) in ModuleBoxes)
            ModulesStatus.FieldMap[name].SetValue(status, box.IsChecked == true ? ModuleStatus.Enable : ModuleStatus.Disable);
        // Save may throw on a bad language code. isCancel then stays true and the window stays
        // open.
        SettingsProvider.Save();
        isCancel = false;
        Close();
    }
}
