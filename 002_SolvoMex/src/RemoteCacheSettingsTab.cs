/*
 * Settings tab with one checkbox. Its constructor builds the control before layout, event binding
 * and settings loading. A toggle stores ModuleConfig.UseRemoteCache, saves the settings, then
 * broadcasts the new value as "arg0".
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls;
using SolvoMex.Global;
using SolvoMex.Modules;
using SolvoMex.Modules.GranblueFantasy;
using SolvoMex.StableLib;
using SolvoMex.StableLib.Helper;

internal sealed partial class RemoteCacheSettingsTab : ModuleInfomationTabPageBase
{
    private readonly CheckBox useRemoteCache;

    public RemoteCacheSettingsTab() : base(ModuleNames.e16a69e0, Lang.Get("a8bedf87"), "学习模式：\n开启使用TCP方式的数据捕获\n关闭使用HTTP代理方式的数据捕获")
    {
        AddTopLinePanel<WrapPanel>();
        useRemoteCache = AddControl<CheckBox>(null);
        InitializeLayout();
        BindEvents();
        LoadSettings();
    }

    private async void ParseUseRemoteCache(object sender, EventArgs e)
    {
        // A null sender or an unchecked or indeterminate box all give false.
        ModuleConfig.UseRemoteCache = ((CheckBox)sender)?.IsChecked ?? false;
        SettingsProvider.Save(typeof(ModuleConfig).Namespace);
        var lang = new Dictionary<string, object> { { "arg0", ModuleConfig.UseRemoteCache } };

        await SocketHub.Broadcast(ModuleNames.e16a69e0, lang);
    }
}
