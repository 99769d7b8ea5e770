using Avalonia.Markup.Xaml;

namespace SolvoMex.StableLib.Style;

/// <summary>
/// The style classes the windows use (GroupBox, Card, Title, Separator and their kin).
/// </summary>
public class StableStyles : Avalonia.Styling.Styles
{
    public StableStyles()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
