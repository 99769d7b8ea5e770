using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
    internal partial class StyleFactory
    {
        /// <summary>
        /// Appends the menu rules to the given collection without clearing it, so calling it twice
        /// adds duplicates. Every colour is a dynamic resource, so switching the theme variant
        /// restyles menus that are already shown.
        /// </summary>
        public static void PopulateMenuStyles(IServiceProvider serviceProvider, Styles styles)
        {
            var style1 = new Style();
            style1.Selector = Selectors.OfType(null, typeof(Menu));
            var setter2 = new Setter();
            setter2.Property = TemplatedControl.BackgroundProperty;
            setter2.Value = new DynamicResourceExtension("ThemeCardBrush");
            style1.Setters.Add(setter2);
            styles.Add(style1);

            var style3 = new Style();
            // Direct-child match only, so AccessText deeper inside a MenuItem's content keeps its
            // own font.
            style3.Selector = Selectors.OfType(Selectors.Child(Selectors.OfType(null, typeof(MenuItem))), typeof(AccessText));
            var setter4 = new Setter();
            setter4.Property = TextBlock.FontSizeProperty;
            setter4.Value = 14d;
            style3.Setters.Add(setter4);
            var setter5 = new Setter();
            setter5.Property = TextBlock.FontFamilyProperty;
            setter5.Value = new FontFamily("Ubuntu");
            style3.Setters.Add(setter5);
            styles.Add(style3);

            var style6 = new Style();
            // Sets only Foreground, so the font size and family from the rule above still apply
            // when hovered.
            style6.Selector = Selectors.OfType(Selectors.Child(Selectors.Class(Selectors.OfType(null, typeof(MenuItem)), ":pointerover")), typeof(AccessText));
            var setter7 = new Setter();
            setter7.Property = TextBlock.ForegroundProperty;
            setter7.Value = new DynamicResourceExtension("HighlightForegroundBrush");
            style6.Setters.Add(setter7);
            styles.Add(style6);

            var style8 = new Style();
            style8.Selector = Selectors.OfType(Selectors.Child(Selectors.Class(Selectors.OfType(null, typeof(MenuItem)), ":selected")), typeof(AccessText));
            var setter9 = new Setter();
            setter9.Property = TextBlock.ForegroundProperty;
            setter9.Value = new DynamicResourceExtension("HighlightForegroundBrush");
            style8.Setters.Add(setter9);
            styles.Add(style8);

            var style10 = new Style();
            // Matches AccessText that is a direct child of a MenuItem which is itself a direct
            // child of another MenuItem, so nested items always use the highlight foreground,
            // whatever their state.
            style10.Selector = Selectors.OfType(Selectors.Child(Selectors.OfType(Selectors.Child(Selectors.OfType(null, typeof(MenuItem))), typeof(MenuItem))), typeof(AccessText));
            var setter11 = new Setter();
            setter11.Property = TextBlock.ForegroundProperty;
            setter11.Value = new DynamicResourceExtension("HighlightForegroundBrush");
            style10.Setters.Add(setter11);
            styles.Add(style10);

            var style12 = new Style();
            style12.Selector = Selectors.OfType(null, typeof(MenuItem));
            var setter13 = new Setter();
            setter13.Property = TemplatedControl.BorderThicknessProperty;
            // Uniform zero, which removes the MenuItem border on all four sides.
            setter13.Value = Thickness.Parse("0");
            style12.Setters.Add(setter13);
            styles.Add(style12);

            var style14 = new Style();
            style14.Selector = Selectors.Class(Selectors.OfType(null, typeof(MenuItem)), ":selected");
            var setter15 = new Setter();
            setter15.Property = TemplatedControl.BackgroundProperty;
            setter15.Value = new DynamicResourceExtension("ThemeAccentBrush");
            style14.Setters.Add(setter15);
            styles.Add(style14);

            var style16 = new Style();
            // The name must match the header ContentPresenter in the MenuItem template. If that
            // element is renamed, the 5-unit padding silently stops applying.
            style16.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.OfType(null, typeof(MenuItem))), typeof(ContentPresenter)), "PART_HeaderPresenter");
            var setter17 = new Setter();
            setter17.Property = ContentPresenter.PaddingProperty;
            setter17.Value = Thickness.Parse("5");
            style16.Setters.Add(setter17);
            styles.Add(style16);
        }

        /// <summary>
        /// Builds a fresh collection on every call. Callers that want the rules shared should reuse
        /// the result.
        /// </summary>
        public static Styles CreateMenuStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateMenuStyles(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// The base rule sets border, background and padding together. The state rules below only
        /// touch the inner TextBox.
        /// </summary>
        public static void PopulateNumericUpDownStyles(IServiceProvider serviceProvider, Styles styles)
        {
            var style1 = new Style();
            style1.Selector = Selectors.OfType(null, typeof(NumericUpDown));
            var setter2 = new Setter();
            setter2.Property = TemplatedControl.BorderThicknessProperty;
            setter2.Value = Thickness.Parse("0");
            style1.Setters.Add(setter2);
            var setter3 = new Setter();
            setter3.Property = TemplatedControl.BackgroundProperty;
            setter3.Value = new DynamicResourceExtension("ThemeBorderLowBrush");
            style1.Setters.Add(setter3);
            var setter4 = new Setter();
            setter4.Property = TemplatedControl.PaddingProperty;
            // Uniform 8 on every side.
            setter4.Value = Thickness.Parse("8");
            style1.Setters.Add(setter4);
            styles.Add(style1);

            var style5 = new Style();
            // Crosses two template boundaries: first into the NumericUpDown template to reach its
            // ButtonSpinner, then into the ButtonSpinner template to reach its Border.
            style5.Selector = Selectors.OfType(Selectors.Template(Selectors.OfType(Selectors.Template(Selectors.OfType(null, typeof(NumericUpDown))), typeof(ButtonSpinner))), typeof(Border));
            var setter6 = new Setter();
            setter6.Property = Border.CornerRadiusProperty;
            setter6.Value = CornerRadius.Parse("5");
            style5.Setters.Add(setter6);
            styles.Add(style5);

            var style7 = new Style();
            // The inner TextBox stays transparent while the control is hovered, so the
            // ThemeBorderLowBrush background set on the NumericUpDown remains what shows.
            style7.Selector = Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.OfType(null, typeof(NumericUpDown)), ":pointerover")), typeof(TextBox));
            var setter8 = new Setter();
            setter8.Property = TemplatedControl.BackgroundProperty;
            setter8.Value = Brush.Parse("Transparent");
            style7.Setters.Add(setter8);
            styles.Add(style7);

            var style9 = new Style();
            // Same as the hover rule, for the pressed state.
            style9.Selector = Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.OfType(null, typeof(NumericUpDown)), ":pressed")), typeof(TextBox));
            var setter10 = new Setter();
            setter10.Property = TemplatedControl.BackgroundProperty;
            setter10.Value = Brush.Parse("Transparent");
            style9.Setters.Add(setter10);
            styles.Add(style9);
        }

        public static Styles CreateNumericUpDownStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateNumericUpDownStyles(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// The track takes the background brush and the filled portion takes the accent brush.
        /// </summary>
        public static void PopulateProgressBarStyles(IServiceProvider serviceProvider, Styles styles)
        {
            var style1 = new Style();
            style1.Selector = Selectors.OfType(null, typeof(ProgressBar));
            var setter2 = new Setter();
            setter2.Property = TemplatedControl.BackgroundProperty;
            setter2.Value = new DynamicResourceExtension("ThemeBorderLowBrush");
            style1.Setters.Add(setter2);
            var setter3 = new Setter();
            setter3.Property = TemplatedControl.ForegroundProperty;
            setter3.Value = new DynamicResourceExtension("ThemeAccentBrush");
            style1.Setters.Add(setter3);
            styles.Add(style1);
        }

        public static Styles CreateProgressBarStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateProgressBarStyles(serviceProvider, styles);
            return styles;
        }

        public static void PopulateRadioButtonStyles(IServiceProvider serviceProvider, Styles styles)
        {
            var style1 = new Style();
            // Only the control's BorderBrush is set here. The template ellipse is styled
            // separately below.
            style1.Selector = Selectors.OfType(null, typeof(RadioButton));
            var setter2 = new Setter();
            setter2.Property = TemplatedControl.BorderBrushProperty;
            setter2.Value = new DynamicResourceExtension("ThemeBorderLowBrush");
            style1.Setters.Add(setter2);
            styles.Add(style1);

            var style3 = new Style();
            // The name must match the Ellipse in the RadioButton template. If they differ, the
            // fill is never applied.
            style3.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.OfType(null, typeof(RadioButton))), typeof(Ellipse)), "border");
            var setter4 = new Setter();
            setter4.Property = Shape.FillProperty;
            setter4.Value = new DynamicResourceExtension("ThemeBorderLowBrush");
            style3.Setters.Add(setter4);
            styles.Add(style3);

            var style5 = new Style();
            // On hover, outline and fill both take the mid brush, so the ellipse reads as one
            // solid shape.
            style5.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.OfType(null, typeof(RadioButton)), ":pointerover")), typeof(Ellipse)), "border");
            var setter6 = new Setter();
            setter6.Property = Shape.StrokeProperty;
            setter6.Value = new DynamicResourceExtension("ThemeBorderMidBrush");
            style5.Setters.Add(setter6);
            var setter7 = new Setter();
            setter7.Property = Shape.FillProperty;
            setter7.Value = new DynamicResourceExtension("ThemeBorderMidBrush");
            style5.Setters.Add(setter7);
            styles.Add(style5);
        }

        public static Styles CreateRadioButtonStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateRadioButtonStyles(serviceProvider, styles);
            return styles;
        }
    }
}
