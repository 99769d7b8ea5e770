/*
 * Builds a settings tab with a cache-status panel at the top and rows of check boxes for download,
 * cache, network and translation options. Each click handler follows the same path: it reads the
 * box's checked state, writes it to the matching ModuleConfig property, saves the settings group
 * named after ModuleConfig's namespace, and then broadcasts a one-entry dictionary through
 * SocketHub under the module's ID. Saving comes before the broadcast, so the stored value is
 * already current when listeners are told of the change. The periodic UI refresh is passed on to
 * the cache-status panel.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using SolvoMex.Modules;
using SolvoMex.Modules.DmmAigis;
using SolvoMex.StableLib;
using SolvoMex.StableLib.Control;
using SolvoMex.StableLib.Helper;

sealed partial class CacheSettingsTabPage : ModuleInfomationTabPageBase
{
    /// <summary>
    /// Shows the local cache state; it is configured in the constructor and refreshed on every
    /// timer tick.
    /// </summary>
    readonly UserControl_LocalCacheAndAvoidNetErrInfoBody userControl_LocalCacheAndAvoidNetErrInfoBody;

    /// <summary>
    /// These five boxes control the automatic cache download options and the 2x game screen option.
    /// </summary>
    readonly CheckBox AutoDownloadCache_AllPCCheckBox;
    readonly CheckBox AutoDownloadCache_R18PCCheckBox;
    readonly CheckBox AutoDownloadCache_AllMobileCheckBox;
    readonly CheckBox AutoDownloadCache_R18MobileCheckBox;
    readonly CheckBox UseGameScreen2xCheckBox;

    /// <summary>
    /// These boxes control the local cache, remote cache, network acceleration and translation
    /// options.
    /// </summary>
    readonly CheckBox UseLocalCacheCheckBox;
    readonly CheckBox UseRemoteCacheCheckBox;
    readonly CheckBox NetAccelCheckBox;
    readonly CheckBox TranslateCnCheckBox;

    readonly TextBlock NeverUpdateTimeTextBlock;
    /// <summary>
    /// The base class receives the module ID, a localized title and an image path; every readonly
    /// control field must be assigned here, before the three init calls at the end.
    /// </summary>
    public CacheSettingsTabPage() : base(ModuleInfomation.ModuleID, Lang.Get("Dmm Aigis"), @"C:\DataCenter\Imgs\AigisGo.png")
    {
        userControl_LocalCacheAndAvoidNetErrInfoBody = new UserControl_LocalCacheAndAvoidNetErrInfoBody();
        // The module has no resource list in this version: the count is the files the cache
        // folder holds, read each time the body asks, and the total is unknown (-1), which the
        // body shows as waiting.
        userControl_LocalCacheAndAvoidNetErrInfoBody.EnableLocalCache(
            ModuleConstants.LocalStaticGameFilesHashSaveDataRootPath,
            ModuleConstants.LocalStaticGameFilesHashSaveDataTempPath,
            () => UserControl_LocalCacheAndAvoidNetErrInfoBody.CountFiles(ModuleConstants.LocalStaticGameFilesHashSaveDataRootPath),
            () => -1,
            () => [],
            (_, _) => { });
        // Sets the local cache check to use MD5 hashes.
        userControl_LocalCacheAndAvoidNetErrInfoBody.LocalCacheCheckHashType = SolvoMex.Lib.GameCacheCheckSave.HashType.MD5;
        // The cache panel sits alone inside a Grid row above the rows of check boxes.
        AddTopLinePanel<Grid>().Children.Add(userControl_LocalCacheAndAvoidNetErrInfoBody);

        AddTopLinePanel<WrapPanel>();
        AutoDownloadCache_AllPCCheckBox = AddControl<CheckBox>();
        AutoDownloadCache_R18PCCheckBox = AddControl<CheckBox>();
        AutoDownloadCache_AllMobileCheckBox = AddControl<CheckBox>();
        AutoDownloadCache_R18MobileCheckBox = AddControl<CheckBox>();
        // This box comes from a dedicated factory method rather than AddControl<CheckBox>().
        UseGameScreen2xCheckBox = CreateUseGameScreen2xConfigCheckBox();

        AddTopLinePanel<WrapPanel>();
        UseLocalCacheCheckBox = AddControl<CheckBox>();
        UseRemoteCacheCheckBox = AddControl<CheckBox>();
        NetAccelCheckBox = AddControl<CheckBox>();
        TranslateCnCheckBox = AddControl<CheckBox>();
        
        AddTopLinePanel<WrapPanel>();
        NeverUpdateTimeTextBlock = AddControl<TextBlock>();

        AddTopLinePanel<WrapPanel>();

        // These calls come last so that every control field is already assigned when they run.
        CachePanelInit();
        OtherPanelInit();
        UniversalPanelInit();
    }

    /// <summary>
    /// The null-conditional call makes a tick that arrives before the constructor assigns the panel
    /// do nothing.
    /// </summary>
    public override void TimerTickRefreshUI() => userControl_LocalCacheAndAvoidNetErrInfoBody?.TimerTickRefreshUI();

    async void AutoDownloadCache_AllPCCheckBox_Click(object? sender, RoutedEventArgs e)
    {
        // A null sender or an indeterminate (null) IsChecked both store false; ticking the box
        // stores true, saves, and broadcasts { AutoDownloadCache_AllPCKeyName: true }.
        ModuleConfig.AutoDownloadCache_AllPC = ((CheckBox?)sender)?.IsChecked ?? false;
        SettingsProvider.Save(typeof(ModuleConfig).Namespace!);
        await SocketHub.Broadcast(ModuleInfomation.ModuleID, new Dictionary<string, object?> { [SettingsProvider.AutoDownloadCache_AllPCKeyName] = ModuleConfig.AutoDownloadCache_AllPC });
    }

    async void AutoDownloadCache_R18PCCheckBox_Click(object? sender, RoutedEventArgs e)
    {
        // Same save-then-broadcast steps as the other handlers, with the R18 PC key.
        ModuleConfig.AutoDownloadCache_R18PC = ((CheckBox?)sender)?.IsChecked ?? false;
        SettingsProvider.Save(typeof(ModuleConfig).Namespace!);
        await SocketHub.Broadcast(ModuleInfomation.ModuleID, new Dictionary<string, object?> { [SettingsProvider.AutoDownloadCache_R18PCKeyName] = ModuleConfig.AutoDownloadCache_R18PC });
    }

    async void AutoDownloadCache_AllMobileCheckBox_Click(object? sender, RoutedEventArgs e)
    {
        // Same steps, with the all-mobile key.
        ModuleConfig.AutoDownloadCache_AllMobile = ((CheckBox?)sender)?.IsChecked ?? false;
        SettingsProvider.Save(typeof(ModuleConfig).Namespace!);
        await SocketHub.Broadcast(ModuleInfomation.ModuleID, new Dictionary<string, object?> { [SettingsProvider.AutoDownloadCache_AllMobileKeyName] = ModuleConfig.AutoDownloadCache_AllMobile });
    }

    async void AutoDownloadCache_R18MobileCheckBox_Click(object? sender, RoutedEventArgs e)
    {
        // Same steps, with the R18 mobile key.
        ModuleConfig.AutoDownloadCache_R18Mobile = ((CheckBox?)sender)?.IsChecked ?? false;
        SettingsProvider.Save(typeof(ModuleConfig).Namespace!);
        await SocketHub.Broadcast(ModuleInfomation.ModuleID, new Dictionary<string, object?> { [SettingsProvider.AutoDownloadCache_R18MobileKeyName] = ModuleConfig.AutoDownloadCache_R18Mobile });
    }

    async void UseGameScreen2xCheckBox_Click(object? sender, RoutedEventArgs e)
    {
        // Same steps, storing the 2x screen choice.
        ModuleConfig.UseGameScreen2x = ((CheckBox?)sender)?.IsChecked ?? false;
        SettingsProvider.Save(typeof(ModuleConfig).Namespace!);
        await SocketHub.Broadcast(ModuleInfomation.ModuleID, new Dictionary<string, object?> { [SettingsProvider.UseGameScreen2xKeyName] = ModuleConfig.UseGameScreen2x });
    }

    async void UseLocalCacheCheckBox_Click(object? sender, RoutedEventArgs e)
    {
        // Same steps, storing whether the local cache is used.
        ModuleConfig.UseLocalCache = ((CheckBox?)sender)?.IsChecked ?? false;
        SettingsProvider.Save(typeof(ModuleConfig).Namespace!);
        await SocketHub.Broadcast(ModuleInfomation.ModuleID, new Dictionary<string, object?> { [SettingsProvider.UseLocalCacheKeyName] = ModuleConfig.UseLocalCache });
    }

    async void UseRemoteCacheCheckBox_Click(object? sender, RoutedEventArgs e)
    {
        // Same steps, storing whether the remote cache is used.
        ModuleConfig.UseRemoteCache = ((CheckBox?)sender)?.IsChecked ?? false;
        SettingsProvider.Save(typeof(ModuleConfig).Namespace!);
        await SocketHub.Broadcast(ModuleInfomation.ModuleID, new Dictionary<string, object?> { [SettingsProvider.UseRemoteCacheKeyName] = ModuleConfig.UseRemoteCache });
    }

    async void NetAccelCheckBox_Click(object? sender, RoutedEventArgs e)
    {
        // Same steps, storing the network acceleration choice.
        ModuleConfig.NetAccel = ((CheckBox?)sender)?.IsChecked ?? false;
        SettingsProvider.Save(typeof(ModuleConfig).Namespace!);
        await SocketHub.Broadcast(ModuleInfomation.ModuleID, new Dictionary<string, object?> { [SettingsProvider.NetAccelKeyName] = ModuleConfig.NetAccel });
    }

    async void TranslateCnCheckBox_Click(object? sender, RoutedEventArgs e)
    {
        // Same steps, storing the translation choice; an unchecked or indeterminate box broadcasts
        // false.
        ModuleConfig.TranslateCn = ((CheckBox?)sender)?.IsChecked ?? false;
        SettingsProvider.Save(typeof(ModuleConfig).Namespace!);
        await SocketHub.Broadcast(ModuleInfomation.ModuleID, new Dictionary<string, object?> { [SettingsProvider.TranslateCnKeyName] = ModuleConfig.TranslateCn });
    }
}
