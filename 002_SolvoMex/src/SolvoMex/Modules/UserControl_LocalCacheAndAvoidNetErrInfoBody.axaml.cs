/*
 * Shows local cache progress and an avoided-network-error count, and lets the user start a hash
 * check of the cache. The host calls EnableLocalCache and/or EnableAvoidNetErr to supply delegates
 * and make the matching text blocks visible. Until then the delegates stay null and the refresh
 * skips or defaults those values. TimerTickRefreshUI recomputes everything on each call from
 * RuntimeState.IsReady and the supplied delegates. The button asks for confirmation and then opens
 * the checker window, whose completion callback forwards results to the host and refreshes the UI.
 */
using System;
using System.Collections.Generic;
using SolvoMex.Global;
using SolvoMex.AppWindows;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using static SolvoMex.Lib.GameCacheCheckSave;
using SolvoMex.StableLib.Helper;
using SolvoMex.StableLib.Control;

namespace SolvoMex.Modules
{
    [Serializable]
    public partial class UserControl_LocalCacheAndAvoidNetErrInfoBody : UserControl
    {
        public TextBlock TextBlock_LocalCacheProgressTitle = null;
        public TextBlock TextBlock_LocalCacheProgressValue = null;
        public TextBlock TextBlock_AvoidNetErrCountTitle = null;
        public TextBlock TextBlock_AvoidNetErrCountValue = null;
        public Button Button_CheckGameCacheCrc32 = null;
        
        public string LocalResCacheDirectory = string.Empty;
        public string GameCacheCheckSavePath = string.Empty;

        /// <summary>
        /// Passed to the checker window as they are, possibly null; EnableLocalCache does not set
        /// them, so a host that wants exclusions must assign these fields directly before the
        /// button is clicked.
        /// </summary>
        public List<string> LocalCacheExcludeStartPaths = null;
        public List<string> LocalCacheExcludeEndPaths = null;
        /// <summary>
        /// Passed through unchanged to the checker window; CRC32 unless the host assigns another
        /// value.
        /// </summary>
        public HashType LocalCacheCheckHashType = HashType.CRC32;

        public delegate long LocalFileCheck();
        public LocalFileCheck GetLocalCachedCount = null;
        public delegate long HashVerifier();
        public HashVerifier GetLocalAllCacheCount = null;
        public delegate long AvoidNetErrCountProvider();
        public AvoidNetErrCountProvider GetAvoidanceNetErrorCount = null;
        public delegate Dictionary<string, DownloadResourceInfo> ExpiryChecker();
        public ExpiryChecker GetCheckStaticResourceMap = null;
        public delegate void ErrorHandler(long CacheCount, Dictionary<string, DownloadResourceInfo> NeedDownloadResource2);
        public ErrorHandler HandleCheckComplete = null;

        /// <summary>
        /// In design mode the name lookup and event binding are skipped, so every control field
        /// stays null; later code reaches the controls only through null checks or null-conditional
        /// access.
        /// </summary>
        public UserControl_LocalCacheAndAvoidNetErrInfoBody()
        {
            InitializeComponent();
            if (!ControlHelper.IsDesignMode(this))
            {
                InitUiName();
                BindUiEvent();
            }
        }

        private void InitUiName() {
            // FindControl yields null when no matching named control exists, which is why every
            // later use of these fields is guarded.
            TextBlock_LocalCacheProgressTitle = this.FindControl<TextBlock>(NameKey__TextBlock_LocalCacheProgressTitle);
            TextBlock_LocalCacheProgressValue = this.FindControl<TextBlock>(NameKey__TextBlock_LocalCacheProgressValue);
            TextBlock_AvoidNetErrCountTitle = this.FindControl<TextBlock>(NameKey__TextBlock_AvoidNetErrCountTitle);
            TextBlock_AvoidNetErrCountValue = this.FindControl<TextBlock>(NameKey__TextBlock_AvoidNetErrCountValue);
            Button_CheckGameCacheCrc32 = this.FindControl<Button>(NameKey__Button_CheckGameCacheCrc32);
        }

        private void InitializeComponent() {
            AvaloniaXamlLoader.Load(this);
        }

        private void BindUiEvent() {
            Button_CheckGameCacheCrc32?.Click += Button_CheckGameCacheCrc32_Click;
        }

        public void EnableLocalCache(
            string localResCacheDirectory,
            string gameCacheCheckSavePath,
            LocalFileCheck getLocalCachedCount,
            HashVerifier getLocalAllCacheCount,
            ExpiryChecker getCheckStaticResourceMap,
            ErrorHandler handleCheckComplete
        ) {
            LocalResCacheDirectory = localResCacheDirectory;
            GameCacheCheckSavePath = gameCacheCheckSavePath;

            GetLocalCachedCount = getLocalCachedCount;
            GetLocalAllCacheCount = getLocalAllCacheCount;
            GetCheckStaticResourceMap = getCheckStaticResourceMap;
            HandleCheckComplete = handleCheckComplete;

            // This visibility is functional: TimerTickRefreshUI computes cache progress only while
            // TextBlock_LocalCacheProgressValue is visible.
            Button_CheckGameCacheCrc32?.SetVisible(true);
            TextBlock_LocalCacheProgressValue?.SetVisible(true);
            TextBlock_LocalCacheProgressTitle?.SetVisible(true);
        }

