using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Threading;

namespace SolvoMex.AppWindows;

/// <summary>
/// The log lines the proxy's clients report; the last thousand are kept, and an open window shows
/// them as they come.
/// </summary>
public class Window_RemoteSolvoMexLog : Window
{
    private const int MaxLines = 1000;

    private static readonly List<string> Lines = [];

    private static Window_RemoteSolvoMexLog? _current;

    private readonly TextBox TextBox_Log = new() { IsReadOnly = true, TextWrapping = Avalonia.Media.TextWrapping.Wrap };

    public Window_RemoteSolvoMexLog()
    {
        Title = "SolvoMex Log";
        Width = 600;
        Height = 400;
        Content = TextBox_Log;
        lock (Lines) TextBox_Log.Text = string.Join("\n", Lines);
        _current = this;
        Closed += (sender, e) => _current = null;
    }

    public static void AddLogGlobal(string text)
    {
        lock (Lines)
        {
            Lines.Add(text);
            if (Lines.Count > MaxLines) Lines.RemoveAt(0);
        }
        Dispatcher.UIThread.Post(() => _current?.TextBox_Log.Text += "\n" + text);
    }
}
