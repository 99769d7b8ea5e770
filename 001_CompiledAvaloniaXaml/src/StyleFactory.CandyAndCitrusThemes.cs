/*
 * Builds two Avalonia style sets, Candy and Citrus, which differ only in their bindings object,
 * base URI and final palette include. Each Create method makes an empty Styles and hands it to its
 * Populate method. That method sets up a context rooted at the Styles, keeps the Styles as parent
 * while it appends one StyleInclude per shared source and then the palette, and finally completes
 * the context's name scope.
 */
namespace CompiledAvaloniaXaml {
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Markup.Xaml.Converters;
    using Avalonia.Markup.Xaml.Styling;
    using Avalonia.Styling;

    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    internal partial class StyleFactory {
        /// <summary>
        /// Both themes append these sources in this order, and each theme's palette include always
        /// comes after them.
        /// </summary>
        private static readonly string[] SharedStyleSources = {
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
            "avares://Citrus.Avalonia/Theme/NumericUpDownStyles.xaml"
        };

        /// <summary>
        /// The include is parent only while its Source string is converted to a Uri with invariant
        /// culture. Popping it restores the caller's parent before the include is appended, so
        /// includes stay siblings rather than nesting.
        /// </summary>
        private static void AddStyleInclude(XamlIlContext.Context<Styles> context, Styles styles, string source) {
            StyleInclude include = new StyleInclude(context);
            context.PushParent(include);
            include.Source = (Uri)new AvaloniaUriTypeConverter().ConvertFrom(context, CultureInfo.InvariantCulture, source);
            context.PopParent();
            styles.Add(include);
        }

        public static void PopulateCandyTheme(IServiceProvider serviceProvider, Styles styles) {
            // The bindings singleton and base URI passed here are what tie this context to the
            // Candy theme.
            XamlIlContext.Context<Styles> context = new XamlIlContext.Context<Styles>(serviceProvider, new object[] { CandyThemeBindings.Singleton }, "avares://Citrus.Avalonia/Candy.xaml");
            context.RootObject = styles;
            context.IntermediateRoot = styles;
            // This push is balanced by the pop after the palette include, so the Styles is the
            // parent for every include added.
            context.PushParent(styles);
            foreach (string source in SharedStyleSources) {
                AddStyleInclude(context, styles, source);
            }
            AddStyleInclude(context, styles, "avares://Citrus.Avalonia/Palette/CandyPalette.xaml");
            context.PopParent();
            StyledElement element;
            // The name scope is attached only when the Styles is also a StyledElement. Complete
            // runs whether or not that attachment happens.
            if ((element = (object)styles as StyledElement) != null) {
                NameScope.SetNameScope(element, context.AvaloniaNameScope);
            }
            context.AvaloniaNameScope.Complete();
        }

        /// <summary>
        /// Use PopulateCandyTheme directly when an existing Styles must be filled instead of a new
        /// one.
        /// </summary>
        public static Styles CreateCandyTheme(IServiceProvider serviceProvider) {
            Styles styles = new Styles();
            PopulateCandyTheme(serviceProvider, styles);
            return styles;
        }

        public static void PopulateCitrusTheme(IServiceProvider serviceProvider, Styles styles) {
            // These are the same steps as the Candy theme, but with the Citrus bindings, Citrus
            // base URI and Citrus palette.
            XamlIlContext.Context<Styles> context = new XamlIlContext.Context<Styles>(serviceProvider, new object[] { CitrusThemeBindings.Singleton }, "avares://Citrus.Avalonia/Citrus.xaml");
            context.RootObject = styles;
            context.IntermediateRoot = styles;
            context.PushParent(styles);
            foreach (string source in SharedStyleSources) {
                AddStyleInclude(context, styles, source);
            }
            AddStyleInclude(context, styles, "avares://Citrus.Avalonia/Palette/CitrusPalette.xaml");
            context.PopParent();
            StyledElement element;
            if ((element = (object)styles as StyledElement) != null) {
                NameScope.SetNameScope(element, context.AvaloniaNameScope);
            }
            context.AvaloniaNameScope.Complete();
        }

        /// <summary>
        /// This returns a fresh Styles each call, filled by PopulateCitrusTheme.
        /// </summary>
        public static Styles CreateCitrusTheme(IServiceProvider serviceProvider) {
            Styles styles = new Styles();
            PopulateCitrusTheme(serviceProvider, styles);
            return styles;
        }
    }
}
