/*
 * Builds Avalonia styles for ToggleButton and appends them, in a fixed order, to a Styles
 * collection. Each block creates one Style with a selector chain made of nested Selectors calls,
 * adds its setters and adds the style before the next one is built, reusing a single local
 * variable. The rules cover the base look, the direct TextBlock child's foreground, the template's
 * ContentPresenter corners, and the pointer-over, pressed and checked states, then repeat for the
 * "Primary" class. CreateToggleButtonStyles wraps the filler so callers get a fresh collection.
 */
namespace CompiledAvaloniaXaml
{
    internal partial class StyleFactory
    {
        /// <summary>
        /// Appends twelve styles to the given collection and leaves anything already in it in
        /// place. The order of the Add calls is the order of the styles in the collection, and in
        /// Avalonia a later matching style wins over an earlier one for the same property. Calling
        /// this twice on one collection adds every style twice.
        /// </summary>
        public static void PopulateToggleButtonStyles(global::System.IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // ToggleButton
            global::Avalonia.Styling.Style style = new global::Avalonia.Styling.Style()
            {
                // OfType with a null previous selector starts a chain and matches controls whose
                // type is exactly ToggleButton; subclasses are not matched by OfType.
                Selector = global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Primitives.ToggleButton))
            };
            style.Setters.Add(new global::Avalonia.Styling.Setter()
            {
                // Thickness.Parse("0") gives a zero border on all four sides, and "14" below gives
                // 14 units of padding on each side.
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty,
                Value = global::Avalonia.Thickness.Parse("0")
            });
            style.Setters.Add(new global::Avalonia.Styling.Setter()
            {
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty,
                Value = global::Avalonia.Thickness.Parse("14")
            });
            style.Setters.Add(new global::Avalonia.Styling.Setter()
            {
                // DynamicResourceExtension looks up the brush by key in the resources in scope
                // when the style applies and follows later changes to that resource, so a resource
                // swap updates the background without rebuilding the style.
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeBorderHighBrush")
            });
            styles.Add(style);

            // ToggleButton > TextBlock
            style = new global::Avalonia.Styling.Style()
            {
                // Selectors are built inside out: the innermost OfType matches a ToggleButton,
                // Child moves to that control's direct children, and the outer OfType keeps only
                // TextBlocks. A TextBlock nested deeper, for example inside a StackPanel in the
                // button, is not matched.
                Selector = global::Avalonia.Styling.Selectors.OfType(
                    global::Avalonia.Styling.Selectors.Child(
                        global::Avalonia.Styling.Selectors.OfType(null,
                            typeof(global::Avalonia.Controls.Primitives.ToggleButton)))
                    , typeof(global::Avalonia.Controls.TextBlock))
            };
            style.Setters.Add(new global::Avalonia.Styling.Setter()
            {
                Property = global::Avalonia.Controls.TextBlock.ForegroundProperty,
                Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("HighlightForegroundBrush")
            });
            styles.Add(style);

            // ToggleButton /template/ ContentPresenter
            style = new global::Avalonia.Styling.Style()
            {
                // Template moves the match into the ToggleButton's control template, so this
                // reaches the ContentPresenter inside the template rather than content placed in
                // the button.
                Selector = global::Avalonia.Styling.Selectors.OfType(
                    global::Avalonia.Styling.Selectors.Template(
                        global::Avalonia.Styling.Selectors.OfType(null,
                            typeof(global::Avalonia.Controls.Primitives.ToggleButton)))
                    , typeof(global::Avalonia.Controls.Presenters.ContentPresenter))
            };
            style.Setters.Add(new global::Avalonia.Styling.Setter()
            {
                // CornerRadius.Parse("5") sets a 5-unit radius on all four corners of the
                // presenter.
                Property = global::Avalonia.Controls.Presenters.ContentPresenter.CornerRadiusProperty,
                Value = global::Avalonia.CornerRadius.Parse("5")
            });
            styles.Add(style);

