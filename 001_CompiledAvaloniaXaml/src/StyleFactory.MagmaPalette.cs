/*
 * Fills a style's resource dictionary with a theme palette: plain colors parsed from hex strings,
 * brushes whose Color tracks those color keys through dynamic resource bindings, fixed
 * semi-transparent notification brushes, and numeric sizes. A XAML context rooted at the style
 * acts as the service provider for each DynamicResourceExtension. Its parent stack is pushed and
 * popped around every bound brush so each extension sees the right target. Every value is added
 * with IDictionary.Add, so each key must be new to the dictionary.
 */
using Avalonia;
using Avalonia.Data;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Markup.Xaml.MarkupExtensions;
using System;
using System.Collections.Generic;

namespace CompiledAvaloniaXaml
{
    partial class StyleFactory {
        /// <summary>
        /// Under the IDictionary.Add contract, an existing key throws ArgumentException, so running
        /// this twice on the same style, or on one whose Resources already hold any of these keys,
        /// fails partway through.
        /// </summary>
        public static void PopulateMagmaPalette(IServiceProvider sp, Avalonia.Styling.Style rootInstance)
        {
            // The context carries the caller's service provider, the extra object array and the
            // resource URI, so markup extensions evaluated below resolve against this palette
            // document.
            var context = new XamlIlContext.Context<Avalonia.Styling.Style>(sp, new object[]{ MagmaPaletteBindings.Singleton }, "avares://Citrus.Avalonia/Palette/MagmaPalette.xaml");
            context.RootObject = rootInstance;
            context.IntermediateRoot = rootInstance;
            // The style stays at the bottom of the parent stack until the final PopParent, after
            // all resources are added.
            context.PushParent(rootInstance);
            IDictionary<object, object> resources = rootInstance.Resources;

            // Color.Parse reads #RRGGBB as fully opaque and #AARRGGBB with a leading alpha byte;
            // for example "#30777777" has alpha 0x30 = 48, about 19% opacity.
            resources.Add("ThemeAccentColor", Color.Parse("#777777"));
            resources.Add("ThemeAccentColor2", Color.Parse("#777777"));
            resources.Add("ThemeAccentColor3", Color.Parse("#777777"));
            resources.Add("ThemeAccentColor4", Color.Parse("#555555"));
            resources.Add("ThemeAccentBadgeColor", Color.Parse("#30777777"));
            resources.Add("ThemeCardColor", Color.Parse("#FFFFFF"));
            resources.Add("ThemeBackgroundColor", Color.Parse("#FFECECEC"));
            resources.Add("ThemeBorderLowColor", Color.Parse("#FFF3F3F3"));
            resources.Add("ThemeBorderMidColor", Color.Parse("#FFECECEC"));
            resources.Add("ThemeBorderHighColor", Color.Parse("#FFAAAAAA"));
            resources.Add("ThemeControlLowColor", Color.Parse("#FF868999"));
            resources.Add("ThemeControlMidColor", Color.Parse("#FFF5F5F5"));
            resources.Add("ThemeControlMidHighColor", Color.Parse("#FFC2C3C9"));
            resources.Add("ThemeControlHighColor", Color.Parse("#FF686868"));
            resources.Add("ThemeControlVeryHighColor", Color.Parse("#FF5B5B5B"));
            resources.Add("ThemeControlHighlightLowColor", Color.Parse("#FFF0F0F0"));
            resources.Add("ThemeControlHighlightMidColor", Color.Parse("#FFD0D0D0"));
            resources.Add("ThemeControlHighlightHighColor", Color.Parse("#FF808080"));
            resources.Add("ThemeForegroundColor", Color.Parse("#FF000000"));
            resources.Add("ThemeForegroundLowColor", Color.Parse("#FF808080"));
            resources.Add("HighlightBadgeColor", Color.Parse("#30ee0000"));
            resources.Add("HighlightColor", Color.Parse("#ee0000"));
            resources.Add("HighlightHoverColor", Color.Parse("#cc0000"));
            resources.Add("HighlightForegroundColor", Color.Parse("#FFFFFFFF"));
            resources.Add("ErrorColor", Color.Parse("#ee0000"));
            resources.Add("ErrorLowColor", Color.Parse("#AAcc0000"));

            // Each call yields a new brush whose Color is bound to the named key instead of
            // copied, so a later override of that color resource also recolors the brush.
            SolidColorBrush CreateBoundBrush(string colorKey)
            {
                var brush = new SolidColorBrush();
                // Pushing the brush makes it the innermost parent while the extension runs, so the
                // extension sees the brush as the object being set.
                context.PushParent(brush);
                var extension = new DynamicResourceExtension(colorKey);
                // The target property is set only for the ProvideValue call and cleared right
                // after, so no later extension run on this context sees a stale ColorProperty.
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                IBinding binding = extension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                AvaloniaObjectExtensions.Bind(brush, SolidColorBrush.ColorProperty, binding);
                // Popping restores the style as the current parent, keeping pushes and pops
                // balanced for the next brush.
                context.PopParent();
                return brush;
            }

            // Each brush key is paired with the color key of the same stem; keys in the accent
            // group carry their numeric suffix after "Brush" instead of "Color".
            resources.Add("ThemeCardBrush", CreateBoundBrush("ThemeCardColor"));
            resources.Add("ThemeBackgroundBrush", CreateBoundBrush("ThemeBackgroundColor"));
            resources.Add("ThemeBorderLowBrush", CreateBoundBrush("ThemeBorderLowColor"));
            resources.Add("ThemeBorderMidBrush", CreateBoundBrush("ThemeBorderMidColor"));
            resources.Add("ThemeBorderHighBrush", CreateBoundBrush("ThemeBorderHighColor"));
            resources.Add("ThemeControlLowBrush", CreateBoundBrush("ThemeControlLowColor"));
            resources.Add("ThemeControlMidBrush", CreateBoundBrush("ThemeControlMidColor"));
            resources.Add("ThemeControlMidHighBrush", CreateBoundBrush("ThemeControlMidHighColor"));
            resources.Add("ThemeControlHighBrush", CreateBoundBrush("ThemeControlHighColor"));
            resources.Add("ThemeControlVeryHighBrush", CreateBoundBrush("ThemeControlVeryHighColor"));
            resources.Add("ThemeControlHighlightLowBrush", CreateBoundBrush("ThemeControlHighlightLowColor"));
            resources.Add("ThemeControlHighlightMidBrush", CreateBoundBrush("ThemeControlHighlightMidColor"));
            resources.Add("ThemeControlHighlightHighBrush", CreateBoundBrush("ThemeControlHighlightHighColor"));
            resources.Add("ThemeForegroundBrush", CreateBoundBrush("ThemeForegroundColor"));
            resources.Add("ThemeForegroundLowBrush", CreateBoundBrush("ThemeForegroundLowColor"));
            resources.Add("HighlightBrush", CreateBoundBrush("HighlightColor"));
            resources.Add("HighlightBadgeBrush", CreateBoundBrush("HighlightBadgeColor"));
            resources.Add("HighlightHoverBrush", CreateBoundBrush("HighlightHoverColor"));
            resources.Add("HighlightForegroundBrush", CreateBoundBrush("HighlightForegroundColor"));
            resources.Add("ThemeAccentBrush", CreateBoundBrush("ThemeAccentColor"));
            resources.Add("ThemeAccentBrush2", CreateBoundBrush("ThemeAccentColor2"));
            resources.Add("ThemeAccentBrush3", CreateBoundBrush("ThemeAccentColor3"));
            resources.Add("ThemeAccentBrush4", CreateBoundBrush("ThemeAccentColor4"));
            resources.Add("ThemeAccentBadgeBrush", CreateBoundBrush("ThemeAccentBadgeColor"));
            resources.Add("ErrorBrush", CreateBoundBrush("ErrorColor"));
            resources.Add("ErrorLowBrush", CreateBoundBrush("ErrorLowColor"));

            // These brushes take a literal color, not a binding, so overriding palette colors
            // leaves them unchanged; Opacity 0.75 applies on top of the color's own alpha.
            resources.Add("NotificationCardBackgroundBrush", new SolidColorBrush { Color = Color.Parse("#444444"), Opacity = 0.75 });
            resources.Add("NotificationCardInformationBackgroundBrush", new SolidColorBrush { Color = Color.Parse("#007ACC"), Opacity = 0.75 });
            resources.Add("NotificationCardSuccessBackgroundBrush", new SolidColorBrush { Color = Color.Parse("#1F9E45"), Opacity = 0.75 });
            resources.Add("NotificationCardWarningBackgroundBrush", new SolidColorBrush { Color = Color.Parse("#FDB328"), Opacity = 0.75 });
            resources.Add("NotificationCardErrorBackgroundBrush", new SolidColorBrush { Color = Color.Parse("#BD202C"), Opacity = 0.75 });

            resources.Add("ThemeDisabledOpacity", 0.5);
            // The d suffix stores these as double rather than int, matching ThemeDisabledOpacity,
            // which is already a double literal.
            resources.Add("FontSizeSmall", 13d);
            resources.Add("FontSizeNormal", 14d);
            resources.Add("FontSizeLarge", 14d);
            resources.Add("ScrollBarThickness", 18d);
            resources.Add("ScrollBarThumbThickness", 8d);
            // This pop balances the push of the style made before any resources were added.
            context.PopParent();
            // Completing the name scope marks the end of name registrations for this populated
            // style.
            context.AvaloniaNameScope.Complete();
        }
    }
}
