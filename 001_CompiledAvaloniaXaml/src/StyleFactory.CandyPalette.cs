/*
 * Fills a style's resource dictionary with a fixed colour palette, brushes, opacities and sizes.
 * PopulateCandyPalette builds a markup context around the style and defines three local helpers
 * that all write into the same dictionary. Colours go in first as parsed values, then brushes
 * whose colour follows a colour key, then fixed notification brushes, then plain numbers. The
 * style stays pushed as parent for the whole run and is popped just before the name scope is
 * completed.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal partial class StyleFactory
    {
        public static void PopulateCandyPalette(global::System.IServiceProvider serviceProvider, global::Avalonia.Styling.Style style)
        {
            // The context carries the service provider, a bindings singleton and a resource URI,
            // and serves as the service provider for every markup extension evaluated below.
            var context = new XamlIlContext.Context<Style>(serviceProvider, new object[] { CandyPaletteBindings.Singleton }, "avares://Citrus.Avalonia/Palette/CandyPalette.xaml");
            context.RootObject = style;
            context.IntermediateRoot = style;
            context.PushParent(style);

            // Every helper writes through this one reference, using Add rather than the indexer,
            // so a key that is already present raises an error instead of being overwritten.
            IDictionary<object, object> resources = style.Resources;

            // Color.Parse reads "#RRGGBB" as opaque and "#AARRGGBB" with an alpha byte, so
            // "#30f37f57" gets alpha 0x30 (48 of 255), while "#FFFFFF" gets 255.
            void AddColor(string key, string value)
            {
                resources.Add(key, Color.Parse(value));
            }

            // The brush is pushed as parent so the extension sees it as its target object; the
            // target property is set only for the ProvideValue call and cleared right after, so a
            // later extension call never sees a stale property.
            void AddDynamicBrush(string key, string colorKey)
            {
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var extension = new DynamicResourceExtension(colorKey);
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                IBinding binding = extension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                // Because the binding comes from a dynamic resource lookup on colorKey, replacing
                // that colour resource later recolours the brush, unlike a brush built from a
                // parsed colour.
                AvaloniaObjectExtensions.Bind(brush, SolidColorBrush.ColorProperty, binding, null);
                context.PopParent();
                resources.Add(key, brush);
            }

            // These brushes take a literal colour, not a resource key, so they ignore changes to
            // the theme colours; each is drawn at 75% opacity.
            void AddNotificationBrush(string key, string value)
            {
                var brush = new SolidColorBrush { Color = Color.Parse(value) };
                brush.Opacity = 0.75;
                resources.Add(key, brush);
            }

            // Accent colours 1, 3 and 4 share one value but are separate keys, so each can be
            // overridden on its own.
            AddColor("ThemeAccentColor", "#f37f57");
            AddColor("ThemeAccentColor2", "#dfbe5b");
            AddColor("ThemeAccentColor3", "#f37f57");
            AddColor("ThemeAccentColor4", "#f37f57");
            AddColor("ThemeAccentBadgeColor", "#30f37f57");
            AddColor("ThemeCardColor", "#FFFFFF");
            AddColor("ThemeBackgroundColor", "#FFECECEC");
            AddColor("ThemeBorderLowColor", "#FFF3F3F3");
            AddColor("ThemeBorderMidColor", "#FFECECEC");
            AddColor("ThemeBorderHighColor", "#FFAAAAAA");
            AddColor("ThemeControlLowColor", "#FF868999");
            AddColor("ThemeControlMidColor", "#FFF5F5F5");
            AddColor("ThemeControlMidHighColor", "#FFC2C3C9");
            AddColor("ThemeControlHighColor", "#FF686868");
            AddColor("ThemeControlVeryHighColor", "#FF5B5B5B");
            AddColor("ThemeControlHighlightLowColor", "#FFF0F0F0");
            AddColor("ThemeControlHighlightMidColor", "#FFD0D0D0");
            AddColor("ThemeControlHighlightHighColor", "#FF808080");
            AddColor("ThemeForegroundColor", "#FF000000");
            AddColor("ThemeForegroundLowColor", "#FF808080");
            AddColor("HighlightBadgeColor", "#307a48c0");
            AddColor("HighlightColor", "#7a48c0");
            AddColor("HighlightHoverColor", "#6a38b0");
            AddColor("HighlightForegroundColor", "#FFFFFFFF");
            AddColor("ErrorColor", "#FFFF0000");
            AddColor("ErrorLowColor", "#AAFF0000");

            // Each brush key pairs with a colour key defined above, for example ThemeCardBrush
            // follows ThemeCardColor.
            AddDynamicBrush("ThemeCardBrush", "ThemeCardColor");
            AddDynamicBrush("ThemeBackgroundBrush", "ThemeBackgroundColor");
            AddDynamicBrush("ThemeBorderLowBrush", "ThemeBorderLowColor");
            AddDynamicBrush("ThemeBorderMidBrush", "ThemeBorderMidColor");
            AddDynamicBrush("ThemeBorderHighBrush", "ThemeBorderHighColor");
            AddDynamicBrush("ThemeControlLowBrush", "ThemeControlLowColor");
            AddDynamicBrush("ThemeControlMidBrush", "ThemeControlMidColor");
            AddDynamicBrush("ThemeControlMidHighBrush", "ThemeControlMidHighColor");
            AddDynamicBrush("ThemeControlHighBrush", "ThemeControlHighColor");
            AddDynamicBrush("ThemeControlVeryHighBrush", "ThemeControlVeryHighColor");
            AddDynamicBrush("ThemeControlHighlightLowBrush", "ThemeControlHighlightLowColor");
            AddDynamicBrush("ThemeControlHighlightMidBrush", "ThemeControlHighlightMidColor");
            AddDynamicBrush("ThemeControlHighlightHighBrush", "ThemeControlHighlightHighColor");
            AddDynamicBrush("ThemeForegroundBrush", "ThemeForegroundColor");
            AddDynamicBrush("ThemeForegroundLowBrush", "ThemeForegroundLowColor");
            AddDynamicBrush("HighlightBrush", "HighlightColor");
            AddDynamicBrush("HighlightBadgeBrush", "HighlightBadgeColor");
            AddDynamicBrush("HighlightHoverBrush", "HighlightHoverColor");
            AddDynamicBrush("HighlightForegroundBrush", "HighlightForegroundColor");
            AddDynamicBrush("ThemeAccentBrush", "ThemeAccentColor");
            AddDynamicBrush("ThemeAccentBrush2", "ThemeAccentColor2");
            AddDynamicBrush("ThemeAccentBrush3", "ThemeAccentColor3");
            AddDynamicBrush("ThemeAccentBrush4", "ThemeAccentColor4");
            AddDynamicBrush("ThemeAccentBadgeBrush", "ThemeAccentBadgeColor");
            AddDynamicBrush("ErrorBrush", "ErrorColor");
            AddDynamicBrush("ErrorLowBrush", "ErrorLowColor");

            AddNotificationBrush("NotificationCardBackgroundBrush", "#444444");
            AddNotificationBrush("NotificationCardInformationBackgroundBrush", "#007ACC");
            AddNotificationBrush("NotificationCardSuccessBackgroundBrush", "#1F9E45");
            AddNotificationBrush("NotificationCardWarningBackgroundBrush", "#FDB328");
            AddNotificationBrush("NotificationCardErrorBackgroundBrush", "#BD202C");

            // The d suffixes store these values as double rather than boxed int, matching the
            // double-typed size properties they are meant for.
            resources.Add("ThemeDisabledOpacity", 0.5);
            resources.Add("FontSizeSmall", 13d);
            resources.Add("FontSizeNormal", 14d);
            resources.Add("FontSizeLarge", 14d);
            resources.Add("ScrollBarThickness", 18d);
            resources.Add("ScrollBarThumbThickness", 8d);

            // Pops the style pushed before the helpers ran, leaving the parent stack as it was
            // before this method.
            context.PopParent();
            if ((object)style is global::Avalonia.StyledElement styledElement)
            {
                global::Avalonia.Controls.NameScope.SetNameScope(styledElement, context.AvaloniaNameScope);
            }
            // Complete runs whether or not the scope was attached to the style above.
            context.AvaloniaNameScope.Complete();
        }
    }
}
