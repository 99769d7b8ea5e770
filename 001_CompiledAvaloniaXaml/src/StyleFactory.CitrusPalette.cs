/*
 * Fills an Avalonia Style's resource dictionary with the Citrus palette, working as the compiled
 * form of a XAML resource file. PopulateCitrusPalette sets up a XAML context rooted at the style
 * and adds the resources in four groups: fixed colors, brushes whose color is bound to one of
 * those colors by key, fixed notification brushes, and numeric sizes. AddPaletteBrush depends on
 * the shared context's parent stack, so it is called only between the style's push and pop.
 */
namespace CompiledAvaloniaXaml {
    using System;
    using Avalonia;
    using Avalonia.Data;
    using Avalonia.Markup.Xaml.MarkupExtensions;
    using Avalonia.Media;
    using Avalonia.Styling;
    
    
    internal partial class StyleFactory {
        
        /// <summary>
        /// The context's parent stack has to stay balanced: the style is pushed once here and
        /// popped at the end, and each AddPaletteBrush call pushes and pops its own brush in
        /// between.
        /// </summary>
        public static void PopulateCitrusPalette(IServiceProvider serviceProvider, Style style) {
            // The object array is handed to the context alongside the service provider, and the
            // avares string is the source URI the context reports for this palette.
            XamlIlContext.Context<Style> context = new XamlIlContext.Context<Style>(serviceProvider, new object[] {
                        CitrusPaletteBindings.Singleton }, "avares://Citrus.Avalonia/Palette/CitrusPalette.xaml");
            // The style is both the root and the intermediate root, so markup extensions that look
            // up the root while resolving find this style.
            context.RootObject = style;
            context.IntermediateRoot = style;
            context.PushParent(style);

            // Color.Parse reads #RRGGBB or #AARRGGBB, so six-digit values such as this one are
            // fully opaque.
            AddPaletteResource(style, "ThemeAccentColor", Color.Parse("#0063bb"));
            AddPaletteResource(style, "ThemeAccentColor2", Color.Parse("#0063bb"));
            AddPaletteResource(style, "ThemeAccentColor3", Color.Parse("#0063bb"));
            AddPaletteResource(style, "ThemeAccentColor4", Color.Parse("#003f8e"));
            // Eight hex digits put alpha first: 0x30 is 48 of 255, about 19% opacity over the same
            // blue used by ThemeAccentColor.
            AddPaletteResource(style, "ThemeAccentBadgeColor", Color.Parse("#300063bb"));
            AddPaletteResource(style, "ThemeCardColor", Color.Parse("#FFFFFF"));
            AddPaletteResource(style, "ThemeBackgroundColor", Color.Parse("#FFECECEC"));
            AddPaletteResource(style, "ThemeBorderLowColor", Color.Parse("#FFF3F3F3"));
            AddPaletteResource(style, "ThemeBorderMidColor", Color.Parse("#FFECECEC"));
            AddPaletteResource(style, "ThemeBorderHighColor", Color.Parse("#FFAAAAAA"));
            AddPaletteResource(style, "ThemeControlLowColor", Color.Parse("#FF868999"));
            AddPaletteResource(style, "ThemeControlMidColor", Color.Parse("#FFF5F5F5"));
            AddPaletteResource(style, "ThemeControlMidHighColor", Color.Parse("#FFC2C3C9"));
            AddPaletteResource(style, "ThemeControlHighColor", Color.Parse("#FF686868"));
            AddPaletteResource(style, "ThemeControlVeryHighColor", Color.Parse("#FF5B5B5B"));
            AddPaletteResource(style, "ThemeControlHighlightLowColor", Color.Parse("#FFF0F0F0"));
            AddPaletteResource(style, "ThemeControlHighlightMidColor", Color.Parse("#FFD0D0D0"));
            AddPaletteResource(style, "ThemeControlHighlightHighColor", Color.Parse("#FF808080"));
            AddPaletteResource(style, "ThemeForegroundColor", Color.Parse("#FF000000"));
            AddPaletteResource(style, "ThemeForegroundLowColor", Color.Parse("#FF808080"));
            AddPaletteResource(style, "HighlightBadgeColor", Color.Parse("#30fd7d00"));
            AddPaletteResource(style, "HighlightColor", Color.Parse("#fd7d00"));
            AddPaletteResource(style, "HighlightHoverColor", Color.Parse("#ed6d00"));
            AddPaletteResource(style, "HighlightForegroundColor", Color.Parse("#FFFFFFFF"));
            AddPaletteResource(style, "ErrorColor", Color.Parse("#FFFF0000"));
            AddPaletteResource(style, "ErrorLowColor", Color.Parse("#AAFF0000"));

            // Each brush below takes its color through a dynamic resource on the named color key,
            // so replacing that color resource later also recolors the brush.
            AddPaletteBrush(context, style, "ThemeCardBrush", "ThemeCardColor");
            AddPaletteBrush(context, style, "ThemeBackgroundBrush", "ThemeBackgroundColor");
            AddPaletteBrush(context, style, "ThemeBorderLowBrush", "ThemeBorderLowColor");
            AddPaletteBrush(context, style, "ThemeBorderMidBrush", "ThemeBorderMidColor");
            AddPaletteBrush(context, style, "ThemeBorderHighBrush", "ThemeBorderHighColor");
            AddPaletteBrush(context, style, "ThemeControlLowBrush", "ThemeControlLowColor");
            AddPaletteBrush(context, style, "ThemeControlMidBrush", "ThemeControlMidColor");
            AddPaletteBrush(context, style, "ThemeControlMidHighBrush", "ThemeControlMidHighColor");
            AddPaletteBrush(context, style, "ThemeControlHighBrush", "ThemeControlHighColor");
            AddPaletteBrush(context, style, "ThemeControlVeryHighBrush", "ThemeControlVeryHighColor");
            AddPaletteBrush(context, style, "ThemeControlHighlightLowBrush", "ThemeControlHighlightLowColor");
            AddPaletteBrush(context, style, "ThemeControlHighlightMidBrush", "ThemeControlHighlightMidColor");
            AddPaletteBrush(context, style, "ThemeControlHighlightHighBrush", "ThemeControlHighlightHighColor");
            AddPaletteBrush(context, style, "ThemeForegroundBrush", "ThemeForegroundColor");
            AddPaletteBrush(context, style, "ThemeForegroundLowBrush", "ThemeForegroundLowColor");
            AddPaletteBrush(context, style, "HighlightBrush", "HighlightColor");
            AddPaletteBrush(context, style, "HighlightBadgeBrush", "HighlightBadgeColor");
            AddPaletteBrush(context, style, "HighlightHoverBrush", "HighlightHoverColor");
            AddPaletteBrush(context, style, "HighlightForegroundBrush", "HighlightForegroundColor");
            AddPaletteBrush(context, style, "ThemeAccentBrush", "ThemeAccentColor");
            AddPaletteBrush(context, style, "ThemeAccentBrush2", "ThemeAccentColor2");
            AddPaletteBrush(context, style, "ThemeAccentBrush3", "ThemeAccentColor3");
            AddPaletteBrush(context, style, "ThemeAccentBrush4", "ThemeAccentColor4");
            AddPaletteBrush(context, style, "ThemeAccentBadgeBrush", "ThemeAccentBadgeColor");
            AddPaletteBrush(context, style, "ErrorBrush", "ErrorColor");
            AddPaletteBrush(context, style, "ErrorLowBrush", "ErrorLowColor");

            // These brushes are not bound to any key; their colors are fixed here, and the 0.75 is
            // the brush's own opacity, applied on top of the opaque parsed color.
            AddPaletteResource(style, "NotificationCardBackgroundBrush", new SolidColorBrush(Color.Parse("#444444"), 0.75));
            AddPaletteResource(style, "NotificationCardInformationBackgroundBrush", new SolidColorBrush(Color.Parse("#007ACC"), 0.75));
            AddPaletteResource(style, "NotificationCardSuccessBackgroundBrush", new SolidColorBrush(Color.Parse("#1F9E45"), 0.75));
            AddPaletteResource(style, "NotificationCardWarningBackgroundBrush", new SolidColorBrush(Color.Parse("#FDB328"), 0.75));
            AddPaletteResource(style, "NotificationCardErrorBackgroundBrush", new SolidColorBrush(Color.Parse("#BD202C"), 0.75));

            // The d suffixes store doubles rather than ints, so a lookup expecting a double-typed
            // value gets a double.
            AddPaletteResource(style, "ThemeDisabledOpacity", 0.5);
            AddPaletteResource(style, "FontSizeSmall", 13d);
            AddPaletteResource(style, "FontSizeNormal", 14d);
            AddPaletteResource(style, "FontSizeLarge", 14d);
            AddPaletteResource(style, "ScrollBarThickness", 18d);
            AddPaletteResource(style, "ScrollBarThumbThickness", 8d);

            // This pops the style pushed at the start, after which the name scope is marked
            // complete.
            context.PopParent();
            context.AvaloniaNameScope.Complete();
        }

