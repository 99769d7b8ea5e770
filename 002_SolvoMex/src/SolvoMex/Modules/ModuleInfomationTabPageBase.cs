using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using SolvoMex.StableLib.Helper;

namespace SolvoMex.Modules;

/// <summary>
/// A module's page in the main window. Its Body is the page control of SolvoMex.UserControls, whose
/// DockPanel_Main takes the rows top to bottom: the module's name first, then each
/// AddTopLinePanel row. Texts and box values set through it follow ResetLanguage and ResetUI.
/// </summary>
public abstract class ModuleInfomationTabPageBase
{
    public string ModuleId { get; }

    public string ModuleName { get; }

    public string Description { get; }

    public UserControls.ModuleInfomationTabPageBase Body { get; } = new();

    private readonly DockPanel main;

    private Panel? currentLine;

    private readonly List<Action> textSetters = [];

    private readonly List<Action> valueSetters = [];

    protected ModuleInfomationTabPageBase(string moduleId, string moduleName, string description)
    {
        ModuleId = moduleId;
        ModuleName = moduleName;
        Description = description;
        main = Body.FindControl<DockPanel>("DockPanel_Main")!;
        var title = new TextBlock { Text = moduleName, FontWeight = FontWeight.Bold, Margin = new(0, 0, 0, 5) };
        if (!string.IsNullOrEmpty(description)) ToolTip.SetTip(title, description);
        DockPanel.SetDock(title, Dock.Top);
        main.Children.Add(title);
    }

    /// <summary>
    /// The name the module's files and config messages go by.
    /// </summary>
    public string MemoFilename => ModuleId;

    /// <summary>
    /// Starts a new row below the others; later AddControl calls without a panel land in it.
    /// </summary>
    public T AddTopLinePanel<T>() where T : Panel, new()
    {
        var line = new T { Margin = new(0, 2) };
        DockPanel.SetDock(line, Dock.Top);
        main.Children.Add(line);
        currentLine = line;
        return line;
    }

    /// <summary>
    /// Adds a control to the panel, or to the current row when none is given.
    /// </summary>
    public T AddControl<T>(Panel? parent = null) where T : Control, new()
    {
        var control = new T { Margin = new(0, 0, 10, 0), VerticalAlignment = VerticalAlignment.Center };
        (parent ?? currentLine ?? AddTopLinePanel<WrapPanel>()).Children.Add(control);
        return control;
    }

    /// <summary>
    /// The box of the module's doubled game screen: its value and click come from the page's
    /// UseGameScreen2x and UseGameScreen2xClick.
    /// </summary>
    public CheckBox CreateUseGameScreen2xConfigCheckBox(Panel? parent = null) =>
        BindCheckBox(AddControl<CheckBox>(parent), "UseGameScreen2x", () => UseGameScreen2x, UseGameScreen2xClick);

    protected virtual bool UseGameScreen2x => false;

    protected virtual void UseGameScreen2xClick(object? sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// Gives the control the text of the key, now and after each language change.
    /// </summary>
    protected void SetText(Control control, string key)
    {
        void Set()
        {
            if (control is ContentControl content) content.Content = Lang.Get(key);
            else if (control is TextBlock text) text.Text = Lang.Get(key);
        }
        Set();
        textSetters.Add(Set);
    }

    /// <summary>
    /// Shows the box with its text and saved value and runs the handler on a click.
    /// </summary>
    protected CheckBox BindCheckBox(CheckBox box, string textKey, Func<bool> value, EventHandler<RoutedEventArgs> click)
    {
        SetText(box, textKey);
        SetValue(box, value);
        box.Click += click;
        return box;
    }

    /// <summary>
    /// Shows the value in the box, now and on each ResetUI.
    /// </summary>
    protected void SetValue(CheckBox box, Func<bool> value)
    {
        void Set() => box.IsChecked = value();
        Set();
        valueSetters.Add(Set);
    }

    public void ResetLanguage() => textSetters.ForEach(x => x());

    public void ResetUI() => valueSetters.ForEach(x => x());

    /// <summary>
    /// Sends a config change of the module to the clients SocketHub holds.
    /// </summary>
    public Task UpdateGlobalConfig(string moduleName, Dictionary<string, object?> config) => SocketHub.Broadcast(moduleName, config);

    /// <summary>
    /// Called with the main window's timer.
    /// </summary>
    public virtual void TimerTickRefreshUI()
    {
    }
}