            // ToggleButton:pointerover
            style = new global::Avalonia.Styling.Style()
            {
                // Class with a leading colon matches a pseudo-class that the control sets from its
                // own state, here while the pointer is over it, rather than a class added from
                // markup or code.
                Selector =
                    global::Avalonia.Styling.Selectors.Class(
                        global::Avalonia.Styling.Selectors.OfType(null,
                            typeof(global::Avalonia.Controls.Primitives.ToggleButton))
                        , ":pointerover")
            };
            style.Setters.Add(new global::Avalonia.Styling.Setter()
            {
                // Uses the same resource key as the base rule, so hovering leaves the
                // ToggleButton's own Background on that brush.
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeBorderHighBrush")
            });
            styles.Add(style);

            // ToggleButton:pressed /template/ ContentPresenter
            style = new global::Avalonia.Styling.Style()
            {
                // Same template path as the corner rule, but the inner Class narrows it to
                // ToggleButtons that are currently pressed, so the presenter's background changes
                // only while the button is held down.
                Selector = global::Avalonia.Styling.Selectors.OfType(
                    global::Avalonia.Styling.Selectors.Template(
                        global::Avalonia.Styling.Selectors.Class(
                            global::Avalonia.Styling.Selectors.OfType(null,
                                typeof(global::Avalonia.Controls.Primitives.ToggleButton))
                            , ":pressed"))
                    , typeof(global::Avalonia.Controls.Presenters.ContentPresenter))
            };
            style.Setters.Add(new global::Avalonia.Styling.Setter()
            {
                Property = global::Avalonia.Controls.Presenters.ContentPresenter.BackgroundProperty,
                Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("HighlightBrush")
            });
            styles.Add(style);

            // ToggleButton:checked /template/ ContentPresenter
            style = new global::Avalonia.Styling.Style()
            {
                // The checked pseudo-class stays set while the toggle is on, so this background
                // persists after release. Because this rule comes after the pressed rule, it is
                // the later of the two when both apply, though both use the same key.
                Selector = global::Avalonia.Styling.Selectors.OfType(
                    global::Avalonia.Styling.Selectors.Template(
                        global::Avalonia.Styling.Selectors.Class(
                            global::Avalonia.Styling.Selectors.OfType(null,
                                typeof(global::Avalonia.Controls.Primitives.ToggleButton))
                            , ":checked"))
                    , typeof(global::Avalonia.Controls.Presenters.ContentPresenter))
            };
            style.Setters.Add(new global::Avalonia.Styling.Setter()
            {
                Property = global::Avalonia.Controls.Presenters.ContentPresenter.BackgroundProperty,
                Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("HighlightBrush")
            });
            styles.Add(style);

            // ToggleButton.Primary
            style = new global::Avalonia.Styling.Style()
            {
                // "Primary" has no colon, so this matches only ToggleButtons whose Classes
                // collection contains Primary.
                Selector = global::Avalonia.Styling.Selectors.Class(
                    global::Avalonia.Styling.Selectors.OfType(null,
                        typeof(global::Avalonia.Controls.Primitives.ToggleButton)),
                    "Primary")
            };
            style.Setters.Add(new global::Avalonia.Styling.Setter()
            {
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeBorderHighBrush")
            });
            styles.Add(style);

            // ToggleButton.Primary > TextBlock
            style = new global::Avalonia.Styling.Style()
            {
                // Mirrors the plain TextBlock rule but only under a Primary ToggleButton. Both
                // rules set the same key, so a Primary button's text looks the same as a plain
                // one's.
                Selector = global::Avalonia.Styling.Selectors.OfType(
                    global::Avalonia.Styling.Selectors.Child(
                        global::Avalonia.Styling.Selectors.Class(
                            global::Avalonia.Styling.Selectors.OfType(null,
                                typeof(global::Avalonia.Controls.Primitives.ToggleButton))
                            , "Primary"))
                    , typeof(global::Avalonia.Controls.TextBlock))
            };
            style.Setters.Add(new global::Avalonia.Styling.Setter()
            {
                Property = global::Avalonia.Controls.TextBlock.ForegroundProperty,
                Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("HighlightForegroundBrush")
            });
            styles.Add(style);

