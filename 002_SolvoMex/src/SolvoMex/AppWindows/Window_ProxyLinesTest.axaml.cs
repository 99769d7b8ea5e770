using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using SolvoMex.Lib;
using SolvoMex.StableLib.Helper;

namespace SolvoMex.AppWindows;

/// <summary>
/// Measures how long a TCP connect to each line's server takes, and shows it per line.
/// </summary>
public class Window_ProxyLinesTest : Window
{
    private ListBox? ListBox_Result = null;

    private readonly ObservableCollection<string> Results = [];

    public Window_ProxyLinesTest()
    {
        InitializeComponent();
        if (ControlHelper.IsDesignMode(this)) return;
        ListBox_Result = this.FindControl<ListBox>(nameof(ListBox_Result));
        ListBox_Result?.SetItemsSource(Results);
        Tools.SetWindowIcon(this);
        Opened += async (sender, e) => await TestAll();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    private async Task TestAll()
    {
        // Lines are tested one after another, so each silent line adds up to three seconds.
        foreach (var line in ProxyLineRegistry.GetProxyLineInfos())
        {
            // The "testing" row is replaced in place through its index.
            var index = Results.Count;
            Results.Add(Lang.Format("ProxyLinesTest_Testing", line.Name));
            var time = await TestLine(line);
            Results[index] = time.HasValue
                ? Lang.Format("ProxyLinesTest_Time", line.Name, time.Value)
                : Lang.Format("ProxyLinesTest_NoAnswer", line.Name);
        }
    }

    /// <summary>
    /// Milliseconds a TCP connect to the line's current server took; null when it did not answer
    /// within three seconds.
    /// </summary>
    internal static async Task<long?> TestLine(ProxyLineInfo line)
    {
        try
        {
            // The label is "host" or "host:port". An empty label leaves no parts, and label[0]
            // throws, which counts as no answer.
            var label = line.NextSecondary().Label.Split(':', StringSplitOptions.RemoveEmptyEntries);
            // A port in the label wins, then line.Port, then NextPort(). For example, "host:8443"
            // gives port 8443.
            var port = label.Length > 1 ? int.Parse(label[1]) : line.Port != 0 ? line.Port : line.NextPort();
            using var client = new TcpClient();
            // The three seconds cover only the connect.
            using var timeout = new CancellationTokenSource(3000);
            var watch = Stopwatch.StartNew();
            await client.ConnectAsync(label[0], port, timeout.Token);
            return watch.ElapsedMilliseconds;
        }
        catch
        {
            // A bad label, a port that is not a number, a refusal and a timeout all count as no
            // answer.
            return null;
        }
    }
}
