/*
 * Runs the main information window as one lazily created instance, showing login status, a proxy
 * line picker, a TUN mode switch and a searchable list of module pages. The constructor loads the
 * markup, looks up named controls and wires events. On Loaded, each ResourceHandler in
 * RuntimeState.ServerProfiles adds its pages, the pages are sorted, a background thread starts
 * refreshing the display every five seconds, and the window sizes itself by which sections are
 * visible. InitializeComplete fills the proxy line list, and IsLoadingProxyLineInfos keeps that
 * fill from being written back to settings. Closing is cancelled unless RuntimeState.Exiting is
 * set, so the same instance stays in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using System.Diagnostics;
using System.ComponentModel;
using System.Globalization;
using SolvoMex.StableLib.Helper;
using SolvoMex.StableLib.Global;
using SolvoMex.Global;
using SolvoMex.Modules;
using SolvoMex.Lib;

namespace SolvoMex.AppWindows
{
    [Serializable]
    public class Window_Information : Window
    {
        /// <summary>
        /// Created on the first read of Current and reused afterwards; because close requests are
        /// cancelled, this one instance serves the whole run.
        /// </summary>
        private static Window_Information _current;
        public static Window_Information Current => _current ??= new Window_Information();

        /// <summary>
        /// Set in Window_Information_Load; its loop never ends, and IsBackground lets the process
        /// exit without waiting for it.
        /// </summary>
        private Thread Thread_RefreshUI = null;

        /// <summary>
        /// Items of ComboBox_ProxyLineList, replaced by a fresh list from ProxyLineRegistry each
        /// time InitializeComplete runs.
        /// </summary>
        private List<ProxyLineInfo> ProxyLineInfos = null;

        /// <summary>
        /// Pages collected from every ResourceHandler on load and sorted by ModuleName; searching
        /// filters what is shown but never changes this list.
        /// </summary>
        private List<ModuleInfomationTabPageBase> ModuleInfoList = new List<ModuleInfomationTabPageBase>();

        #region 声明控件
        /// <summary>
        /// Filled by InitUiName; any of these stays null when the markup has no control of that
        /// name, which is why every use checks for null.
        /// </summary>
        TextBlock? TextBlock_LoginStatus = null;
        Button? Button_Login = null;
        ComboBox? ComboBox_ProxyLineList = null;
        Button? Button_ProxyLinesTest = null;
        Border? GroupBox_TunMode = null;
        ToggleSwitch? Switch_TunMode = null;
        HyperlinkButton? Hyperlink_AboutTunMode = null;
        Border? SearchModuleBody = null;
        TextBox? TextBox_SearchModule = null;
        Border? Border_ModuleBody = null;
        StackPanel? StackPanel_UnixToolBar = null;
        Button? Button_GlobalOptions = null;
        Button? Button_Exit = null;
        ItemsControl? ItemsControl_ModulesBody = null;
        #endregion
        public Window_Information()
        {
            InitializeComponent();

            // In the designer, stop after loading markup so no lookups, icon or events are set up.
            if (ControlHelper.IsDesignMode(this)) return;

            InitUiName();

            Tools.SetWindowIcon(this);

            // These visibility settings are read later by the height calculation in
            // Window_Information_Load.
            StackPanel_UnixToolBar?.SetVisible(true);
            GroupBox_TunMode?.SetVisible(false);

            BindUiEvent();

            Title = string.Format("{0} {1}", "SolvoMex", Predefine.SoftwareVersion);
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        /// <summary>
        /// Each lookup uses the field's own name through nameof, so renaming a field also requires
        /// renaming the control in the markup.
        /// </summary>
        private void InitUiName()
        {
            TextBlock_LoginStatus = this.FindControl<TextBlock>(nameof(TextBlock_LoginStatus));
            Button_Login = this.FindControl<Button>(nameof(Button_Login));
            ComboBox_ProxyLineList = this.FindControl<ComboBox>(nameof(ComboBox_ProxyLineList));
            Button_ProxyLinesTest = this.FindControl<Button>(nameof(Button_ProxyLinesTest));
            GroupBox_TunMode = this.FindControl<Border>(nameof(GroupBox_TunMode));
            Switch_TunMode = this.FindControl<ToggleSwitch>(nameof(Switch_TunMode));
            Hyperlink_AboutTunMode = this.FindControl<HyperlinkButton>(nameof(Hyperlink_AboutTunMode));
            SearchModuleBody = this.FindControl<Border>(nameof(SearchModuleBody));
            TextBox_SearchModule = this.FindControl<TextBox>(nameof(TextBox_SearchModule));
            Border_ModuleBody = this.FindControl<Border>(nameof(Border_ModuleBody));
            StackPanel_UnixToolBar = this.FindControl<StackPanel>(nameof(StackPanel_UnixToolBar));
            Button_GlobalOptions = this.FindControl<Button>(nameof(Button_GlobalOptions));
            Button_Exit = this.FindControl<Button>(nameof(Button_Exit));
            ItemsControl_ModulesBody = this.FindControl<ItemsControl>(nameof(ItemsControl_ModulesBody));
        }

        private void BindUiEvent()
        {
            // Visibility is watched through PropertyChanged filtered to IsVisibleProperty, so
            // showing the window again refreshes it at once instead of waiting for the timer.
            PropertyChanged += (s, e) =>
            {
                if (e.Property == IsVisibleProperty)
                    Window_Information_IsVisibleChanged(IsVisible);
            };

            if (TextBox_SearchModule != null)
                TextBox_SearchModule.TextChanged += (sender, e) =>
                {
                    TextBox_SearchModule_TextChanged();
                };

            Loaded += (sender, e) =>
            {
                Window_Information_Load();
            };

            Closing += Window_Information_Closing;

            if (Button_Login != null)
                Button_Login.Click += Button_Login_Click;

            if (ComboBox_ProxyLineList != null)
                ComboBox_ProxyLineList.SelectionChanged += ComboBox_ProxyLineList_SelectionChanged;

            if (Button_ProxyLinesTest != null)
                Button_ProxyLinesTest.Click += Button_ProxyLinesTest_Click;

            if (Switch_TunMode != null)
                Switch_TunMode.Click += Switch_TunMode_Click;

            if (Hyperlink_AboutTunMode != null)
                Hyperlink_AboutTunMode.Click += (sender, e) =>
                {
                    Hyperlink_AboutTunMode_Click();
                };

            if (Button_GlobalOptions != null)
                Button_GlobalOptions.Click += Button_GlobalOptions_Click;

            if (Button_Exit != null)
                Button_Exit.Click += Button_Exit_Click;

            StableLib.Helper.Lang.LanguageChanged += SetUiLang;
        }

        /// <summary>
        /// Only asks each handler to reset its language; also run once at the end of loading.
        /// </summary>
        private void SetUiLang()
        {
            foreach (ResourceHandler module in RuntimeState.ServerProfiles.Values)
                module.ResetLanguage();
        }

        #region 公开方法
        /// <summary>
        /// Fills the proxy line combo box and selects the line whose Note equals the saved
        /// NetworkLine. The flag is held for the whole fill so SelectionChanged does not save the
        /// selections made along the way.
        /// </summary>
        public void InitializeComplete()
        {
            IsLoadingProxyLineInfos = true;

            ProxyLineInfos?.Clear();
            ProxyLineInfos = ProxyLineRegistry.GetProxyLineInfos();

            ComboBox_ProxyLineList?.SetItemsSource(ProxyLineInfos);

            if (ComboBox_ProxyLineList != null)
            {
                // Clear any selection left from an earlier fill so the -1 check below tells
                // whether a saved line was matched.
                ComboBox_ProxyLineList.SelectedIndex = -1;

                foreach (var item in ComboBox_ProxyLineList.Items)
                {
                    if (item is ProxyLineInfo proxyLineInfo && proxyLineInfo.Note == SettingsProvider.Config.NetworkLine)
                    {
                        ComboBox_ProxyLineList.SelectedItem = proxyLineInfo;
                        break;
                    }
                }
            }

            IsLoadingProxyLineInfos = false;

            // Runs after the flag is cleared, so this fallback goes through SelectionChanged and
            // is saved. Example: if the saved line matches none of three entries, SelectedIndex
            // stays -1, index 0 is chosen and its Note is written to settings.
            if (ComboBox_ProxyLineList?.SelectedIndex == -1) ComboBox_ProxyLineList.SelectedIndex = 0;
        }
        #endregion

        #region 窗口事件
        private void Window_Information_Load()
        {
            // Cleared first so a repeated Loaded does not add every page twice.
            ModuleInfoList.Clear();

            //加载模块
            foreach (ResourceHandler module in RuntimeState.ServerProfiles.Values)
                module.CreateMyself(ModuleInfoList);

            if (ModuleInfoList.Count > 0)
                ModuleInfoList = ModuleInfoList.OrderBy(x => x.ModuleName, StablePredefine.ComparerChinese).ToList();
            ItemsControl_ModulesBody?.SetItemsSource(ModuleInfoList);

            // With no pages, both the search box and the list are hidden, which lets the height
            // calculation below drop the module section.
            if (ModuleInfoList.Count < 1)
            {
                SearchModuleBody?.SetVisible(false);
                ItemsControl_ModulesBody?.SetVisible(false);
            }

            if (Switch_TunMode != null)
                Switch_TunMode.IsChecked = SettingsProvider.Config.EnableTunMode;

            //线程刷新界面
            Thread_RefreshUI = new Thread(Thread_RefreshUI_Working) { IsBackground = true };
            Thread_RefreshUI.Start();

            ResetUI();
            SetUiLang();

            // The module border is hidden only when neither the toolbar nor the module list is
            // visible.
            if ((StackPanel_UnixToolBar == null || !StackPanel_UnixToolBar.GetVisible()) && (ItemsControl_ModulesBody == null || !ItemsControl_ModulesBody.GetVisible())) Border_ModuleBody?.SetVisible(false);
            // Base height is 225, plus 100 for a visible TUN group, plus 260 for a visible module
            // list or else 72 for the toolbar alone. Example: the constructor hides the TUN group
            // and shows the toolbar, so with modules the height is 225 + 260 = 485, and with none
            // it is 225 + 72 = 297.
            uint height = 225;
            if (GroupBox_TunMode != null && GroupBox_TunMode.GetVisible()) height += 100;
            if (Border_ModuleBody != null && Border_ModuleBody.GetVisible())
            {
                if (ItemsControl_ModulesBody != null && ItemsControl_ModulesBody.GetVisible())
                    height += 260;
                else if (StackPanel_UnixToolBar != null && StackPanel_UnixToolBar.GetVisible())
                    height += 72;
            }
            Height = height;
        }

        /// <summary>
        /// Every close request is cancelled until RuntimeState.Exiting is set; after that, closing
        /// proceeds normally.
        /// </summary>
        private void Window_Information_Closing(object? sender, CancelEventArgs e)
        {
            // 永不关闭
            if (!RuntimeState.Exiting)
            {
                GC.Collect();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Last trimmed search text; text that trims to the same value, such as added trailing
        /// spaces, skips the rebuild.
        /// </summary>
        string LastSearchModuleText = string.Empty;

        /// <summary>
        /// Trims the text and, only when it differs from the last search, swaps ItemsSource to the
        /// full list or to pages whose ModuleName contains the text, ignoring case. Example: "  net
        /// " becomes "net" and matches a name containing "Network".
        /// </summary>
        private void TextBox_SearchModule_TextChanged()
        {
            var text = TextBox_SearchModule?.Text;
            var searchText = !string.IsNullOrEmpty(text) ? text.Trim() : string.Empty;

            if (searchText != LastSearchModuleText)
            {
                LastSearchModuleText = searchText;

                //移除父控件引用
                ModuleInfoListRemoveParent();

                if (string.IsNullOrEmpty(searchText))
                {
                    ItemsControl_ModulesBody?.SetItemsSource(ModuleInfoList);
                }
                else
                {
                    var compareInfo = CultureInfo.InvariantCulture.CompareInfo;
                    // The filter is a lazy Where sequence over ModuleInfoList, evaluated when the
                    // items control enumerates it.
                    ItemsControl_ModulesBody?.SetItemsSource(ModuleInfoList.Where(x =>
                        compareInfo.IndexOf(x.ModuleName, searchText, CompareOptions.OrdinalIgnoreCase) >= 0));
                }
            }
        }

        /// <summary>
        /// 移除父控件引用
        /// </summary>
        private void ModuleInfoListRemoveParent()
        {
            // A control can have only one parent, so each page Body is detached from its old
            // ContentPresenter before the items control presents it again under the new
            // ItemsSource.
            foreach (var info in ModuleInfoList)
            {
                if (info.Body != null && info.Body.Parent is ContentPresenter contentPresenter)
                {
                    contentPresenter.Content = null;
                }
            }
        }

        /// <summary>
        /// Public so other code can ask every handler to reset its UI; also called once during
        /// loading.
        /// </summary>
        public void ResetUI()
        {
            foreach (ResourceHandler module in RuntimeState.ServerProfiles.Values)
                module.ResetUI();
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        private void Thread_RefreshUI_Working()
        {
            // Marshals RefreshUI onto the UI thread right away and then every five seconds, with
            // no exit condition.
            while (true)
            {
                UiDispatcher.Invoke(RefreshUI);
                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// Works only while the window is visible. When logged in, the text colour depends on VIP
        /// status and the text shows the login date; when logged out, the not-logged-in text is
        /// shown. Then every handler's DisplayUI runs. Any exception is swallowed, so the refresh
        /// loop keeps going.
        /// </summary>
        private void RefreshUI()
        {
            try
            {
                if (ControlHelper.GetVisible(this))
                {
                    if (RuntimeState.HasLogedIn())
                    {
                        if (RuntimeState.GetIsVIP())
                        {
                            if (TextBlock_LoginStatus != null)
                                TextBlock_LoginStatus.Foreground = ControlHelper.ParseBrush("#00EE00");
                        }
                        else
                        {
                            if (TextBlock_LoginStatus != null)
                                TextBlock_LoginStatus.Foreground = ControlHelper.ParseBrush("#CC0000");
                        }

                        if (TextBlock_LoginStatus != null)
                            TextBlock_LoginStatus.Text = Lang.Format("已登录 {0} 服务", RuntimeState.GetLoginDateTime().ToString("yyyy/MM/dd 00:00"));
                    }
                    else
                    {
                        if (TextBlock_LoginStatus != null)
                            TextBlock_LoginStatus.Foreground = ControlHelper.ParseBrush("#CC0000");
                        if (TextBlock_LoginStatus != null)
                            TextBlock_LoginStatus.Text = Lang.Get("未登录 {0} 服务");
                    }

                    foreach (ResourceHandler module in RuntimeState.ServerProfiles.Values)
                        module.DisplayUI();
                }
            }
            catch { }
        }

        private void Window_Information_IsVisibleChanged(bool isVisible)
        {
            // Hiding the window does nothing here; only showing it triggers an extra refresh.
            if (isVisible)
            {
                RefreshUI();
            }
        }
        #endregion

        #region 按钮事件和导航栏事件
        private void Button_Login_Click(object? sender, RoutedEventArgs e)
        {
            Window_Login.ShowOne(this, false);
        }

        /// <summary>
        /// True while InitializeComplete fills and selects proxy lines, so selection changes made
        /// during the fill are not saved.
        /// </summary>
        private bool IsLoadingProxyLineInfos = false;

        /// <summary>
        /// Waits one second and then reads the selection again, so rapid changes each trigger a
        /// save, but every save writes the item selected at that moment.
        /// </summary>
        private async void ComboBox_ProxyLineList_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            if (!IsLoadingProxyLineInfos)
            {
                await Task.Delay(1000);

                if (ComboBox_ProxyLineList?.SelectedItem is ProxyLineInfo info)
                {
                    SettingsProvider.Config.NetworkLine = info.Note;
                    SettingsProvider.Save();
                }
            }
        }

        /// <summary>
        /// 服务器测试按钮
        /// </summary>
        private void Button_ProxyLinesTest_Click(object? sender, RoutedEventArgs e)
        {
            Window_ProxyLinesTest window = new();
            // The ShowDialog task is discarded, so the click returns at once while the dialog
            // stays modal to this window.
            _ = window.ShowDialog(this);
        }

        private async void Switch_TunMode_Click(object? sender, RoutedEventArgs e)
        {
            // IsChecked is nullable; only true counts as enabled.
            bool enableTunMode = Switch_TunMode?.IsChecked == true;

            // Nothing happens when the switch already matches the saved setting; otherwise the new
            // value is saved before the helper is started or stopped.
            if (enableTunMode != SettingsProvider.Config.EnableTunMode)
            {
                SettingsProvider.Config.EnableTunMode = enableTunMode;
                SettingsProvider.Save();

                if (SettingsProvider.Config.EnableTunMode)
                {
                    // Any existing helper process is stopped before a new one starts, and
                    // connecting gives up after 20 seconds. Failures, including that timeout, are
                    // swallowed, so the setting stays enabled even if connecting fails.
                    await Bootstrapper.KillSudoHelperProcessIfExists();

                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(20));
                    try
                    {
                        await Bootstrapper.StartSudoHelperProcessAndConnectAsync(cts.Token);
                    }
                    catch
                    {
                    }

                    cts.Dispose();
                }
                else
                {
                    await Bootstrapper.DisableForMe();
                }
            }
        }

        private static void Hyperlink_AboutTunMode_Click()
        {
            // UseShellExecute lets the operating system open the address with its default handler.
            Process.Start(new ProcessStartInfo
            {
                FileName = "https://www.fenbelor.com/google-bbr-tap-device.html",
                UseShellExecute = true
            });
        }

        private void Button_GlobalOptions_Click(object? sender, RoutedEventArgs e)
        {
            // Shows the options window only when it is hidden, then activates it either way so it
            // comes to the front.
            if (!ControlHelper.GetVisible(Window_GlobalOptions.Current))
            Window_GlobalOptions.Current.Show();

            Window_GlobalOptions.Current.Activate();
        }

        private async void Button_Exit_Click(object? sender, RoutedEventArgs e)
        {
            await Program.CheckUpdates();
        }
        #endregion
    }
}
