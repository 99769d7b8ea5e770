/*
 * Builds the Avalonia styles for TextBox controls in code: a base TextBox look, rounded corners
 * and hover/focus backgrounds on the template's Border, a validation error template, and two badge
 * classes with matching disabled-state styles. PopulateTextBoxStyles fills a caller-supplied
 * Styles collection, and CreateTextBoxStyles wraps it to return a new one. One context object is
 * threaded through the helpers that take it. Each of them pushes its style or setter as the
 * current parent before resolving values and pops it afterwards, so the parent stack ends
 * balanced. Theme colours are set through dynamic resource bindings rather than fixed brushes.
 */
using System;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Converters;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
    internal partial class StyleFactory
    {
        /// <summary>
        /// Adds nine styles to styles in the order shown, using one context for every resource
        /// lookup and for the name scope attached at the end.
        /// </summary>
        public static void PopulateTextBoxStyles(IServiceProvider serviceProvider, Styles styles)
        {
#pragma warning disable 618
            var context = new XamlIlContext.Context<Styles>(serviceProvider, new object[] { TextBoxStyleBindings.Singleton }, "avares://Citrus.Avalonia/Theme/TextBoxStyles.xaml");
            context.RootObject = styles;
            context.IntermediateRoot = styles;
            // styles is the bottom of the parent stack here and is popped only after the last
            // badge style is added.
            context.PushParent(styles);

            var textBoxStyle = new Style();
            context.PushParent(textBoxStyle);
            textBoxStyle.Selector = Selectors.OfType(default(Selector), typeof(TextBox));
            var fontSetter = new Setter();
            context.PushParent(fontSetter);
            fontSetter.Property = TemplatedControl.FontFamilyProperty;
            // The font family string is converted with the context as the converter's context and
            // the invariant culture, while the setter is the current parent.
            fontSetter.Value = (FontFamily)new FontFamilyTypeConverter().ConvertFrom(context, CultureInfo.InvariantCulture, "Ubuntu");
            context.PopParent();
            textBoxStyle.Setters.Add(fontSetter);
            // Thickness.Parse("0") gives zero on all four sides. Below, "10" gives 10 on every
            // side, and "0 5" gives 0 left and right and 5 top and bottom.
            textBoxStyle.Setters.Add(new Setter { Property = TemplatedControl.BorderThicknessProperty, Value = Thickness.Parse("0") });
            textBoxStyle.Setters.Add(CreateDynamicResourceSetter(context, TemplatedControl.BackgroundProperty, "ThemeBorderLowBrush"));
            textBoxStyle.Setters.Add(new Setter { Property = TemplatedControl.PaddingProperty, Value = Thickness.Parse("10") });
            textBoxStyle.Setters.Add(new Setter { Property = Layoutable.MarginProperty, Value = Thickness.Parse("0 5") });
            context.PopParent();
            styles.Add(textBoxStyle);

            // The selector reads TextBox /template/ Border, so only Borders inside a TextBox
            // template get radius 5. No resource is resolved, so the context is not pushed.
            var borderStyle = new Style
            {
                Selector = Selectors.OfType(Selectors.Template(Selectors.OfType(default(Selector), typeof(TextBox))), typeof(Border))
            };
            borderStyle.Setters.Add(new Setter { Property = Border.CornerRadiusProperty, Value = CornerRadius.Parse("5") });
            styles.Add(borderStyle);

            // Hover and focus share one builder and differ only in the pseudo-class.
            styles.Add(CreateBorderStateStyle(context, ":pointerover"));
            styles.Add(CreateBorderStateStyle(context, ":focus"));

            var validationStyle = new Style();
            context.PushParent(validationStyle);
            validationStyle.Selector = Selectors.OfType(default(Selector), typeof(DataValidationErrors));
            var errorTemplateSetter = new Setter();
            context.PushParent(errorTemplateSetter);
            errorTemplateSetter.Property = DataValidationErrors.ErrorTemplateProperty;
            var errorTemplate = new DataTemplate();
            context.PushParent(errorTemplate);
            // ErrorTemplates.Build is wrapped together with the context, so the template content
            // is produced later on demand rather than built here.
            errorTemplate.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(new Func<IServiceProvider, object>(ErrorTemplates.Build), context);
            context.PopParent();
            errorTemplateSetter.Value = errorTemplate;
            context.PopParent();
            validationStyle.Setters.Add(errorTemplateSetter);
            context.PopParent();
            styles.Add(validationStyle);

            // Each badge class gets its own colour style followed by its disabled-state opacity
            // style.
            styles.Add(CreateBadgeStyle(context, "Badge", "HighlightBadgeBrush", "HighlightBrush"));
            styles.Add(CreateDisabledBadgeStyle("Badge"));
            styles.Add(CreateBadgeStyle(context, "PrimaryBadge", "ThemeAccentBadgeBrush", "ThemeAccentBrush"));
            styles.Add(CreateDisabledBadgeStyle("PrimaryBadge"));

            context.PopParent();
            // The name scope is attached only if styles is a StyledElement, but it is completed
            // either way, so no further names can be registered in it.
            if ((object)styles is StyledElement element)
            {
                NameScope.SetNameScope(element, context.AvaloniaNameScope);
            }
            context.AvaloniaNameScope.Complete();
#pragma warning restore 618
        }

        public static Styles CreateTextBoxStyles(IServiceProvider serviceProvider)
        {
            Styles styles = new Styles();
            PopulateTextBoxStyles(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// For ":focus" the selector reads TextBox:focus /template/ Border, giving that Border the
        /// ThemeBorderMidBrush background.
        /// </summary>
        private static Style CreateBorderStateStyle(XamlIlContext.Context<Styles> context, string pseudoClass)
        {
            var style = new Style();
            context.PushParent(style);
            style.Selector = Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.OfType(default(Selector), typeof(TextBox)), pseudoClass)), typeof(Border));
            style.Setters.Add(CreateDynamicResourceSetter(context, Border.BackgroundProperty, "ThemeBorderMidBrush"));
            context.PopParent();
            return style;
        }

        /// <summary>
        /// The badge is disabled and read-only, so it shows text without taking input. For "Badge"
        /// the selector is TextBox.Badge, and the two keys supply its background and foreground
        /// brushes.
        /// </summary>
        private static Style CreateBadgeStyle(XamlIlContext.Context<Styles> context, string className, string backgroundKey, string foregroundKey)
        {
            var style = new Style();
            context.PushParent(style);
            style.Selector = Selectors.Class(Selectors.OfType(default(Selector), typeof(TextBox)), className);
            style.Setters.Add(new Setter { Property = InputElement.IsEnabledProperty, Value = false });
            style.Setters.Add(new Setter { Property = TextBox.IsReadOnlyProperty, Value = true });
            style.Setters.Add(CreateDynamicResourceSetter(context, TemplatedControl.BackgroundProperty, backgroundKey));
            style.Setters.Add(CreateDynamicResourceSetter(context, TemplatedControl.ForegroundProperty, foregroundKey));
            style.Setters.Add(new Setter { Property = Layoutable.HorizontalAlignmentProperty, Value = HorizontalAlignment.Left });
            style.Setters.Add(new Setter { Property = TemplatedControl.PaddingProperty, Value = Thickness.Parse("10 5") });
            context.PopParent();
            return style;
        }

        /// <summary>
        /// Targets the Border named "border" in the template of a disabled TextBox with this class
        /// and sets its opacity to 1, so a badge disabled by its own style is drawn fully opaque.
        /// </summary>
        private static Style CreateDisabledBadgeStyle(string className)
        {
            var style = new Style
            {
                Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Class(Selectors.OfType(default(Selector), typeof(TextBox)), className), ":disabled")), typeof(Border)), "border")
            };
            style.Setters.Add(new Setter { Property = Visual.OpacityProperty, Value = 1d });
            return style;
        }

        /// <summary>
        /// The setter's value is a binding to resourceKey, not a resolved brush, so the value
        /// follows changes to that resource.
        /// </summary>
        private static Setter CreateDynamicResourceSetter(XamlIlContext.Context<Styles> context, AvaloniaProperty property, string resourceKey)
        {
            var setter = new Setter();
            context.PushParent(setter);
            setter.Property = property;
            var extension = new DynamicResourceExtension(resourceKey);
            // Names the target property while the extension provides its value. Resetting it to
            // null keeps the name from carrying over to later lookups on the shared context.
            context.ProvideTargetProperty = "Value";
            IBinding binding = extension.ProvideValue(context);
            context.ProvideTargetProperty = null;
            setter.Value = binding;
            context.PopParent();
            return setter;
        }
    }
}
