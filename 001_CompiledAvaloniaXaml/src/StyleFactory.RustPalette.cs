/*
 * Fills a style's resource dictionary with a fixed palette of parsed colors, brushes and numeric
 * sizes. Each brush is bound through a dynamic resource to a color key added earlier, so it
 * follows whatever that key resolves to. A XAML context acts as the service provider for those
 * resource lookups. Its parent stack is pushed and popped in pairs, and its name scope is attached
 * and completed at the end.
 */
using System;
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
        public static void PopulateRustPalette(global::System.IServiceProvider serviceProvider, global::Avalonia.Styling.Style obj)
        {
            // The context carries the bindings singleton and the resource URI, and it is passed to
            // markup extensions as their service provider.
            var context = new XamlIlContext.Context<Avalonia.Styling.Style>(serviceProvider, new object[] { RustPaletteBindings.Singleton }, "avares://Citrus.Avalonia/Palette/RustPalette.xaml");
            context.RootObject = obj;
            context.IntermediateRoot = obj;
            // Pushing the style makes it the ambient parent for the extensions created below; the
            // matching pop comes after all resources are added.
            context.PushParent(obj);

            IDictionary<object, object> resources = obj.Resources;

            void AddColor(string key, string value)
            {
                // Color.Parse throws on a string it cannot read. Eight-digit values carry an alpha
                // byte before the RGB digits, while six-digit values are opaque.
                resources.Add(key, Color.Parse(value));
            }

            void AddBrush(string key, string colorKey)
            {
                // Each call builds a fresh brush, so no two keys share one brush instance.
                var brush = new SolidColorBrush();
                // The brush is pushed so the extension sees it as the object being set, and it is
                // popped again before the brush is stored.
                context.PushParent(brush);
                var extension = new DynamicResourceExtension(colorKey);
                // The target property tells the extension which property it provides for, and it
                // is cleared right after so later calls do not see a stale target.
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                IBinding binding = extension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                // The color is bound by key rather than copied, so the brush picks up the color
                // that resolves for that key at lookup time.
                AvaloniaObjectExtensions.Bind(brush, SolidColorBrush.ColorProperty, binding, null);
                context.PopParent();
                resources.Add(key, brush);
            }

            AddColor("ThemeAccentColor", "#CF6641");
            AddColor("ThemeAccentColor2", "#CF6641");
            AddColor("ThemeAccentColor3", "#CF6641");
            AddColor("ThemeAccentColor4", "#BF5F31");
            AddColor("ThemeAccentBadgeColor", "#40CF6641");
            AddColor("ThemeCardColor", "#222222");
            AddColor("ThemeBackgroundColor", "#000000");
            AddColor("ThemeBorderLowColor", "#333333");
            AddColor("ThemeBorderMidColor", "#444444");
            AddColor("ThemeBorderHighColor", "#555555");
            AddColor("ThemeControlLowColor", "#BBFFFFFF");
            AddColor("ThemeControlMidColor", "#44FFFFFF");
            AddColor("ThemeControlHighColor", "#88FFFFFF");
            AddColor("ThemeControlHighlightLowColor", "#BBFFFFFF");
            AddColor("ThemeControlHighlightMidColor", "#88FFFFFF");
            AddColor("ThemeControlHighlightHighColor", "#44FFFFFF");
            AddColor("ThemeForegroundColor", "#FFFFFFFF");
            AddColor("ThemeForegroundLowColor", "#88FFFFFF");
            AddColor("HighlightBadgeColor", "#40fd7d00");
            AddColor("HighlightColor", "#fd7d00");
            AddColor("HighlightHoverColor", "#ed6d00");
            AddColor("HighlightForegroundColor", "#FFFFFFFF");
            AddColor("ErrorColor", "#FFFF0000");
            AddColor("ErrorLowColor", "#AAFF0000");

            // Every brush names one of the color keys added above, so renaming a color key also
            // needs the matching brush line changed.
            AddBrush("ThemeCardBrush", "ThemeCardColor");
            AddBrush("ThemeBackgroundBrush", "ThemeBackgroundColor");
            AddBrush("ThemeBorderLowBrush", "ThemeBorderLowColor");
            AddBrush("ThemeBorderMidBrush", "ThemeBorderMidColor");
            AddBrush("ThemeBorderHighBrush", "ThemeBorderHighColor");
            AddBrush("ThemeControlLowBrush", "ThemeControlLowColor");
            AddBrush("ThemeControlMidBrush", "ThemeControlMidColor");
            AddBrush("ThemeControlHighBrush", "ThemeControlHighColor");
            AddBrush("ThemeControlHighlightLowBrush", "ThemeControlHighlightLowColor");
            AddBrush("ThemeControlHighlightMidBrush", "ThemeControlHighlightMidColor");
            AddBrush("ThemeControlHighlightHighBrush", "ThemeControlHighlightHighColor");
            AddBrush("ThemeForegroundBrush", "ThemeForegroundColor");
            AddBrush("ThemeForegroundLowBrush", "ThemeForegroundLowColor");
            AddBrush("HighlightBrush", "HighlightColor");
            AddBrush("HighlightBadgeBrush", "HighlightBadgeColor");
            AddBrush("HighlightHoverBrush", "HighlightHoverColor");
            AddBrush("HighlightForegroundBrush", "HighlightForegroundColor");
            AddBrush("ThemeAccentBrush", "ThemeAccentColor");
            AddBrush("ThemeAccentBrush2", "ThemeAccentColor2");
            AddBrush("ThemeAccentBrush3", "ThemeAccentColor3");
            AddBrush("ThemeAccentBrush4", "ThemeAccentColor4");
            AddBrush("ThemeAccentBadgeBrush", "ThemeAccentBadgeColor");
            AddBrush("ErrorBrush", "ErrorColor");
            AddBrush("ErrorLowBrush", "ErrorLowColor");

            // Every value in this group is a double; the d suffix keeps the whole-number sizes
            // from being stored as int.
            resources.Add("ThemeDisabledOpacity", 0.5);
            resources.Add("FontSizeSmall", 13d);
            resources.Add("FontSizeNormal", 14d);
            resources.Add("FontSizeLarge", 14d);
            resources.Add("ScrollBarThickness", 10d);

            // This pop matches the push of the style made before any resources were added.
            context.PopParent();

            // The name scope is attached only when the root is a StyledElement, but it is
            // completed in either case.
            if ((object)obj is StyledElement element)
            {
                NameScope.SetNameScope(element, context.AvaloniaNameScope);
            }
            context.AvaloniaNameScope.Complete();
        }
    }
}
