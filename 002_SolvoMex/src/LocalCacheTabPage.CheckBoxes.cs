using Avalonia.Interactivity;
using SolvoMex.Modules.ShiroproRe;

partial class LocalCacheTabPage
{
	/// <summary>
	/// The label key differs from the setting: this box shows LoginDataCachedAndUsed but sets
	/// UseLocalCache. UseKCRemoteCache likewise sets UseRemoteCache.
	/// </summary>
	void _Update_CheckBox_LoginDataCachedAndUsed() =>
		BindCheckBox(CheckBox_LoginDataCachedAndUsed, "LoginDataCachedAndUsed", () => ModuleConfig.UseLocalCache, UseLocalCacheToggled);

	void _Update_CheckBox_UseKCRemoteCache() =>
		BindCheckBox(CheckBox_UseKCRemoteCache, "UseKCRemoteCache", () => ModuleConfig.UseRemoteCache, UseRemoteCacheToggled);

	void _Update_CheckBox_UseNetAccel() =>
		BindCheckBox(CheckBox_UseNetAccel, "UseNetAccel", () => ModuleConfig.NetAccel, NetAccelToggled);

	protected override bool UseGameScreen2x => ModuleConfig.UseGameScreen2x;

	protected override void UseGameScreen2xClick(object? sender, RoutedEventArgs e) => UseGameScreen2xToggled(sender, e);
}
