/*
 * Builds the tree view styles in code and describes XML namespace mappings for theme markup.
 * PopulateTreeViewStyles fills a Styles collection passed in by the caller, in a fixed order:
 * spacing for TreeView and TreeViewItem, then accent backgrounds on the SelectionBorder of a
 * selected item (plain, focus, pointer-over and both together), then a highlight foreground for
 * TextBlocks under a selected item, then expander toggle templates. One context object is shared
 * by every step. It carries the parent stack that dynamic resources and deferred templates read,
 * so each nested object is pushed before its value is produced and popped afterwards. The two
 * binding classes expose a dictionary from prefix to namespace list through XmlNamespaces.
 */
using System.Collections.Generic;

namespace CompiledAvaloniaXaml
{
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    partial class StyleFactory
    {
        /// <summary>
        /// Appends styles to the given collection and does not clear it first, so calling this
        /// twice on the same collection adds every style twice. Each PushParent below is paired
        /// with a PopParent in reverse order, and the stack returns to empty at the end.
        /// </summary>
        public static void PopulateTreeViewStyles(global::System.IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles) {
            // The context wraps the caller's service provider and holds the style file's resource
            // URI as its base. The object array is the root of the context's parent chain, so
            // resource lookups made through this context search the styles first and then that
            // root.
            var context = new global::XamlIlContext.Context<global::Avalonia.Styling.Styles>(serviceProvider, new object[] { TreeViewStyleBindings.Singleton }, "avares://Citrus.Avalonia/Theme/TreeViewStyles.xaml");
            // Making the collection both the root and the first entry on the parent stack means
            // every nested style, setter and template sees it as its top ancestor while it is
            // being built. The matching PopParent is the last one, just before the name scope is
            // completed.
            context.RootObject = styles;
            context.IntermediateRoot = styles;
            context.PushParent(styles);
            // The first two styles hold only literal values and no markup extensions, so they are
            // built with plain initializers and never go on the parent stack. Thickness.Parse("0")
            // gives zero on all four sides.
            styles.Add(new global::Avalonia.Styling.Style {Selector = global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TreeView)), Setters = {new global::Avalonia.Styling.Setter {Property = global::Avalonia.Layout.Layoutable.MarginProperty, Value = global::Avalonia.Thickness.Parse("0")}, new global::Avalonia.Styling.Setter{Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty, Value = global::Avalonia.Thickness.Parse("0")}}});
            // A single number gives a uniform thickness, so "5" pads every side of each item by 5.
            styles.Add(new global::Avalonia.Styling.Style {Selector = global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TreeViewItem)), Setters = {new global::Avalonia.Styling.Setter {Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty, Value = global::Avalonia.Thickness.Parse("5")}}});

            var selectedStyle = new global::Avalonia.Styling.Style();
            context.PushParent(selectedStyle);
            // Selectors nest from the inside out. This one reads as: a TreeViewItem with the
            // :selected pseudo-class, then /template/ into its control template, then a Border
            // named SelectionBorder. The next three styles add :focus, :pointerover, or both to
            // this same chain.
            selectedStyle.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TreeViewItem)), ":selected")), typeof(global::Avalonia.Controls.Border)), "SelectionBorder");
            var selectedSetter = new global::Avalonia.Styling.Setter();
            // The setter is pushed while its value is resolved, so the dynamic resource sees
            // setter, style and collection above it on the stack.
            context.PushParent(selectedSetter);
            selectedSetter.Property = global::Avalonia.Controls.Border.BackgroundProperty;
            var selectedResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeAccentBrush");
            // ProvideTargetProperty is set to "Value" only for the ProvideValue call and cleared
            // right after. A later extension would otherwise see a stale target name.
            context.ProvideTargetProperty = "Value";
            // For a dynamic resource, ProvideValue returns a binding that looks up
            // ThemeAccentBrush when the style is applied and follows later changes to that key. It
            // is not a brush fixed at this moment.
            var selectedValue = selectedResource.ProvideValue(context);
            context.ProvideTargetProperty = null;
            selectedSetter.Value = selectedValue;
            context.PopParent();
            selectedStyle.Setters.Add(selectedSetter);
            context.PopParent();
            styles.Add(selectedStyle);

            var focusStyle = new global::Avalonia.Styling.Style();
            context.PushParent(focusStyle);
            // The selector is the selected SelectionBorder chain with :focus added. The value is
            // the same accent key, so a focused selected row keeps the accent and does not fall
            // back to a style from elsewhere.
            focusStyle.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TreeViewItem)), ":selected")), typeof(global::Avalonia.Controls.Border)), "SelectionBorder"), ":focus");
            var focusSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(focusSetter);
            focusSetter.Property = global::Avalonia.Controls.Border.BackgroundProperty;
            var focusResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeAccentBrush");
            context.ProvideTargetProperty = "Value";
            var focusValue = focusResource.ProvideValue(context);
            context.ProvideTargetProperty = null;
            focusSetter.Value = focusValue;
            context.PopParent();
            focusStyle.Setters.Add(focusSetter);
            context.PopParent();
            styles.Add(focusStyle);

            var pointerOverStyle = new global::Avalonia.Styling.Style();
            context.PushParent(pointerOverStyle);
            // The pointer-over variant of the same chain. It also sets ThemeAccentBrush, so
            // hovering a selected row does not change its background.
            pointerOverStyle.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TreeViewItem)), ":selected")), typeof(global::Avalonia.Controls.Border)), "SelectionBorder"), ":pointerover");
            var pointerOverSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(pointerOverSetter);
            pointerOverSetter.Property = global::Avalonia.Controls.Border.BackgroundProperty;
            var pointerOverResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeAccentBrush");
            context.ProvideTargetProperty = "Value";
            var pointerOverValue = pointerOverResource.ProvideValue(context);
            context.ProvideTargetProperty = null;
            pointerOverSetter.Value = pointerOverValue;
            context.PopParent();
            pointerOverStyle.Setters.Add(pointerOverSetter);
            context.PopParent();
            styles.Add(pointerOverStyle);

            var pointerOverFocusStyle = new global::Avalonia.Styling.Style();
            context.PushParent(pointerOverFocusStyle);
            // Two Class calls stack :pointerover and :focus, so this style matches only while the
            // selected item is both hovered and focused.
            pointerOverFocusStyle.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TreeViewItem)), ":selected")), typeof(global::Avalonia.Controls.Border)), "SelectionBorder"), ":pointerover"), ":focus");
            var pointerOverFocusSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(pointerOverFocusSetter);
            pointerOverFocusSetter.Property = global::Avalonia.Controls.Border.BackgroundProperty;
            var pointerOverFocusResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeAccentBrush");
            context.ProvideTargetProperty = "Value";
            var pointerOverFocusValue = pointerOverFocusResource.ProvideValue(context);
            context.ProvideTargetProperty = null;
            pointerOverFocusSetter.Value = pointerOverFocusValue;
            context.PopParent();
            pointerOverFocusStyle.Setters.Add(pointerOverFocusSetter);
            context.PopParent();
            styles.Add(pointerOverFocusStyle);

            var textStyle = new global::Avalonia.Styling.Style();
            context.PushParent(textStyle);
            // Child matches a direct child only: a TextBlock one level below a selected
            // TreeViewItem gets HighlightForegroundBrush. Deeper text is not matched by this
            // selector.
            textStyle.Selector = global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Child(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TreeViewItem)), ":selected")), typeof(global::Avalonia.Controls.TextBlock));
            var textSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(textSetter);
            textSetter.Property = global::Avalonia.Controls.TextBlock.ForegroundProperty;
            var textResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("HighlightForegroundBrush");
            context.ProvideTargetProperty = "Value";
            var textValue = textResource.ProvideValue(context);
            context.ProvideTargetProperty = null;
            textSetter.Value = textValue;
            context.PopParent();
            textStyle.Setters.Add(textSetter);
            context.PopParent();
            styles.Add(textStyle);

            var expanderStyle = new global::Avalonia.Styling.Style();
            context.PushParent(expanderStyle);
            // This targets the ToggleButton named expander inside every TreeViewItem's template,
            // whether or not the item is selected, and replaces the toggle's own template.
            expanderStyle.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TreeViewItem))), typeof(global::Avalonia.Controls.Primitives.ToggleButton)), "expander");
            var expanderSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(expanderSetter);
            expanderSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
            // The template's content is not built here. The delegate stored in Content runs with a
            // service provider each time the template is applied, and it keeps this context for
            // its parent services.
            var expanderTemplate = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
            context.PushParent(expanderTemplate);
            expanderTemplate.Content = (global::System.Func<global::System.IServiceProvider, object>)global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(ExpanderTemplateFactory.Build, context);
            context.PopParent();
            expanderSetter.Value = expanderTemplate;
            context.PopParent();
            expanderStyle.Setters.Add(expanderSetter);
            context.PopParent();
            styles.Add(expanderStyle);

            // This style is added after the plain expander style and matches only selected items.
            // Where both match, the later setter takes precedence, so a selected item's toggle
            // uses the other builder.
            var selectedExpanderStyle = new global::Avalonia.Styling.Style();
            context.PushParent(selectedExpanderStyle);
            selectedExpanderStyle.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TreeViewItem)), ":selected")), typeof(global::Avalonia.Controls.Primitives.ToggleButton)), "expander");
            var selectedExpanderSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(selectedExpanderSetter);
            selectedExpanderSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
            var selectedExpanderTemplate = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
            context.PushParent(selectedExpanderTemplate);
            selectedExpanderTemplate.Content = (global::System.Func<global::System.IServiceProvider, object>)global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(ExpanderTemplateFactoryAlt.Build, context);
            context.PopParent();
            selectedExpanderSetter.Value = selectedExpanderTemplate;
            context.PopParent();
            selectedExpanderStyle.Setters.Add(selectedExpanderSetter);
            context.PopParent();
            styles.Add(selectedExpanderStyle);
            // This pops the collection pushed at the start and leaves the parent stack empty.
            context.PopParent();
            // Completing the name scope closes it to further registrations once the whole style
            // set is built.
            context.AvaloniaNameScope.Complete();
        }
        /// <summary>
        /// Each call creates a new collection and a new context, so the results of separate calls
        /// share no style objects.
        /// </summary>
        public static global::Avalonia.Styling.Styles CreateTreeViewStyles(global::System.IServiceProvider serviceProvider) {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateTreeViewStyles(serviceProvider, styles);
            return styles;
        }
        /// <summary>
        /// Serves a fixed mapping from XML prefix to CLR namespace and assembly pairs. The mapping
        /// is built once in the constructor and returned unchanged by XmlNamespaces.
        /// </summary>
        public class CandyThemeBindings : global::Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider
        {
            /// <summary>
            /// Declared as a read-only interface, but it holds the Dictionary built in the
            /// constructor.
            /// </summary>
            internal global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IReadOnlyList<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>> _services;
            /// <summary>
            /// Created when the type is first used, so the dictionary is built once and then shared
            /// by every caller of Singleton.
            /// </summary>
            public static global::Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton = new CandyThemeBindings();
            /// <summary>
            /// Returns the stored dictionary itself with no copy, so every caller sees the same
            /// instance.
            /// </summary>
            public virtual global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IReadOnlyList<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>> XmlNamespaces => _services;
            public CandyThemeBindings()
            {
                // The dictionary is assigned to _services before it is filled. The Add calls below
                // change the same object the property returns.
                var namespaces = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IReadOnlyList<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>>();
                _services = namespaces;
                // The default prefix maps to 26 entries. A namespace may appear more than once
                // with different assemblies: Avalonia.Controls is listed under both the
                // Avalonia.Controls and Avalonia.Styling assemblies, and Avalonia and
                // Avalonia.Animation each appear under two as well.
                List<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo> definitions = new List<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>
                {
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Animation", ClrAssemblyName = "Avalonia.Animation"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Animation.Easings", ClrAssemblyName = "Avalonia.Animation"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Animation.Animators", ClrAssemblyName = "Avalonia.Animation"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Data.Converters", ClrAssemblyName = "Avalonia.Base"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia", ClrAssemblyName = "Avalonia.Controls"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Controls", ClrAssemblyName = "Avalonia.Controls"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Controls.Embedding", ClrAssemblyName = "Avalonia.Controls"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Controls.Presenters", ClrAssemblyName = "Avalonia.Controls"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Controls.Primitives", ClrAssemblyName = "Avalonia.Controls"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Controls.Shapes", ClrAssemblyName = "Avalonia.Controls"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Controls.Templates", ClrAssemblyName = "Avalonia.Controls"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Controls.Notifications", ClrAssemblyName = "Avalonia.Controls"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Input", ClrAssemblyName = "Avalonia.Input"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Input.GestureRecognizers", ClrAssemblyName = "Avalonia.Input"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Layout", ClrAssemblyName = "Avalonia.Layout"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Data", ClrAssemblyName = "Avalonia.Markup"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Markup.Data", ClrAssemblyName = "Avalonia.Markup"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Markup.Xaml.MarkupExtensions", ClrAssemblyName = "Avalonia.Markup.Xaml"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Markup.Xaml.Styling", ClrAssemblyName = "Avalonia.Markup.Xaml"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Markup.Xaml.Templates", ClrAssemblyName = "Avalonia.Markup.Xaml"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Controls", ClrAssemblyName = "Avalonia.Styling"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.LogicalTree", ClrAssemblyName = "Avalonia.Styling"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Styling", ClrAssemblyName = "Avalonia.Styling"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Animation", ClrAssemblyName = "Avalonia.Visuals"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia.Media", ClrAssemblyName = "Avalonia.Visuals"},
                new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo{ClrNamespace = "Avalonia", ClrAssemblyName = "Avalonia.Visuals"},
                }; namespaces.Add("", definitions);
                // A new list is assigned here, not cleared, because the first list is already
                // stored under the default prefix. Clearing it would empty that entry.
                definitions = new List<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>
                {
                };
                // Dictionary.Add throws on a duplicate key. The two prefixes, the empty string and
                // "x", are distinct, so construction succeeds. "x" is registered with no namespace
                // entries.
                namespaces.Add("x", definitions);
            }
        }
        public partial class CitrusThemeBindings : global::Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider {
            /// <summary>
            /// This field is internal, so code in the same assembly can assign the dictionary that
            /// XmlNamespaces returns.
            /// </summary>
            internal global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IReadOnlyList<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>> _services;
            /// <summary>
            /// No initializer is given in this part of the class, so Singleton holds whatever other
            /// code assigns to it.
            /// </summary>
            public static global::Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton;
            /// <summary>
            /// Returns the field directly, so assigning a new dictionary to _services changes what
            /// every later read of XmlNamespaces sees.
            /// </summary>
            public virtual global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IReadOnlyList<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>> XmlNamespaces => _services;
        }
    }
}