        public void EnableAvoidNetErr(
            AvoidNetErrCountProvider getAvoidanceNetErrorCount
        ) {
            // The refresh writes the count only when this delegate is non-null, so it must be set
            // before the count ever appears.
            GetAvoidanceNetErrorCount = getAvoidanceNetErrorCount;

            TextBlock_AvoidNetErrCountValue?.SetVisible(true);
            TextBlock_AvoidNetErrCountTitle?.SetVisible(true);
        }

        private async void Button_CheckGameCacheCrc32_Click(object? sender, RoutedEventArgs e) {
            // Because this is an async void event handler, any exception thrown after the await is
            // not returned to the caller. Nothing runs until the user answers the dialog.
            var result = await MessageBoxManager.Show(
               Window_Information.Current,
               Lang.Get(Config.Key_.your_confirm_will_clear_caching_and_check),
               Lang.Get(Config.Key__.CrcConfirmTitle),
               MessageBoxButton.OKCancel,
               MessageBoxImage.Information
            );
            if (result == MessageBoxResult.OK) {
                // With no map provider set, an empty dictionary is passed instead of null.
                Window_StaticResourceCrc32Checker.RunNew(
                    LocalResCacheDirectory,
                    GetCheckStaticResourceMap?.Invoke() ?? [],
                    GameCacheCheckSavePath,
                    HandleCheckComplete_Builtin,
                    LocalCacheExcludeStartPaths,
                    LocalCacheExcludeEndPaths,
                    LocalCacheCheckHashType
                );
            }
        }

        /// <summary>
        /// Adapts the checker's three-argument callback to the host's two-argument ErrorHandler.
        /// Results are forwarded only when CheckComplete is true, but the UI refresh runs in every
        /// case, so controls are updated even after an incomplete check.
        /// </summary>
        private void HandleCheckComplete_Builtin(bool CheckComplete, long CacheCount, Dictionary<string, DownloadResourceInfo> NeedDownloadResource2) {
            if (CheckComplete) {
                HandleCheckComplete?.Invoke(
                    CacheCount,
                    NeedDownloadResource2 ?? []
                );
            }
            TimerTickRefreshUI();
        }

        public void TimerTickRefreshUI() {
            // Before the runtime is ready, the button is disabled and both value texts show the
            // wait text, whichever features were enabled.
            if (!RuntimeState.IsReady) {
                if (Button_CheckGameCacheCrc32?.IsEnabled == true) {
                    Button_CheckGameCacheCrc32.IsEnabled = false;
                }
                if (TextBlock_LocalCacheProgressValue != null) {
                    TextBlock_LocalCacheProgressValue.Text = Lang.Get(Config.Key_.wait);
                }
                if (TextBlock_AvoidNetErrCountValue != null) {
                    TextBlock_AvoidNetErrCountValue.Text = Lang.Get(Config.Key_.wait);
                }
            } else {
                if (TextBlock_LocalCacheProgressValue?.IsVisible == true) {
                    // Missing delegates default to 0 cached and -1 total. The negative total then
                    // selects the waiting_wait branch below.
                    var nowCacheCount = GetLocalCachedCount != null ? GetLocalCachedCount() : 0;
                    var needDownloadCount = GetLocalAllCacheCount != null ? GetLocalAllCacheCount() : -1;
                    // A total of 0 disables the button and shows the wait text. Because this
                    // branch comes first, the division below never divides by zero.
                    if (needDownloadCount == 0) {
                        if (Button_CheckGameCacheCrc32?.IsEnabled == true) {
                            Button_CheckGameCacheCrc32.IsEnabled = false;
                        }
                        if (TextBlock_LocalCacheProgressValue != null) {
                            TextBlock_LocalCacheProgressValue.Text = Lang.Get(Config.Key_.wait);
                        }
                    } else if (needDownloadCount < 0 || nowCacheCount < 0) {
                        if (Button_CheckGameCacheCrc32?.IsEnabled == true) {
                            Button_CheckGameCacheCrc32.IsEnabled = false;
                        }
                        if (TextBlock_LocalCacheProgressValue != null) {
                            TextBlock_LocalCacheProgressValue.Text = Lang.Get(Config.Key_.waiting_wait);
                        }
                    } else {
                        // Example: 250 cached out of 1000 total gives a percent of 0.25, which
                        // Tools.FormatProgressPercentText turns into the display text. The button
                        // is re-enabled only in this branch.
                        if (Button_CheckGameCacheCrc32?.IsEnabled == false) {
                            Button_CheckGameCacheCrc32.IsEnabled = true;
                        }
                        double percent = (double)nowCacheCount / needDownloadCount;
                        if (TextBlock_LocalCacheProgressValue != null)
                            TextBlock_LocalCacheProgressValue.Text = Tools.FormatProgressPercentText(percent);
                    }
                }
                // The count is shown as plain ToString output, and only after EnableAvoidNetErr
                // has supplied the provider.
                if (GetAvoidanceNetErrorCount != null) {
                    if (TextBlock_AvoidNetErrCountValue != null) {
                        var NetErrCount = GetAvoidanceNetErrorCount();
                        TextBlock_AvoidNetErrCountValue.Text = NetErrCount.ToString();
                    }
                }
            }
        }
    }
}
