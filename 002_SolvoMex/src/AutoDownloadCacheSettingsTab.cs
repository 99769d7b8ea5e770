/*
 * Builds a settings tab that pairs a local-cache and network-error info panel with checkboxes
 * bound to module configuration flags. The constructor gives the info panel a cache directory and
 * a set of callbacks, then lays out a two-column grid with wrapping checkboxes on the left and a
 * delete button on the right. Each checkbox handler writes one flag to ModuleConfig, saves the
 * configuration file, then sends just that key and value through UpdateGlobalConfig under
 * MemoFilename. Timer refreshes pass straight through to the info panel.
 */
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using SolvoMex;
using SolvoMex.Modules;
using SolvoMex.Modules.KanColle;
using SolvoMex.StableLib.Helper;
using System;
using System.Collections.Generic;
using System.IO;

sealed partial class AutoDownloadCacheSettingsTab : ModuleInfomationTabPageBase
{
    /// <summary>
    /// Created in the constructor before anything else uses it.
    /// </summary>
    readonly UserControl_LocalCacheAndAvoidNetErrInfoBody LocalCacheAndAvoidNetErrInfoBody;
    readonly CheckBox CheckBox_EnableAutoDownloadCache;
    readonly CheckBox CheckBox_EnableLocalCache;
    readonly CheckBox CheckBox_LocalHack_UseFullBook;
    readonly CheckBox CheckBox_UseGameScreen2x;
    readonly Button Button_DeleteLocalCache;

    public AutoDownloadCacheSettingsTab() :
        base(ModuleConstants.ModuleKey, Lang.Get("MenuItem_LocalCacheAvoidNetErr"), string.Empty)
    {
        LocalCacheAndAvoidNetErrInfoBody = new();
        // The cache directory is a subfolder of CacheRoot named by MemoFilename.
        var dir = Path.Combine(ModuleConstants.CacheRoot, MemoFilename);
        LocalCacheAndAvoidNetErrInfoBody.EnableLocalCache(dir,
            ModuleConstants.GameCacheCheckFile,
            FetchLocalCacheConfig,
            UpdateLocalCacheConfig,
            FetchCacheDetails,
            DeleteAllCache);

        LocalCacheAndAvoidNetErrInfoBody.EnableAvoidNetErr(NetErrorCounter);

        // The info panel gets its own top-line grid, above the checkbox row.
        AddTopLinePanel<Grid>().Children.Add(LocalCacheAndAvoidNetErrInfoBody);

        var grid = AddTopLinePanel<Grid>();

        // Column 0 takes all width left over, so the checkboxes wrap within it; column 1 is only
        // as wide as the button.
        grid.ColumnDefinitions.Add(new(GridLength.Parse("*")));
        grid.ColumnDefinitions.Add(new(GridLength.Auto));

        var checkBoxPanel = new WrapPanel() { HorizontalAlignment = HorizontalAlignment.Stretch };

        // The checkbox panel has no column set, so it stays in column 0.
        grid.Children.Add(checkBoxPanel);

        CheckBox_EnableAutoDownloadCache = AddControl<CheckBox>(checkBoxPanel);
        CheckBox_EnableLocalCache = AddControl<CheckBox>(checkBoxPanel);
        CheckBox_LocalHack_UseFullBook = AddControl<CheckBox>(checkBoxPanel);
        // This checkbox comes from a dedicated factory rather than AddControl.
        CheckBox_UseGameScreen2x = CreateUseGameScreen2xConfigCheckBox(checkBoxPanel);

        Button_DeleteLocalCache = AddControl<Button>(grid);
        Button_DeleteLocalCache.VerticalAlignment = VerticalAlignment.Top;
        Button_DeleteLocalCache.HorizontalAlignment = HorizontalAlignment.Right;
        // Moves the button into the auto-width column so it sits right of the checkboxes.
        Grid.SetColumn(Button_DeleteLocalCache, 1);

        // Runs only after every control above exists.
        InitAccessConfigAutoDownloadCache();
        InitAccessConfigLocalCache();
        InitAccessConfigLocalHack_UseFullBook();

        return;
    }

    private async void AccessConfigAutoDownloadCache(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        // The null-conditional plus `== true` turns a null sender, a non-CheckBox sender or an
        // indeterminate state into false.
        ModuleConfig.AutoDownloadCache = (sender as CheckBox)?.IsChecked == true;
        // The local file is written before the global update is awaited, so the new value is on
        // disk even while that update is pending.
        ModuleConfig.Serialize(ModuleConstants.GetConfigLocation());
        // Only the changed key goes into the dictionary, not the whole configuration.
        await UpdateGlobalConfig(MemoFilename, new Dictionary<string, object>() { { ModuleConfig.ConfigName_AutoDownloadCache, ModuleConfig.AutoDownloadCache } });
    }

    private async void AccessConfigUseGameScreen2x(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        // Same read-save-publish order as the other handlers, for the 2x screen flag.
        ModuleConfig.UseGameScreen2x = (sender as CheckBox)?.IsChecked == true;
        ModuleConfig.Serialize(ModuleConstants.GetConfigLocation());
        await UpdateGlobalConfig(MemoFilename, new Dictionary<string, object>() { { ModuleConfig.ConfigName_UseGameScreen2x, ModuleConfig.UseGameScreen2x } });
    }

    private async void AccessConfigLocalCache(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        ModuleConfig.UseLocalCache = (sender as CheckBox)?.IsChecked == true;
        ModuleConfig.Serialize(ModuleConstants.GetConfigLocation());
        await UpdateGlobalConfig(MemoFilename, new Dictionary<string, object>() { { ModuleConfig.ConfigName_UseLocalCache, ModuleConfig.UseLocalCache } });
    }

    private async void AccessUseFullBook(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        // Same pattern, for the full-book flag.
        ModuleConfig.LocalHack_UseFullBook = (sender as CheckBox)?.IsChecked == true;
        ModuleConfig.Serialize(ModuleConstants.GetConfigLocation());
        await UpdateGlobalConfig(MemoFilename, new Dictionary<string, object>() { { ModuleConfig.ConfigName_LocalHack_UseFullBook, ModuleConfig.LocalHack_UseFullBook } });
    }

    public override void TimerTickRefreshUI()
    {
        // The null-conditional skips the refresh if the panel is not yet assigned.
        LocalCacheAndAvoidNetErrInfoBody?.TimerTickRefreshUI();
    }
}
