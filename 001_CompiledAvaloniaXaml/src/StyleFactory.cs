/*
 * Builds an Avalonia style collection for a theme from a fixed list of resource URIs.
 * CreateMagmaTheme makes an empty Styles and passes it to PopulateMagmaTheme. PopulateMagmaTheme
 * appends one StyleInclude per MagmaIncludes entry, in list order, each with the same base URI.
 */
namespace CompiledAvaloniaXaml
{
    internal partial class StyleFactory
    {
        private static readonly global::System.Uri MagmaBaseUri = new global::System.Uri("avares://Citrus.Avalonia/Magma.xaml");

        /// <summary>
        /// Absolute avares URIs, added in this order: default theme first, then control styles,
        /// palette last. Reordering changes each include's position in the collection.
        /// </summary>
        private static readonly string[] MagmaIncludes =
        {
            "avares://Avalonia.Themes.Default/DefaultTheme.xaml",
            "avares://Citrus.Avalonia/Theme/ButtonStyles.xaml",
            "avares://Citrus.Avalonia/Theme/TextBoxStyles.xaml",
            "avares://Citrus.Avalonia/Theme/TextBlockStyles.xaml",
            "avares://Citrus.Avalonia/Theme/BorderStyles.xaml",
            "avares://Citrus.Avalonia/Theme/TabControlStyles.xaml",
            "avares://Citrus.Avalonia/Theme/ComboBoxStyles.xaml",
            "avares://Citrus.Avalonia/Theme/ProgressBarStyles.xaml",
            "avares://Citrus.Avalonia/Theme/ListBoxStyles.xaml",
            "avares://Citrus.Avalonia/Theme/ExpanderStyles.xaml",
            "avares://Citrus.Avalonia/Theme/TreeViewStyles.xaml",
            "avares://Citrus.Avalonia/Theme/CalendarStyles.xaml",
            "avares://Citrus.Avalonia/Theme/MenuStyles.xaml",
            "avares://Citrus.Avalonia/Theme/CheckBoxStyles.xaml",
            "avares://Citrus.Avalonia/Theme/RadioButtonStyles.xaml",
            "avares://Citrus.Avalonia/Theme/ToggleButtonStyles.xaml",
            "avares://Citrus.Avalonia/Theme/SliderStyles.xaml",
            "avares://Citrus.Avalonia/Theme/NumericUpDownStyles.xaml",
            "avares://Citrus.Avalonia/Palette/MagmaPalette.xaml",
        };

        public static void PopulateMagmaTheme(global::System.IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            foreach (string source in MagmaIncludes)
            {
                // A new StyleInclude is created for every source, so each entry is a separate
                // object.
                global::Avalonia.Markup.Xaml.Styling.StyleInclude include = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(MagmaBaseUri);
                // A malformed entry makes the Uri constructor throw, leaving the includes added
                // before it in the collection.
                include.Source = new global::System.Uri(source);
                styles.Add(include);
            }
        }

        public static global::Avalonia.Styling.Styles CreateMagmaTheme(global::System.IServiceProvider serviceProvider)
        {
            global::Avalonia.Styling.Styles styles;
            // Because the assignment is inside the argument, the collection that gets filled is
            // the one returned.
            PopulateMagmaTheme(serviceProvider, styles = new global::Avalonia.Styling.Styles());
            return styles;
        }
    }
}
