/*
 * Builds the resource dictionary of a style for a sea-colored palette. It first parses fixed
 * colors under named keys, then adds brushes whose Color tracks those keys through dynamic
 * resource lookups, then adds plain numeric sizes. One XamlIlContext carries the root object, a
 * parent stack and a name scope through the whole fill. CreateDynamicBrush pushes its brush onto
 * that stack for each lookup and pops it afterwards, so the stack holds only the style between
 * brushes. Once the style is popped, the context's name scope is attached to the style if it is a
 * StyledElement, and the scope is then completed.
 */
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
    internal partial class StyleFactory
    {
        public static void PopulateSeaPalette(System.IServiceProvider serviceProvider, Style style)
        {
            // The context receives the caller's service provider, SeaPaletteBindings.Singleton as
            // an extra provider object, and the avares URI of the palette XAML.
            XamlIlContext.Context<Style> context = new XamlIlContext.Context<Style>(serviceProvider, new object[] { SeaPaletteBindings.Singleton }, "avares://Citrus.Avalonia/Palette/SeaPalette.xaml");
            context.RootObject       = style;
            context.IntermediateRoot = style;
            // The style stays on the parent stack for every resource below, and it is popped only
            // after the last Add.
            context.PushParent(style);

            // Add follows the IDictionary contract, so a key that is already present throws
            // instead of overwriting.
            IDictionary<object, object> resources = style.Resources;

            resources.Add("ThemeAccentColor", Color.Parse("#0063bb"));
            resources.Add("ThemeAccentColor2", Color.Parse("#003f8e"));
            resources.Add("ThemeAccentColor3", Color.Parse("#003f8e"));
            resources.Add("ThemeAccentColor4", Color.Parse("#002e67"));
            // Eight hex digits are read as ARGB, so this is ThemeAccentColor with alpha 0x40,
            // which is 64/255 or about 25% opacity.
            resources.Add("ThemeAccentBadgeColor", Color.Parse("#400063bb"));
            resources.Add("ThemeCardColor", Color.Parse("#001e57"));
            resources.Add("ThemeBackgroundColor", Color.Parse("#001446"));
            resources.Add("ThemeBorderLowColor", Color.Parse("#002e67"));
            resources.Add("ThemeBorderMidColor", Color.Parse("#003e77"));
            resources.Add("ThemeBorderHighColor", Color.Parse("#003f8e"));
            resources.Add("ThemeControlLowColor", Color.Parse("#BBFFFFFF"));
            resources.Add("ThemeControlMidColor", Color.Parse("#44FFFFFF"));
            resources.Add("ThemeControlHighColor", Color.Parse("#88FFFFFF"));
            resources.Add("ThemeControlHighlightLowColor", Color.Parse("#BBFFFFFF"));
            resources.Add("ThemeControlHighlightMidColor", Color.Parse("#88FFFFFF"));
            resources.Add("ThemeControlHighlightHighColor", Color.Parse("#44FFFFFF"));
            resources.Add("ThemeForegroundColor", Color.Parse("#FFFFFFFF"));
            resources.Add("ThemeForegroundLowColor", Color.Parse("#88FFFFFF"));
            resources.Add("HighlightBadgeColor", Color.Parse("#40fd7d00"));
            resources.Add("HighlightColor", Color.Parse("#fd7d00"));
            resources.Add("HighlightHoverColor", Color.Parse("#ed6d00"));
            resources.Add("HighlightForegroundColor", Color.Parse("#FFFFFFFF"));
            resources.Add("ErrorColor", Color.Parse("#fd7d00"));
            resources.Add("ErrorLowColor", Color.Parse("#AAfd7d00"));

            // Each brush looks up its color key dynamically instead of copying the color value.
            // This is why these brushes are added after the colors they name.
            resources.Add("ThemeCardBrush", CreateDynamicBrush(context, "ThemeCardColor"));
            resources.Add("ThemeBackgroundBrush", CreateDynamicBrush(context, "ThemeBackgroundColor"));
            resources.Add("ThemeBorderLowBrush", CreateDynamicBrush(context, "ThemeBorderLowColor"));
            resources.Add("ThemeBorderMidBrush", CreateDynamicBrush(context, "ThemeBorderMidColor"));
            resources.Add("ThemeBorderHighBrush", CreateDynamicBrush(context, "ThemeBorderHighColor"));
            resources.Add("ThemeControlLowBrush", CreateDynamicBrush(context, "ThemeControlLowColor"));
            resources.Add("ThemeControlMidBrush", CreateDynamicBrush(context, "ThemeControlMidColor"));
            resources.Add("ThemeControlHighBrush", CreateDynamicBrush(context, "ThemeControlHighColor"));
            resources.Add("ThemeControlHighlightLowBrush", CreateDynamicBrush(context, "ThemeControlHighlightLowColor"));
            resources.Add("ThemeControlHighlightMidBrush", CreateDynamicBrush(context, "ThemeControlHighlightMidColor"));
            resources.Add("ThemeControlHighlightHighBrush", CreateDynamicBrush(context, "ThemeControlHighlightHighColor"));
            resources.Add("ThemeForegroundBrush", CreateDynamicBrush(context, "ThemeForegroundColor"));
            resources.Add("ThemeForegroundLowBrush", CreateDynamicBrush(context, "ThemeForegroundLowColor"));
            resources.Add("HighlightBrush", CreateDynamicBrush(context, "HighlightColor"));
            resources.Add("HighlightBadgeBrush", CreateDynamicBrush(context, "HighlightBadgeColor"));
            resources.Add("HighlightHoverBrush", CreateDynamicBrush(context, "HighlightHoverColor"));
            resources.Add("HighlightForegroundBrush", CreateDynamicBrush(context, "HighlightForegroundColor"));
            resources.Add("ThemeAccentBrush", CreateDynamicBrush(context, "ThemeAccentColor"));
            resources.Add("ThemeAccentBrush2", CreateDynamicBrush(context, "ThemeAccentColor2"));
            resources.Add("ThemeAccentBrush3", CreateDynamicBrush(context, "ThemeAccentColor3"));
            resources.Add("ThemeAccentBrush4", CreateDynamicBrush(context, "ThemeAccentColor4"));
            resources.Add("ThemeAccentBadgeBrush", CreateDynamicBrush(context, "ThemeAccentBadgeColor"));
            resources.Add("ErrorBrush", CreateDynamicBrush(context, "ErrorColor"));
            resources.Add("ErrorLowBrush", CreateDynamicBrush(context, "ErrorLowColor"));

            // The literals are written with a fraction so that they are stored as boxed doubles
            // rather than ints.
            resources.Add("ThemeDisabledOpacity", 0.5);
            resources.Add("FontSizeSmall", 13.0);
            resources.Add("FontSizeNormal", 14.0);
            resources.Add("FontSizeLarge", 14.0);
            resources.Add("ScrollBarThickness", 10.0);

            context.PopParent();
            // Casting to object lets the runtime check whether the style instance is also a
            // StyledElement before the name scope is set on it.
            if ((object) style is StyledElement element)
            {
                NameScope.SetNameScope(element, context.AvaloniaNameScope);
            }
            // The scope is completed whether or not it was attached above.
            context.AvaloniaNameScope.Complete();
        }

        /// <summary>
        /// Creates an empty SolidColorBrush and binds its ColorProperty to a
        /// DynamicResourceExtension for colorKey. The brush is the current parent and target
        /// property while ProvideValue runs, and the stack is returned to its previous state before
        /// the brush is handed back.
        /// </summary>
        private static SolidColorBrush CreateDynamicBrush(XamlIlContext.Context<Style> context, string colorKey)
        {
            SolidColorBrush brush = new SolidColorBrush();
            context.PushParent(brush);
            DynamicResourceExtension extension = new DynamicResourceExtension(colorKey);
            // The extension reads the target property from the context, so it must be set before
            // ProvideValue runs.
            context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
            IBinding binding = extension.ProvideValue(context);
            // Clearing the target property keeps it from leaking into the next brush or into later
            // use of the context.
            context.ProvideTargetProperty = null;
            AvaloniaObjectExtensions.Bind(brush, SolidColorBrush.ColorProperty, binding, null);
            // This pops the brush pushed above, which leaves the style as the parent again for the
            // following Add.
            context.PopParent();
            return brush;
        }
    }
}
