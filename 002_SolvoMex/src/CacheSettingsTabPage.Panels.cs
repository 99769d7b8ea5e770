using Avalonia.Interactivity;
using SolvoMex.Modules.DmmAigis;

sealed partial class CacheSettingsTabPage
{
    /// <summary>
    /// Each call pairs a box with its settings key, a getter for the DmmAigis ModuleConfig value
    /// and its click handler. The four arguments of one call must stay about the same setting.
    /// </summary>
    void CachePanelInit()
    {
        BindCheckBox(AutoDownloadCache_AllPCCheckBox, SettingsProvider.AutoDownloadCache_AllPCKeyName, () => ModuleConfig.AutoDownloadCache_AllPC, AutoDownloadCache_AllPCCheckBox_Click);
        BindCheckBox(AutoDownloadCache_R18PCCheckBox, SettingsProvider.AutoDownloadCache_R18PCKeyName, () => ModuleConfig.AutoDownloadCache_R18PC, AutoDownloadCache_R18PCCheckBox_Click);
        BindCheckBox(AutoDownloadCache_AllMobileCheckBox, SettingsProvider.AutoDownloadCache_AllMobileKeyName, () => ModuleConfig.AutoDownloadCache_AllMobile, AutoDownloadCache_AllMobileCheckBox_Click);
        BindCheckBox(AutoDownloadCache_R18MobileCheckBox, SettingsProvider.AutoDownloadCache_R18MobileKeyName, () => ModuleConfig.AutoDownloadCache_R18Mobile, AutoDownloadCache_R18MobileCheckBox_Click);
    }

    void OtherPanelInit()
    {
        BindCheckBox(UseLocalCacheCheckBox, SettingsProvider.UseLocalCacheKeyName, () => ModuleConfig.UseLocalCache, UseLocalCacheCheckBox_Click);
        BindCheckBox(UseRemoteCacheCheckBox, SettingsProvider.UseRemoteCacheKeyName, () => ModuleConfig.UseRemoteCache, UseRemoteCacheCheckBox_Click);
        BindCheckBox(NetAccelCheckBox, SettingsProvider.NetAccelKeyName, () => ModuleConfig.NetAccel, NetAccelCheckBox_Click);
        BindCheckBox(TranslateCnCheckBox, SettingsProvider.TranslateCnKeyName, () => ModuleConfig.TranslateCn, TranslateCnCheckBox_Click);
    }

    /// <summary>
    /// Only the label is set here; this panel binds no checkbox.
    /// </summary>
    void UniversalPanelInit() => SetText(NeverUpdateTimeTextBlock, "NeverUpdateTime");

    /// <summary>
    /// Both overrides hand the base page the DmmAigis 2x setting and its click handler.
    /// </summary>
    protected override bool UseGameScreen2x => ModuleConfig.UseGameScreen2x;

    protected override void UseGameScreen2xClick(object? sender, RoutedEventArgs e) => UseGameScreen2xCheckBox_Click(sender, e);
}
