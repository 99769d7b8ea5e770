#pragma warning disable 1591

namespace CompiledAvaloniaXaml
{
    partial class StyleFactory
    {
        /// <summary>
        /// Each call builds a fresh Style, so its resource dictionary starts empty and the Add
        /// calls in PopulateSeaPalette cannot collide with keys from an earlier call.
        /// </summary>
        public static global::Avalonia.Styling.Style CreateSeaPalette(global::System.IServiceProvider prov)
        {
            var obj = new global::Avalonia.Styling.Style();
            // All the work happens in Populate. This wrapper only supplies the new instance, so a
            // caller that already owns a Style can call PopulateSeaPalette on it directly.
            PopulateSeaPalette(prov, obj);
            return obj;
        }
        /// <summary>
        /// Fills an existing Styles collection with the default theme, then the per-control style
        /// files, then the rust palette last. Entries are appended, so calling this twice on the
        /// same collection adds every include a second time.
        /// </summary>
        public static void PopulateRustStyles(global::System.IServiceProvider prov, global::Avalonia.Styling.Styles obj0)
        {
            // The context wraps the caller's provider together with the rust services object and
            // the URI of the document being built. Every include below is constructed with this
            // same context.
            XamlIlContext.Context<global::Avalonia.Styling.Styles> pctx = new XamlIlContext.Context<global::Avalonia.Styling.Styles>(prov, new object[] { StyleFactory.RustStylesServices.Singleton }, "avares://Citrus.Avalonia/Rust.xaml");
            // Both roots are the passed-in collection, because this method fills an object the
            // caller supplied rather than creating its own.
            pctx.RootObject = obj0;
            pctx.IntermediateRoot = obj0;
            global::Avalonia.Styling.Styles instance = obj0;
            // The root stays pushed for the whole body and is popped once after the last include.
            // Every push inside must be matched by a pop before the block ends.
            pctx.PushParent(instance);
            {
                global::Avalonia.Styling.Styles obj2 = instance;
                {
                    // The include is constructed with the context as its service provider.
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    // The include is the current parent only while its Source is converted, since
                    // the converter is handed pctx. It is popped before Add, so between includes
                    // the stack holds just the root.
                    pctx.PushParent(avn);
                    // InvariantCulture keeps the conversion independent of the thread's culture.
                    // The default theme comes first so that the style files added after it take
                    // precedence where they style the same selectors.
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Avalonia.Themes.Default/DefaultTheme.xaml");
                    pctx.PopParent();
                    // Add happens after PopParent, so the include joins the collection only once
                    // its Source is set.
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    // The per-control style files sit after the default theme and before the
                    // palette. PopulateSeaStyles lists them in the same order, so keep the two
                    // lists in step.
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/ButtonStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/TextBoxStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/TextBlockStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/BorderStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/TabControlStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/ComboBoxStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/ProgressBarStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/ListBoxStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/ExpanderStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/TreeViewStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/CalendarStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/MenuStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/CheckBoxStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/RadioButtonStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/ToggleButtonStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/SliderStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/NumericUpDownStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    // The palette include is last, and it is the only include that differs from
                    // the PopulateSeaStyles list. Swapping this URI is what turns the rust set
                    // into the sea set.
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Palette/RustPalette.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
            }
            // Matches the PushParent of the root made before the includes.
            pctx.PopParent();
            // A name scope is attached only when the root is a StyledElement; the scope is
            // completed either way.
            if ((object)instance is global::Avalonia.StyledElement elem)
            {
                global::Avalonia.Controls.NameScope.SetNameScope(elem, pctx.AvaloniaNameScope);
            }
            // Completing the name scope is the last step on the context, after every include has
            // been built and the root popped.
            pctx.AvaloniaNameScope.Complete();
        }
        /// <summary>
        /// Creates a new Styles collection and fills it. Each call returns a separate collection
        /// with its own set of includes.
        /// </summary>
        public static global::Avalonia.Styling.Styles CreateRustStyles(global::System.IServiceProvider prov)
        {
            var obj = new global::Avalonia.Styling.Styles();
            PopulateRustStyles(prov, obj);
            return obj;
        }
        /// <summary>
        /// Same sequence as PopulateRustStyles, but with the sea services object, the sea document
        /// URI and the sea palette as the last include. When adding a control style file, add it to
        /// both lists at the same position.
        /// </summary>
        public static void PopulateSeaStyles(global::System.IServiceProvider prov, global::Avalonia.Styling.Styles obj0)
        {
            // This context differs from the rust one only in its services object and document URI.
            XamlIlContext.Context<global::Avalonia.Styling.Styles> pctx = new XamlIlContext.Context<global::Avalonia.Styling.Styles>(prov, new object[] { StyleFactory.SeaStylesServices.Singleton }, "avares://Citrus.Avalonia/Sea.xaml");
            pctx.RootObject = obj0;
            pctx.IntermediateRoot = obj0;
            global::Avalonia.Styling.Styles instance = obj0;
            // The root stays pushed for the whole body and is popped once after the last include.
            pctx.PushParent(instance);
            {
                global::Avalonia.Styling.Styles obj2 = instance;
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    // Pushed only while Source is converted and popped before Add, so the stack
                    // holds just the root between includes.
                    pctx.PushParent(avn);
                    // DefaultTheme goes first here, as in the rust set, so the control style files
                    // after it take precedence over it.
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Avalonia.Themes.Default/DefaultTheme.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/ButtonStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/TextBoxStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/TextBlockStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/BorderStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/TabControlStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/ComboBoxStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/ProgressBarStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/ListBoxStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/ExpanderStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/TreeViewStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/CalendarStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/MenuStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/CheckBoxStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/RadioButtonStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/ToggleButtonStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/SliderStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Theme/NumericUpDownStyles.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
                {
                    global::Avalonia.Markup.Xaml.Styling.StyleInclude avn = new global::Avalonia.Markup.Xaml.Styling.StyleInclude(pctx);
                    pctx.PushParent(avn);
                    // The sea palette is last; this is the one include that differs from the rust
                    // list.
                    avn.Source = (global::System.Uri)(new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter()).ConvertFrom(pctx, global::System.Globalization.CultureInfo.InvariantCulture, "avares://Citrus.Avalonia/Palette/SeaPalette.xaml");
                    pctx.PopParent();
                    obj2.Add(avn);
                }
            }
            // Matches the PushParent of the root made before the includes.
            pctx.PopParent();
            if ((object)instance is global::Avalonia.StyledElement elem)
            {
                global::Avalonia.Controls.NameScope.SetNameScope(elem, pctx.AvaloniaNameScope);
            }
            // Completed after all includes are built and the root is popped, as in the rust set.
            pctx.AvaloniaNameScope.Complete();
        }
        /// <summary>
        /// Returns a new Styles on each call, so two callers never share the same include list.
        /// </summary>
        public static global::Avalonia.Styling.Styles CreateSeaStyles(global::System.IServiceProvider prov)
        {
            var obj = new global::Avalonia.Styling.Styles();
            PopulateSeaStyles(prov, obj);
            return obj;
        }
    }
}
#pragma warning restore 1591