        /// <summary>
        /// Adds one entry under key. The same duplicate-key rule applies, so calling
        /// PopulateCitrusPalette twice on the same style throws on the first repeated name.
        /// </summary>
        private static void AddPaletteResource(Style style, string key, object value) {
            style.Resources.Add(key, value);
        }

        /// <summary>
        /// Builds an empty SolidColorBrush, binds its Color to a dynamic resource on colorKey, and
        /// adds the brush under key. The context passed in must still have the style pushed.
        /// </summary>
        private static void AddPaletteBrush(XamlIlContext.Context<Style> context, Style style, string key, string colorKey) {
            SolidColorBrush brush = new SolidColorBrush();
            // Pushing the brush makes it the nearest parent while the extension produces its
            // binding; it is popped again before the brush is stored.
            context.PushParent(brush);
            DynamicResourceExtension extension = new DynamicResourceExtension(colorKey);
            // The target property is set only for the ProvideValue call and cleared right after,
            // so later extensions in the same context do not see a stale target.
            context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
            IBinding binding = extension.ProvideValue(context);
            context.ProvideTargetProperty = null;
            // Binding before the brush enters the dictionary means the stored brush already
            // follows colorKey; a missing colorKey raises no error here.
            AvaloniaObjectExtensions.Bind(brush, SolidColorBrush.ColorProperty, binding, null);
            context.PopParent();
            // The same duplicate-key rule as for plain resources holds, so each brush key must be
            // unique within the style.
            style.Resources.Add(key, brush);
        }
    }
}
