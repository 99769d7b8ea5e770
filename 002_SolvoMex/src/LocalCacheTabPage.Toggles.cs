/*
 * Handles the five settings checkboxes. Each handler copies its box's checked state into one
 * ModuleConfig flag, saves the settings, then broadcasts that single key and its value on the
 * "ShiroproRe" channel through SocketHub.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using SolvoMex.Modules.ShiroproRe;
using TabPageBase = SolvoMex.Modules.ModuleInfomationTabPageBase;

partial class LocalCacheTabPage : TabPageBase
{
	async void AutoDownloadToggled(object? sender, EventArgs e)
	{
		// An unchecked or indeterminate box, or a sender that is not a CheckBox, stores false.
		ModuleConfig.AutoDownloadCache = (sender as CheckBox)?.IsChecked == true;
		// Writes the whole namespace of ModuleConfig, not just this one key.
		SettingsProvider.Save(typeof(ModuleConfig).Namespace!);
		// Saving comes before the broadcast, so the stored value is already set when the message
		// goes out. Because the handler is async void, the caller cannot catch a failing
		// broadcast.
		await SocketHub.Broadcast("ShiroproRe", new Dictionary<string, object?>
		{
			["AutoDownloadCache"] = ModuleConfig.AutoDownloadCache,
		});
	}

	async void UseRemoteCacheToggled(object? sender, EventArgs e)
	{
		ModuleConfig.UseRemoteCache = (sender as CheckBox)?.IsChecked == true;
		SettingsProvider.Save(typeof(ModuleConfig).Namespace!);
		await SocketHub.Broadcast("ShiroproRe", new Dictionary<string, object?>
		{
			["UseRemoteCache"] = ModuleConfig.UseRemoteCache,
		});
	}

	async void UseLocalCacheToggled(object? sender, EventArgs e)
	{
		ModuleConfig.UseLocalCache = (sender as CheckBox)?.IsChecked == true;
		SettingsProvider.Save(typeof(ModuleConfig).Namespace!);
		await SocketHub.Broadcast("ShiroproRe", new Dictionary<string, object?>
		{
			["UseLocalCache"] = ModuleConfig.UseLocalCache,
		});
	}

	async void NetAccelToggled(object? sender, EventArgs e)
	{
		ModuleConfig.NetAccel = (sender as CheckBox)?.IsChecked == true;
		SettingsProvider.Save(typeof(ModuleConfig).Namespace!);
		await SocketHub.Broadcast("ShiroproRe", new Dictionary<string, object?>
		{
			["NetAccel"] = ModuleConfig.NetAccel,
		});
	}
	/// <summary>
	/// Unlike the other handlers, this one takes RoutedEventArgs, so it only fits events that pass
	/// that type.
	/// </summary>
	async void UseGameScreen2xToggled(object? sender, RoutedEventArgs e)
	{
		ModuleConfig.UseGameScreen2x = (sender as CheckBox)?.IsChecked == true;
		SettingsProvider.Save(typeof(ModuleConfig).Namespace!);
		await SocketHub.Broadcast("ShiroproRe", new Dictionary<string, object?>
		{
			["UseGameScreen2x"] = ModuleConfig.UseGameScreen2x,
		});
	}
}
