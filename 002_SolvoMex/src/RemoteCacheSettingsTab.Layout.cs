using SolvoMex.Modules.GranblueFantasy;

internal sealed partial class RemoteCacheSettingsTab
{
    private void InitializeLayout() => SetText(useRemoteCache, "UseRemoteCache");

    /// <summary>
    /// Subscribes on every call, so calling this twice runs the handler twice per click.
    /// </summary>
    private void BindEvents() => useRemoteCache.Click += ParseUseRemoteCache;

    private void LoadSettings() => SetValue(useRemoteCache, () => ModuleConfig.UseRemoteCache);
}
