/*
 * Builds Avalonia style collections in code for Expander and ListBox controls, so that they can be
 * merged into an application theme. Each Populate method appends a fixed sequence of Style objects
 * to a caller-supplied Styles collection. Each matching Create method wraps that call in a new
 * collection. Brushes named by key are resolved at runtime through DynamicResourceExtension, so
 * they follow whatever resources are in scope. Fixed values are parsed from the same strings XAML
 * would use.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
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
        /// Appends six Expander styles to the given collection, in order. The serviceProvider is
        /// used only to build the toggle button's template.
        /// </summary>
        public static void PopulateExpanderStyles(IServiceProvider serviceProvider, Styles styles)
        {
            // Template() limits the match to a ToggleButton named PART_toggle inside an Expander's
            // own template, so other toggle buttons are left alone.
            var toggleStyle = new Style(x => x.OfType<Expander>().Template().OfType<ToggleButton>().Name("PART_toggle"));
            // The template content is produced by a deferred factory that calls
            // ExpanderToggleTemplate.Build with the captured serviceProvider, rather than being
            // built here.
            var toggleTemplate = new ControlTemplate
            {
                Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(
                    new Func<IServiceProvider, object>(ExpanderToggleTemplate.Build),
                    serviceProvider)
            };
            toggleStyle.Setters.Add(new Setter(TemplatedControl.TemplateProperty, toggleTemplate));
            styles.Add(toggleStyle);

            var expanderStyle = new Style(x => x.OfType<Expander>());
            expanderStyle.Setters.Add(new Setter(Layoutable.MarginProperty, Thickness.Parse("0")));
            styles.Add(expanderStyle);

            var contentStyle = new Style(x => x.OfType<Expander>().Template().OfType<ContentPresenter>());
            // The brush key is looked up when the style is applied, so a missing
            // ThemeBorderLowBrush resource leaves no value here rather than failing now.
            contentStyle.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new DynamicResourceExtension("ThemeBorderLowBrush")));
            styles.Add(contentStyle);

            var toggleBorderStyle = new Style(x => x.OfType<Expander>().Template().OfType<ToggleButton>().Name("PART_toggle").Template().OfType<Border>());
            toggleBorderStyle.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("ThemeAccentBrush")));
            styles.Add(toggleBorderStyle);

            // Applies only while the pointer is over the toggle button, and clears its border
            // colour by making it transparent.
            var toggleHoverStyle = new Style(x => x.OfType<Expander>().Template().OfType<ToggleButton>().Name("PART_toggle").Class(":pointerover").Template().OfType<Border>());
            toggleHoverStyle.Setters.Add(new Setter(Border.BorderBrushProperty, Brush.Parse("Transparent")));
            styles.Add(toggleHoverStyle);

            // Requires both the :down and :expanded pseudo-classes on the Expander; with only one
            // of them, the arrow Path keeps its default fill.
            var expandedArrowStyle = new Style(x => x.OfType<Expander>().Class(":down").Class(":expanded").Template().OfType<ToggleButton>().Name("PART_toggle").Template().OfType<Path>());
            expandedArrowStyle.Setters.Add(new Setter(Shape.FillProperty, Brush.Parse("#ffffff")));
            styles.Add(expandedArrowStyle);
        }

        /// <summary>
        /// Returns a new, independent collection on each call, so callers don't share style
        /// instances.
        /// </summary>
        public static Styles CreateExpanderStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateExpanderStyles(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Appends seven ListBox and ListBoxItem styles. Order matters where several selectors
        /// match the same presenter.
        /// </summary>
        public static void PopulateListBoxStyles(IServiceProvider serviceProvider, Styles styles)
        {
            var listBoxStyle = new Style(x => x.OfType<ListBox>());
            listBoxStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, Brush.Parse("Transparent")));
            listBoxStyle.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, Thickness.Parse("0")));
            listBoxStyle.Setters.Add(new Setter(TemplatedControl.PaddingProperty, Thickness.Parse("0")));
            styles.Add(listBoxStyle);

            var itemStyle = new Style(x => x.OfType<ListBoxItem>());
            itemStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, Brush.Parse("Transparent")));
            // Four values mean left, top, right and bottom, so "10 0 0 0" gives a 10-unit left
            // border only. The hover and selected styles below recolour that border.
            itemStyle.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, Thickness.Parse("10 0 0 0")));
            itemStyle.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("ThemeBackgroundBrush")));
            // Two values mean horizontal then vertical, so "10 0" pads 10 units on the left and
            // right. Likewise "0 5" on the next line spaces items 5 units above and below.
            itemStyle.Setters.Add(new Setter(TemplatedControl.PaddingProperty, Thickness.Parse("10 0")));
            itemStyle.Setters.Add(new Setter(Layoutable.MarginProperty, Thickness.Parse("0 5")));
            styles.Add(itemStyle);

            var hoverStyle = new Style(x => x.OfType<ListBoxItem>().Class(":pointerover").Template().OfType<ContentPresenter>());
            hoverStyle.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, Brush.Parse("Transparent")));
            hoverStyle.Setters.Add(new Setter(ContentPresenter.BorderBrushProperty, new DynamicResourceExtension("HighlightBrush")));
            styles.Add(hoverStyle);

            var selectedStyle = new Style(x => x.OfType<ListBoxItem>().Class(":selected").Template().OfType<ContentPresenter>());
            selectedStyle.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, Brush.Parse("Transparent")));
            selectedStyle.Setters.Add(new Setter(ContentPresenter.BorderBrushProperty, new DynamicResourceExtension("ThemeAccentBrush")));
            styles.Add(selectedStyle);

            var selectedFocusStyle = new Style(x => x.OfType<ListBoxItem>().Class(":selected").Class(":focus").Template().OfType<ContentPresenter>());
            selectedFocusStyle.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, Brush.Parse("Transparent")));
            selectedFocusStyle.Setters.Add(new Setter(ContentPresenter.BorderBrushProperty, new DynamicResourceExtension("ThemeAccentBrush")));
            styles.Add(selectedFocusStyle);

            // Repeats the plain selected brush for the selected-and-hovered case, so hovering a
            // selected item keeps the accent colour and does not take on the hover highlight.
            var selectedHoverStyle = new Style(x => x.OfType<ListBoxItem>().Class(":selected").Class(":pointerover").Template().OfType<ContentPresenter>());
            selectedHoverStyle.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, Brush.Parse("Transparent")));
            selectedHoverStyle.Setters.Add(new Setter(ContentPresenter.BorderBrushProperty, new DynamicResourceExtension("ThemeAccentBrush")));
            styles.Add(selectedHoverStyle);

            // Matches only when all three pseudo-classes are present. It comes last, so among
            // these styles it supplies HighlightBrush for that combination.
            var selectedFocusHoverStyle = new Style(x => x.OfType<ListBoxItem>().Class(":selected").Class(":focus").Class(":pointerover").Template().OfType<ContentPresenter>());
            selectedFocusHoverStyle.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, Brush.Parse("Transparent")));
            selectedFocusHoverStyle.Setters.Add(new Setter(ContentPresenter.BorderBrushProperty, new DynamicResourceExtension("HighlightBrush")));
            styles.Add(selectedFocusHoverStyle);
        }

        /// <summary>
        /// Same pattern as CreateExpanderStyles, creating a fresh collection for each call.
        /// </summary>
        public static Styles CreateListBoxStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateListBoxStyles(serviceProvider, styles);
            return styles;
        }
    }
}