            // ToggleButton.Primary /template/ ContentPresenter
            style = new global::Avalonia.Styling.Style()
            {
                Selector = global::Avalonia.Styling.Selectors.OfType(
                    global::Avalonia.Styling.Selectors.Template(
                        global::Avalonia.Styling.Selectors.Class(
                            global::Avalonia.Styling.Selectors.OfType(null,
                                typeof(global::Avalonia.Controls.Primitives.ToggleButton))
                            , "Primary"))
                    , typeof(global::Avalonia.Controls.Presenters.ContentPresenter))
            };
            style.Setters.Add(new global::Avalonia.Styling.Setter()
            {
                Property = global::Avalonia.Controls.Presenters.ContentPresenter.CornerRadiusProperty,
                Value = global::Avalonia.CornerRadius.Parse("5")
            });
            styles.Add(style);

            // ToggleButton.Primary:pointerover
            style = new global::Avalonia.Styling.Style()
            {
                // Nested Class calls require both conditions on the same control: a ToggleButton
                // that has the Primary class and is also under the pointer. For example, a hovered
                // plain ToggleButton fails the inner test.
                Selector = global::Avalonia.Styling.Selectors.Class(
                    global::Avalonia.Styling.Selectors.Class(
                        global::Avalonia.Styling.Selectors.OfType(null,
                            typeof(global::Avalonia.Controls.Primitives.ToggleButton))
                        , "Primary")
                    , ":pointerover")
            };
            style.Setters.Add(new global::Avalonia.Styling.Setter()
            {
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeBorderHighBrush")
            });
            styles.Add(style);

            // ToggleButton.Primary:pressed /template/ ContentPresenter
            style = new global::Avalonia.Styling.Style()
            {
                // Combines the Primary class and the pressed pseudo-class before entering the
                // template. It sits after the plain pressed rule, so a pressed Primary button
                // matches both and this later ThemeAccentBrush setter takes effect.
                Selector = global::Avalonia.Styling.Selectors.OfType(
                    global::Avalonia.Styling.Selectors.Template(
                        global::Avalonia.Styling.Selectors.Class(
                            global::Avalonia.Styling.Selectors.Class(
                                global::Avalonia.Styling.Selectors.OfType(null,
                                    typeof(global::Avalonia.Controls.Primitives.ToggleButton))
                                , "Primary")
                            , ":pressed"))
                    , typeof(global::Avalonia.Controls.Presenters.ContentPresenter))
            };
            style.Setters.Add(new global::Avalonia.Styling.Setter()
            {
                // Apart from the checked rule below, this accent brush is the only point where
                // Primary buttons look different from plain ones. Primary buttons also match every
                // plain rule, including its border and padding setters.
                Property = global::Avalonia.Controls.Presenters.ContentPresenter.BackgroundProperty,
                Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeAccentBrush")
            });
            styles.Add(style);

            // ToggleButton.Primary:checked /template/ ContentPresenter
            style = new global::Avalonia.Styling.Style()
            {
                Selector = global::Avalonia.Styling.Selectors.OfType(
                    global::Avalonia.Styling.Selectors.Template(
                        global::Avalonia.Styling.Selectors.Class(
                            global::Avalonia.Styling.Selectors.Class(
                                global::Avalonia.Styling.Selectors.OfType(null,
                                    typeof(global::Avalonia.Controls.Primitives.ToggleButton))
                                , "Primary")
                            , ":checked"))
                    , typeof(global::Avalonia.Controls.Presenters.ContentPresenter))
            };
            style.Setters.Add(new global::Avalonia.Styling.Setter()
            {
                // A checked Primary button keeps the accent brush while toggled on, overriding the
                // plain checked rule's HighlightBrush because this rule comes later.
                Property = global::Avalonia.Controls.Presenters.ContentPresenter.BackgroundProperty,
                Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeAccentBrush")
            });
            styles.Add(style);
        }

        /// <summary>
        /// Creates an empty Styles collection, fills it with the twelve ToggleButton styles and
        /// returns it; the service provider is passed through to the filler unchanged.
        /// </summary>
        public static global::Avalonia.Styling.Styles CreateToggleButtonStyles(global::System.IServiceProvider serviceProvider)
        {
            global::Avalonia.Styling.Styles styles = new global::Avalonia.Styling.Styles();
            // Filling a fresh collection means the styles returned hold no entries other than
            // these twelve. Callers that want the rules added to an existing collection call
            // PopulateToggleButtonStyles directly instead.
            PopulateToggleButtonStyles(serviceProvider, styles);
            return styles;
        }
    }
}
