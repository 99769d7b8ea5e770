using Avalonia.Controls;
using SolvoMex.Modules;
using SolvoMex.Modules.ShiroproRe;
using SolvoMex.StableLib.Helper;

sealed partial class LocalCacheTabPage : ModuleInfomationTabPageBase
{
	/// <summary>
	/// Stays null until the constructor builds it; TimerTickRefreshUI uses a null-conditional call
	/// so a tick before then does nothing.
	/// </summary>
	UserControl_LocalCacheAndAvoidNetErrInfoBody _localCacheInfoBody = null;

	readonly CheckBox CheckBox_LoginDataCachedAndUsed;
	readonly CheckBox CheckBox_UseKCRemoteCache;
	readonly CheckBox CheckBox_UseNetAccel;
	readonly CheckBox CheckBox_UseHiDpiCanvas;
	readonly CheckBox CheckBox_UseGameScreen2xConfig;

	public LocalCacheTabPage() : base("ShiroproRe", Lang.Get("网络和缓存设置"), "acc_abcd1234")
	{
		_localCacheInfoBody = new UserControl_LocalCacheAndAvoidNetErrInfoBody();
		// The module has no resource list in this version: the count is the files the cache
		// folder holds, read each time the body asks, and the total is unknown (-1), which the
		// body shows as waiting.
		_localCacheInfoBody.EnableLocalCache(
			ModuleConstants.UserShiroRe_LocalCache_LoginData,
			ModuleConstants.UserShiroRe_LocalCache_PortData,
			() => UserControl_LocalCacheAndAvoidNetErrInfoBody.CountFiles(ModuleConstants.UserShiroRe_LocalCache_LoginData),
			() => -1,
			() => [],
			(_, _) => { }
		);
		_localCacheInfoBody.LocalCacheCheckHashType = SolvoMex.Lib.GameCacheCheckSave.HashType.MD5;
		AddTopLinePanel<Grid>().Children.Add(_localCacheInfoBody);
		AddTopLinePanel<WrapPanel>();
		CheckBox_LoginDataCachedAndUsed = AddControl<CheckBox>();
		CheckBox_UseKCRemoteCache = AddControl<CheckBox>();
		CheckBox_UseNetAccel = AddControl<CheckBox>();
		CheckBox_UseHiDpiCanvas = AddControl<CheckBox>();
		// Built through a separate factory instead of AddControl, so it is not set up by the
		// _Update calls below.
		CheckBox_UseGameScreen2xConfig = CreateUseGameScreen2xConfigCheckBox(null);
		// Runs after every checkbox field is assigned, since each update method reads its own box.
		_Update_CheckBox_LoginDataCachedAndUsed();
		_Update_CheckBox_UseKCRemoteCache();
		_Update_CheckBox_UseNetAccel();
	}

	public override void TimerTickRefreshUI()
	{
		_localCacheInfoBody?.TimerTickRefreshUI();
	}
}
