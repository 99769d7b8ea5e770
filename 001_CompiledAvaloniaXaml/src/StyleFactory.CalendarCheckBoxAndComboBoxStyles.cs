/*
 * Builds Avalonia styles in code for calendars, check boxes and combo boxes. Each control group
 * has a Populate method that appends selector-matched styles to a caller's Styles collection, and
 * a Create method that makes a new collection and fills it through Populate. Within a collection,
 * a later matching style takes precedence over an earlier one for the same property, so the order
 * of the Add calls matters. Only the calendar styles use the service provider; the check box and
 * combo box styles look up named brushes at runtime.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
    internal partial class StyleFactory
    {
        public static void PopulateCalendarStyles(IServiceProvider serviceProvider, Styles styles)
        {
            // The Build methods are passed as delegates together with serviceProvider, so each
            // template's content is built when the template is applied, not while the style is
            // being created.
            var calendarItem = new Style(x => x.OfType<CalendarItem>());
            calendarItem.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
            {
                Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(CalendarItemTemplate.Build, serviceProvider)
            }));
            calendarItem.Setters.Add(new Setter(CalendarItem.DayTitleTemplateProperty, new Template
            {
                Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(DayTitleTemplate.Build, serviceProvider)
            }));
            styles.Add(calendarItem);

            // Hides the rectangle named DisabledVisual inside every CalendarItem template by
            // default.
            var disabledVisual = new Style(x => x.OfType<CalendarItem>().Template().OfType<Rectangle>().Name("DisabledVisual"));
            disabledVisual.Setters.Add(new Setter(Visual.IsVisibleProperty, false));
            styles.Add(disabledVisual);

            // Added after the default so that it overrides it: while the item has the
            // :calendardisabled class, the same rectangle is shown.
            var calendarDisabledVisual = new Style(x => x.OfType<CalendarItem>().Class(":calendardisabled").Template().OfType<Rectangle>().Name("DisabledVisual"));
            calendarDisabledVisual.Setters.Add(new Setter(Visual.IsVisibleProperty, true));
            styles.Add(calendarDisabledVisual);

            // A selected day button's content is made fully opaque with a white foreground; the
            // :today style below sets the same values, so either state highlights the day.
            var selectedDayContent = new Style(x => x.OfType<CalendarDayButton>().Class(":selected").Template().OfType<ContentControl>().Name("Content"));
            selectedDayContent.Setters.Add(new Setter(Visual.OpacityProperty, 1d));
            selectedDayContent.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, Brush.Parse("#ffffff")));
            styles.Add(selectedDayContent);

            var todayContent = new Style(x => x.OfType<CalendarDayButton>().Class(":today").Template().OfType<ContentControl>().Name("Content"));
            todayContent.Setters.Add(new Setter(Visual.OpacityProperty, 1d));
            todayContent.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, Brush.Parse("#ffffff")));
            styles.Add(todayContent);

            // When a CalendarButton has :btnfocused, its focus rectangle is hidden and its content
            // turns white instead.
            var buttonFocusVisual = new Style(x => x.OfType<CalendarButton>().Class(":btnfocused").Template().OfType<Rectangle>().Name("FocusVisual"));
            buttonFocusVisual.Setters.Add(new Setter(Visual.IsVisibleProperty, false));
            styles.Add(buttonFocusVisual);

            var buttonFocusedContent = new Style(x => x.OfType<CalendarButton>().Class(":btnfocused").Template().OfType<ContentControl>().Name("Content"));
            buttonFocusedContent.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, Brush.Parse("#ffffff")));
            styles.Add(buttonFocusedContent);

            // Day buttons with :dayfocused only hide their focus rectangle; their content colour
            // is left unchanged.
            var dayFocusVisual = new Style(x => x.OfType<CalendarDayButton>().Class(":dayfocused").Template().OfType<Rectangle>().Name("FocusVisual"));
            dayFocusVisual.Setters.Add(new Setter(Visual.IsVisibleProperty, false));
            styles.Add(dayFocusVisual);
        }

        /// <summary>
        /// Returns a new collection holding only the calendar styles.
        /// </summary>
        public static Styles CreateCalendarStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateCalendarStyles(serviceProvider, styles);
            return styles;
        }

        public static void PopulateCheckBoxStyles(IServiceProvider serviceProvider, Styles styles)
        {
            var checkBox = new Style(x => x.OfType<CheckBox>());
            // DynamicResourceExtension looks up the brush key in the resource tree, so the
            // background follows whatever brush that key resolves to.
            checkBox.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("ThemeBorderLowBrush")));
            styles.Add(checkBox);

            // Added after the base style so that ThemeBorderMidBrush replaces the low brush while
            // the pointer is over the box.
            var checkBoxPointerOver = new Style(x => x.OfType<CheckBox>().Class(":pointerover"));
            checkBoxPointerOver.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("ThemeBorderMidBrush")));
            styles.Add(checkBoxPointerOver);
        }

        public static Styles CreateCheckBoxStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateCheckBoxStyles(serviceProvider, styles);
            return styles;
        }

        public static void PopulateComboBoxStyles(IServiceProvider serviceProvider, Styles styles)
        {
            var comboBox = new Style(x => x.OfType<ComboBox>());
            // Thickness.Parse with one value sets the same thickness on all four sides, so "0"
            // removes the border and "10" gives uniform padding.
            comboBox.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, Thickness.Parse("0")));
            comboBox.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("ThemeBorderLowBrush")));
            comboBox.Setters.Add(new Setter(TemplatedControl.PaddingProperty, Thickness.Parse("10")));
            styles.Add(comboBox);

            // Template().OfType<Border>() matches every Border in the combo box template, not just
            // the outer one, and each of them gets a corner radius of 5.
            var comboBoxBorder = new Style(x => x.OfType<ComboBox>().Template().OfType<Border>());
            comboBoxBorder.Setters.Add(new Setter(Border.CornerRadiusProperty, CornerRadius.Parse("5")));
            styles.Add(comboBoxBorder);

            var comboBoxPointerOverBorder = new Style(x => x.OfType<ComboBox>().Class(":pointerover").Template().OfType<Border>());
            comboBoxPointerOverBorder.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("ThemeBorderMidBrush")));
            styles.Add(comboBoxPointerOverBorder);

            // Matches only when both :pointerover and :focus are set, and applies the same mid
            // brush as the pointer-over style.
            var comboBoxPointerOverFocusBorder = new Style(x => x.OfType<ComboBox>().Class(":pointerover").Class(":focus").Template().OfType<Border>());
            comboBoxPointerOverFocusBorder.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("ThemeBorderMidBrush")));
            styles.Add(comboBoxPointerOverFocusBorder);

            var comboBoxItem = new Style(x => x.OfType<ComboBoxItem>());
            comboBoxItem.Setters.Add(new Setter(TemplatedControl.PaddingProperty, Thickness.Parse("5")));
            styles.Add(comboBoxItem);

            // Selected items take HighlightForegroundBrush; unselected items keep the padding of 5
            // from the style above.
            var comboBoxItemSelected = new Style(x => x.OfType<ComboBoxItem>().Class(":selected"));
            comboBoxItemSelected.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("HighlightForegroundBrush")));
            styles.Add(comboBoxItemSelected);
        }

        /// <summary>
        /// Returns a new collection holding only the combo box and combo box item styles.
        /// </summary>
        public static Styles CreateComboBoxStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateComboBoxStyles(serviceProvider, styles);
            return styles;
        }
    }
}
