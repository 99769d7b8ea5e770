/*
 * Builds Avalonia styles in code for menus, numeric up-down boxes, progress bars and radio
 * buttons. Each Populate method appends styles, in a fixed order, to a Styles collection the
 * caller supplies. Each Create method makes an empty Styles, fills it through its Populate
 * counterpart and returns it. Every style pairs a selector with setters. The selector is built by
 * nesting Selectors calls, where the innermost call is the leftmost part of the equivalent XAML
 * selector string. Brush values are mostly DynamicResourceExtension keys, which are looked up as
 * resources when the style applies rather than fixed here.
 */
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
        /// Appends eight menu styles to the given collection. They cover the menu background, menu
        /// item text size, font and foreground, the item border, the selected item background and
        /// the header padding.
        /// </summary>
        public static void PopulateMenuStyles(IServiceProvider serviceProvider, Styles styles)
        {
            var menuStyle = new Style();
            // A null first argument means this part starts the selector, so this matches any Menu,
            // like the XAML selector "Menu".
            menuStyle.Selector = Selectors.OfType(null, typeof(Menu));
            var menuBackground = new Setter();
            menuBackground.Property = TemplatedControl.BackgroundProperty;
            // A dynamic resource is resolved by key from the resources in scope, so the background
            // follows whatever brush that key maps to, including later changes.
            menuBackground.Value = new DynamicResourceExtension("ThemeCardBrush");
            menuStyle.Setters.Add(menuBackground);
            styles.Add(menuStyle);

            var accessTextStyle = new Style();
            // Read inside out as "MenuItem > AccessText". The Child combinator matches only
            // AccessText whose direct parent is a MenuItem, not deeper descendants.
            accessTextStyle.Selector = Selectors.OfType(Selectors.Child(Selectors.OfType(null, typeof(MenuItem))), typeof(AccessText));
            var accessTextSize = new Setter();
            accessTextSize.Property = TextBlock.FontSizeProperty;
            // The d suffix makes the boxed value a double, which is the type FontSize holds.
            accessTextSize.Value = 14d;
            accessTextStyle.Setters.Add(accessTextSize);
            var accessTextFont = new Setter();
            accessTextFont.Property = TextBlock.FontFamilyProperty;
            accessTextFont.Value = new FontFamily("Ubuntu");
            accessTextStyle.Setters.Add(accessTextFont);
            styles.Add(accessTextStyle);

            var hoverTextStyle = new Style();
            // Selectors.Class with ":pointerover" adds a pseudo-class condition to the MenuItem
            // part, giving "MenuItem:pointerover > AccessText".
            hoverTextStyle.Selector = Selectors.OfType(Selectors.Child(Selectors.Class(Selectors.OfType(null, typeof(MenuItem)), ":pointerover")), typeof(AccessText));
            var hoverTextForeground = new Setter();
            hoverTextForeground.Property = TextBlock.ForegroundProperty;
            hoverTextForeground.Value = new DynamicResourceExtension("HighlightForegroundBrush");
            hoverTextStyle.Setters.Add(hoverTextForeground);
            styles.Add(hoverTextStyle);

            var selectedTextStyle = new Style();
            // This is the same shape as the hover selector but uses the ":selected" pseudo-class.
            // It sets the same highlight brush, so hovered and selected items show identical text
            // colour.
            selectedTextStyle.Selector = Selectors.OfType(Selectors.Child(Selectors.Class(Selectors.OfType(null, typeof(MenuItem)), ":selected")), typeof(AccessText));
            var selectedTextForeground = new Setter();
            selectedTextForeground.Property = TextBlock.ForegroundProperty;
            selectedTextForeground.Value = new DynamicResourceExtension("HighlightForegroundBrush");
            selectedTextStyle.Setters.Add(selectedTextForeground);
            styles.Add(selectedTextStyle);

            var nestedTextStyle = new Style();
            // This is "MenuItem > MenuItem > AccessText". The text of items nested directly in
            // another item gets the highlight foreground whatever their pointer or selection
            // state.
            nestedTextStyle.Selector = Selectors.OfType(Selectors.Child(Selectors.OfType(Selectors.Child(Selectors.OfType(null, typeof(MenuItem))), typeof(MenuItem))), typeof(AccessText));
            var nestedTextForeground = new Setter();
            nestedTextForeground.Property = TextBlock.ForegroundProperty;
            nestedTextForeground.Value = new DynamicResourceExtension("HighlightForegroundBrush");
            nestedTextStyle.Setters.Add(nestedTextForeground);
            styles.Add(nestedTextStyle);

            var menuItemStyle = new Style();
            menuItemStyle.Selector = Selectors.OfType(null, typeof(MenuItem));
            var menuItemBorder = new Setter();
            menuItemBorder.Property = TemplatedControl.BorderThicknessProperty;
            // Parsing a single number "0" gives a uniform thickness, so all four sides are zero.
            menuItemBorder.Value = Thickness.Parse("0");
            menuItemStyle.Setters.Add(menuItemBorder);
            styles.Add(menuItemStyle);

            var selectedItemStyle = new Style();
            // This is "MenuItem:selected", which sets the background of the item itself, while the
            // earlier ":selected" style sets its text.
            selectedItemStyle.Selector = Selectors.Class(Selectors.OfType(null, typeof(MenuItem)), ":selected");
            var selectedItemBackground = new Setter();
            selectedItemBackground.Property = TemplatedControl.BackgroundProperty;
            selectedItemBackground.Value = new DynamicResourceExtension("ThemeAccentBrush");
            selectedItemStyle.Setters.Add(selectedItemBackground);
            styles.Add(selectedItemStyle);

            var headerStyle = new Style();
            // This is "MenuItem /template/ ContentPresenter#PART_HeaderPresenter". The Template
            // combinator reaches into the MenuItem's control template, and Name restricts the
            // match to the presenter with that name. Parsing "5" gives 5 on every side.
            headerStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.OfType(null, typeof(MenuItem))), typeof(ContentPresenter)), "PART_HeaderPresenter");
            var headerPadding = new Setter();
            headerPadding.Property = ContentPresenter.PaddingProperty;
            headerPadding.Value = Thickness.Parse("5");
            headerStyle.Setters.Add(headerPadding);
            styles.Add(headerStyle);
        }

        /// <summary>
        /// Wraps PopulateMenuStyles for callers that want a new, standalone collection instead of
        /// adding to an existing one.
        /// </summary>
        public static Styles CreateMenuStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateMenuStyles(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Appends four styles. The first sets the control's own border, background and padding.
        /// The others set the corner radius of the spinner's Border, and make the inner TextBox
        /// transparent while the pointer is over the control or it is pressed.
        /// </summary>
        public static void PopulateNumericUpDownStyles(IServiceProvider serviceProvider, Styles styles)
        {
            var numericUpDownStyle = new Style();
            numericUpDownStyle.Selector = Selectors.OfType(null, typeof(NumericUpDown));
            var numericUpDownBorder = new Setter();
            numericUpDownBorder.Property = TemplatedControl.BorderThicknessProperty;
            numericUpDownBorder.Value = Thickness.Parse("0");
            numericUpDownStyle.Setters.Add(numericUpDownBorder);
            var numericUpDownBackground = new Setter();
            numericUpDownBackground.Property = TemplatedControl.BackgroundProperty;
            numericUpDownBackground.Value = new DynamicResourceExtension("ThemeBorderLowBrush");
            numericUpDownStyle.Setters.Add(numericUpDownBackground);
            var numericUpDownPadding = new Setter();
            numericUpDownPadding.Property = TemplatedControl.PaddingProperty;
            // A single value "8" gives uniform padding of 8 on all four sides.
            numericUpDownPadding.Value = Thickness.Parse("8");
            numericUpDownStyle.Setters.Add(numericUpDownPadding);
            styles.Add(numericUpDownStyle);

            var spinnerBorderStyle = new Style();
            // This is "NumericUpDown /template/ ButtonSpinner /template/ Border". It makes two
            // template hops: the ButtonSpinner must sit in the NumericUpDown's template, and the
            // Border in the spinner's template. Any Border there matches, since no name is given.
            spinnerBorderStyle.Selector = Selectors.OfType(Selectors.Template(Selectors.OfType(Selectors.Template(Selectors.OfType(null, typeof(NumericUpDown))), typeof(ButtonSpinner))), typeof(Border));
            var spinnerCornerRadius = new Setter();
            spinnerCornerRadius.Property = Border.CornerRadiusProperty;
            // Parsing "5" gives a radius of 5 on all four corners.
            spinnerCornerRadius.Value = CornerRadius.Parse("5");
            spinnerBorderStyle.Setters.Add(spinnerCornerRadius);
            styles.Add(spinnerBorderStyle);

            var hoverTextBoxStyle = new Style();
            // This is "NumericUpDown:pointerover /template/ TextBox". The pseudo-class is tested
            // on the outer control, not on the TextBox.
            hoverTextBoxStyle.Selector = Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.OfType(null, typeof(NumericUpDown)), ":pointerover")), typeof(TextBox));
            var hoverTextBoxBackground = new Setter();
            hoverTextBoxBackground.Property = TemplatedControl.BackgroundProperty;
            // Brush.Parse accepts a named colour, so "Transparent" yields a transparent brush.
            hoverTextBoxBackground.Value = Brush.Parse("Transparent");
            hoverTextBoxStyle.Setters.Add(hoverTextBoxBackground);
            styles.Add(hoverTextBoxStyle);

            var pressedTextBoxStyle = new Style();
            // This matches the hover style but tests ":pressed". A pressed control also gets a
            // transparent TextBox background.
            pressedTextBoxStyle.Selector = Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.OfType(null, typeof(NumericUpDown)), ":pressed")), typeof(TextBox));
            var pressedTextBoxBackground = new Setter();
            pressedTextBoxBackground.Property = TemplatedControl.BackgroundProperty;
            pressedTextBoxBackground.Value = Brush.Parse("Transparent");
            pressedTextBoxStyle.Setters.Add(pressedTextBoxBackground);
            styles.Add(pressedTextBoxStyle);
        }

        public static Styles CreateNumericUpDownStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateNumericUpDownStyles(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Adds a single ProgressBar style with two setters. The track uses the background brush
        /// and the filled part uses the accent brush through Foreground.
        /// </summary>
        public static void PopulateProgressBarStyles(IServiceProvider serviceProvider, Styles styles)
        {
            var progressBarStyle = new Style();
            progressBarStyle.Selector = Selectors.OfType(null, typeof(ProgressBar));
            var progressBarBackground = new Setter();
            progressBarBackground.Property = TemplatedControl.BackgroundProperty;
            progressBarBackground.Value = new DynamicResourceExtension("ThemeBorderLowBrush");
            progressBarStyle.Setters.Add(progressBarBackground);
            var progressBarForeground = new Setter();
            progressBarForeground.Property = TemplatedControl.ForegroundProperty;
            progressBarForeground.Value = new DynamicResourceExtension("ThemeAccentBrush");
            progressBarStyle.Setters.Add(progressBarForeground);
            styles.Add(progressBarStyle);
        }

        public static Styles CreateProgressBarStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateProgressBarStyles(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Appends three styles. They set the button's border brush, fill the template's Ellipse
        /// named "border", and change both its stroke and fill on hover.
        /// </summary>
        public static void PopulateRadioButtonStyles(IServiceProvider serviceProvider, Styles styles)
        {
            var radioButtonStyle = new Style();
            radioButtonStyle.Selector = Selectors.OfType(null, typeof(RadioButton));
            var radioButtonBorderBrush = new Setter();
            radioButtonBorderBrush.Property = TemplatedControl.BorderBrushProperty;
            radioButtonBorderBrush.Value = new DynamicResourceExtension("ThemeBorderLowBrush");
            radioButtonStyle.Setters.Add(radioButtonBorderBrush);
            styles.Add(radioButtonStyle);

            var ellipseStyle = new Style();
            // This is "RadioButton /template/ Ellipse#border". Only an Ellipse with that name
            // inside the RadioButton's template matches.
            ellipseStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.OfType(null, typeof(RadioButton))), typeof(Ellipse)), "border");
            var ellipseFill = new Setter();
            ellipseFill.Property = Shape.FillProperty;
            ellipseFill.Value = new DynamicResourceExtension("ThemeBorderLowBrush");
            ellipseStyle.Setters.Add(ellipseFill);
            styles.Add(ellipseStyle);

            var hoverEllipseStyle = new Style();
            // This is "RadioButton:pointerover /template/ Ellipse#border". Stroke and fill both
            // take the mid brush, so on hover the ellipse is drawn in that one brush.
            hoverEllipseStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.OfType(null, typeof(RadioButton)), ":pointerover")), typeof(Ellipse)), "border");
            var hoverEllipseStroke = new Setter();
            hoverEllipseStroke.Property = Shape.StrokeProperty;
            hoverEllipseStroke.Value = new DynamicResourceExtension("ThemeBorderMidBrush");
            hoverEllipseStyle.Setters.Add(hoverEllipseStroke);
            var hoverEllipseFill = new Setter();
            hoverEllipseFill.Property = Shape.FillProperty;
            hoverEllipseFill.Value = new DynamicResourceExtension("ThemeBorderMidBrush");
            hoverEllipseStyle.Setters.Add(hoverEllipseFill);
            styles.Add(hoverEllipseStyle);
        }

        public static Styles CreateRadioButtonStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateRadioButtonStyles(serviceProvider, styles);
            return styles;
        }
    }
}
