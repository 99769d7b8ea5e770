/*
 * Shows KanColle ship information in a data grid that can be filtered by Japanese ship name. When
 * the window becomes visible, it copies the ship table into a snapshot list and binds the grid to
 * it. Filtering always works on that snapshot, not on the live table. Closing only hides the
 * window unless the application is exiting, so the same instance is shown again later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using SolvoMex.StableLib.Control;
using SolvoMex.StableLib.Helper;
using SolvoMex.StableLib.UI;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace SolvoMex.Modules.KanColle;

[Serializable]
public partial class Window_ShipList : Window
{
    private TextBox? TextBox_Filter;
    private DataGrid? DataGrid_ShipList;
    /// <summary>
    /// The snapshot shared by the visibility and filter handlers; it is replaced only when the
    /// window is shown with an empty filter.
    /// </summary>
    private List<KanColleShipInformation> ShowShipInfoList = [];

    public Window_ShipList()
    {
        InitializeComponent();
        if (!ControlHelper.IsDesignMode(this))
        {
            InitUiName();
            Tools.SetWindowIcon(this);
            BindUiEvent();
        }
    }

    private void InitUiName()
    {
        TextBox_Filter = this.FindControl<TextBox>("TextBox_Filter");
        DataGrid_ShipList = this.FindControl<DataGrid>("DataGrid_ShipList");
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    private static void Window_ShipList_Load()
    {

    }

    private void Window_ShipList_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (!RuntimeState.Exiting)
        {
            Hide();
            // Cancelling the close keeps this window object alive so it can be shown again.
            e.Cancel = true;
        }
    }

    private async void Window_ShipList_IsVisibleChanged(bool isVisible)
    {
        if (!isVisible) return;
        // A null or empty ship table shows a message and leaves the grid as it was.
        if ((ModuleStaticData.ShipInfo?.Count ?? 0) < 1)
        {
            await MessageBoxManager.Show(this, Lang.Get(MessageKeys.Content.NO_ENOUGH_MEMORY_DATA), Lang.Get(MessageKeys.Tools.KANCOLLE), MessageBoxButton.OK, MessageBoxImage.Information);
        }
        else if (string.IsNullOrWhiteSpace(TextBox_Filter?.Text))
        {
            // When filter text is present, the snapshot is not reloaded here; only the filter is
            // cleared.
            ShowShipInfoList = [.. ModuleStaticData.ShipInfo.Values];
            DataGrid_ShipList?.SetItemsSource(ShowShipInfoList);
        }
        else TextBox_Filter?.Text = string.Empty;
    }

    private void TextBox_Filter_TextChanged(object sender, Avalonia.Controls.TextChangedEventArgs e)
    {
        var filterText = TextBox_Filter?.Text;
        if (string.IsNullOrWhiteSpace(filterText)) DataGrid_ShipList?.SetItemsSource(ShowShipInfoList);
        else
        {
            // Where is lazy, so the grid evaluates the predicate, which captures this call's
            // filterText.
            DataGrid_ShipList?.SetItemsSource(ShowShipInfoList.Where(Function));
            // Substring match that ignores case, width, kana type, diacritics and symbols, so
            // hiragana "やまと" finds katakana "ヤマト".
            bool Function(KanColleShipInformation shipInfo)
                => CultureInfo.InvariantCulture.CompareInfo.IndexOf(shipInfo.shipNameJP, filterText, CompareOptions.IgnoreWidth | CompareOptions.IgnoreKanaType | CompareOptions.IgnoreNonSpace | CompareOptions.IgnoreSymbols | CompareOptions.IgnoreCase) >= 0;
        }
    }

    private void Window_ShipList_PropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
    {
        // Routes every IsVisible change, both showing and hiding, to the visibility handler.
        if (e.Property == IsVisibleProperty) Window_ShipList_IsVisibleChanged(IsVisible);
    }
}
