/*
 * Builds three Avalonia style collections in code: one for sliders, one for tab controls and one
 * for text blocks. Each Populate method creates a context over the service provider and makes the
 * target collection its root. It then builds each Style by pushing the object onto the context's
 * parent stack, setting its selector and setters, popping it, and appending it to its owner. Each
 * Build method creates an empty Styles and passes it to its Populate method. Calls share no state,
 * since every call makes its own context and style objects.
 */
namespace CompiledAvaloniaXaml {
	internal partial class StyleFactory {
		/// <summary>
		/// Appends one style to the collection passed in. The call uses Add, so any styles already
		/// there are kept, and calling it twice on the same collection adds the style twice.
		/// </summary>
		public static void PopulateSliderStyles(global::System.IServiceProvider sp, global::Avalonia.Styling.Styles _NonLoadingStyles) {
			// The context is the service provider that the markup extensions and converters below
			// receive. The trailing string gives the document's base location, used when resources
			// are resolved relative to it.
			var context = new XamlIlContext.Context<global::Avalonia.Styling.Styles>(sp, new object[] { SliderStyleSource.Singleton }, @"avares://Citrus.Avalonia/Theme/SliderStyles.xaml");
			// Root and intermediate root both point at the collection being filled, so anything
			// asking the context for the root gets that collection.
			context.RootObject = _NonLoadingStyles;
			context.IntermediateRoot = _NonLoadingStyles;
			var __ParentStyles = _NonLoadingStyles;
			// The collection is pushed first and popped last, bracketing every style. Each later
			// push is matched by a pop before the object is added to its owner, which keeps the
			// stack balanced.
			context.PushParent(__ParentStyles);
			var __xaml_Style1 = new global::Avalonia.Styling.Style();
			context.PushParent(__xaml_Style1);
			// Selectors read inside out. Here OfType(Slider), then Template, then OfType(Border),
			// then Name gives "Slider /template/ Border#TrackBackground": the border named
			// TrackBackground inside a slider's template.
			__xaml_Style1.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.OfType(default(global::Avalonia.Styling.Selector), typeof(global::Avalonia.Controls.Slider))), typeof(global::Avalonia.Controls.Border)), "TrackBackground");
			var __xaml_Setter1 = new global::Avalonia.Styling.Setter();
			context.PushParent(__xaml_Setter1);
			__xaml_Setter1.Property = global::Avalonia.Controls.Border.BorderBrushProperty;
			// A dynamic resource is looked up by key when the style applies rather than now. The
			// border brush therefore follows later changes to the resource with that key.
			var __xaml_DynamicResourceExtension1 = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(
				@"ThemeBorderMidBrush");
			// The target property is set only around ProvideValue, so the extension sees that it
			// is filling the setter's Value. It is reset to null afterwards so the name does not
			// carry over to the next extension call.
			context.ProvideTargetProperty="Value";
			var __xaml_DynamicResourceExtension1_Value =
				__xaml_DynamicResourceExtension1
					.ProvideValue(context);
			context.ProvideTargetProperty=null;
			__xaml_Setter1.Value = __xaml_DynamicResourceExtension1_Value;
			context.PopParent();
			// The setter joins the style only after it has been popped, so the stack again has the
			// style on top when the style is finished.
			__xaml_Style1.Setters.Add(__xaml_Setter1);
			context.PopParent();
			__ParentStyles.Add(__xaml_Style1);
			context.PopParent();
			// The (object) cast lets the as-test compile whatever the root type is. The name scope
			// is attached only when the root is a StyledElement, but Complete runs either way and
			// closes the scope to further registrations.
			global::Avalonia.StyledElement __root = (object)_NonLoadingStyles as global::Avalonia.StyledElement;
			if (__root != null) {
				global::Avalonia.Controls.NameScope.SetNameScope(__root, context.AvaloniaNameScope);
			}
			context.AvaloniaNameScope.Complete();
		}

		/// <summary>
		/// Creates a fresh collection, so the result holds exactly the one slider style.
		/// </summary>
		public static global::Avalonia.Styling.Styles BuildSliderStyles(global::System.IServiceProvider sp) {
			var _NonLoadingStyles = new global::Avalonia.Styling.Styles();
			PopulateSliderStyles(sp, _NonLoadingStyles);
			return _NonLoadingStyles;
		}

		/// <summary>
		/// Appends seven styles in a fixed order. Where two of them set the same property on the
		/// same element, their relative order decides which value applies.
		/// </summary>
		public static void PopulateTabControlStyles(global::System.IServiceProvider sp, global::Avalonia.Styling.Styles _NonLoadingStyles) {
			var context = new XamlIlContext.Context<global::Avalonia.Styling.Styles>(sp, new object[] { TabControlStyleSource.Singleton }, @"avares://Citrus.Avalonia/Theme/TabControlStyles.xaml");
			context.RootObject = _NonLoadingStyles;
			context.IntermediateRoot = _NonLoadingStyles;
			var __ParentStyles = _NonLoadingStyles;
			context.PushParent(__ParentStyles);

			var __xaml_Style1 = new global::Avalonia.Styling.Style();
			context.PushParent(__xaml_Style1);
			// Matches every TabControl with no class or name condition, and sets its background
			// from a theme brush.
			__xaml_Style1.Selector = global::Avalonia.Styling.Selectors.OfType(default(global::Avalonia.Styling.Selector), typeof(global::Avalonia.Controls.TabControl));
			var __xaml_Setter1 = new global::Avalonia.Styling.Setter();
			context.PushParent(__xaml_Setter1);
			__xaml_Setter1.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
			var __xaml_DynamicResourceExtension1 = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(
				@"ThemeBorderLowBrush");
			context.ProvideTargetProperty="Value";
			var __xaml_DynamicResourceExtension1_Value =
				__xaml_DynamicResourceExtension1
					.ProvideValue(context);
			context.ProvideTargetProperty=null;
			__xaml_Setter1.Value = __xaml_DynamicResourceExtension1_Value;
			context.PopParent();
			__xaml_Style1.Setters.Add(__xaml_Setter1);
			context.PopParent();
			__ParentStyles.Add(__xaml_Style1);

			var __xaml_Style2 = new global::Avalonia.Styling.Style();
			context.PushParent(__xaml_Style2);
			// Descendant inserts a space combinator, giving "TabControl WrapPanel": any WrapPanel
			// at any depth inside a TabControl, not only direct children.
			__xaml_Style2.Selector = global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.OfType(default(global::Avalonia.Styling.Selector), typeof(global::Avalonia.Controls.TabControl))), typeof(global::Avalonia.Controls.WrapPanel));
			var __xaml_Setter2 = new global::Avalonia.Styling.Setter();
			context.PushParent(__xaml_Setter2);
			__xaml_Setter2.Property = global::Avalonia.Controls.Panel.BackgroundProperty;
			var __xaml_DynamicResourceExtension2 = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(
				@"ThemeAccentBrush2");
			context.ProvideTargetProperty="Value";
			var __xaml_DynamicResourceExtension2_Value =
				__xaml_DynamicResourceExtension2
					.ProvideValue(context);
			context.ProvideTargetProperty=null;
			__xaml_Setter2.Value = __xaml_DynamicResourceExtension2_Value;
			context.PopParent();
			__xaml_Style2.Setters.Add(__xaml_Setter2);
			context.PopParent();
			__ParentStyles.Add(__xaml_Style2);

			var __xaml_Style3 = new global::Avalonia.Styling.Style();
			context.PushParent(__xaml_Style3);
			// This is the base look for every TabItem. The state styles further down only change
			// the content presenter's brushes.
			__xaml_Style3.Selector = global::Avalonia.Styling.Selectors.OfType(default(global::Avalonia.Styling.Selector), typeof(global::Avalonia.Controls.TabItem));
			// The d suffix makes 12 a double, the type that FontSize holds. A plain integer
			// literal would be boxed as an int instead.
			__xaml_Style3.Setters.Add(new global::Avalonia.Styling.Setter {Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontSizeProperty, Value = 12d});
			__xaml_Style3.Setters.Add(new global::Avalonia.Styling.Setter {Property = global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, Value = global::Avalonia.Layout.VerticalAlignment.Center});
			var __xaml_Setter3 = new global::Avalonia.Styling.Setter();
			context.PushParent(__xaml_Setter3);
			__xaml_Setter3.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
			var __xaml_DynamicResourceExtension3 = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(
				@"ThemeAccentBrush2");
			context.ProvideTargetProperty="Value";
			var __xaml_DynamicResourceExtension3_Value =
				__xaml_DynamicResourceExtension3
					.ProvideValue(context);
			context.ProvideTargetProperty=null;
			__xaml_Setter3.Value = __xaml_DynamicResourceExtension3_Value;
			context.PopParent();
			__xaml_Style3.Setters.Add(__xaml_Setter3);
			var __xaml_Setter4 = new global::Avalonia.Styling.Setter();
			context.PushParent(__xaml_Setter4);
			__xaml_Setter4.Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty;
			var __xaml_DynamicResourceExtension4 = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(
				@"HighlightForegroundBrush");
			context.ProvideTargetProperty="Value";
			var __xaml_DynamicResourceExtension4_Value =
				__xaml_DynamicResourceExtension4
					.ProvideValue(context);
			context.ProvideTargetProperty=null;
			__xaml_Setter4.Value = __xaml_DynamicResourceExtension4_Value;
			context.PopParent();
			__xaml_Style3.Setters.Add(__xaml_Setter4);
			// Four values are read as left, top, right, bottom, so "0 0 0 0" clears the margin on
			// every side.
			__xaml_Style3.Setters.Add(new global::Avalonia.Styling.Setter {Property = global::Avalonia.Layout.Layoutable.MarginProperty, Value = global::Avalonia.Thickness.Parse("0 0 0 0")});
			// Two values are read as horizontal then vertical: 14 on the left and right, 0 on the
			// top and bottom.
			__xaml_Style3.Setters.Add(new global::Avalonia.Styling.Setter {Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty, Value = global::Avalonia.Thickness.Parse("14 0")});
			// Read as left, top, right, bottom, this gives a 2-unit border only along the bottom
			// edge. It stays invisible until a brush replaces the transparent one set below.
			__xaml_Style3.Setters.Add(new global::Avalonia.Styling.Setter {Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty, Value = global::Avalonia.Thickness.Parse("0 0 0 2")});
			var __xaml_Setter5 = new global::Avalonia.Styling.Setter();
			context.PushParent(__xaml_Setter5);
			__xaml_Setter5.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty;
			// The colour name is converted with the invariant culture and the context as service
			// provider, so the result does not depend on the user's locale.
			var __convertBrush = new global::Avalonia.Media.BrushConverter();
			__xaml_Setter5.Value = (global::Avalonia.Media.IBrush)__convertBrush.ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, @"Transparent");
			context.PopParent();
			__xaml_Style3.Setters.Add(__xaml_Setter5);
			__xaml_Style3.Setters.Add(new global::Avalonia.Styling.Setter {Property = global::Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty, Value = global::Avalonia.Layout.VerticalAlignment.Center});
			// Fixes every TabItem at 54 units tall, again as a double.
			__xaml_Style3.Setters.Add(new global::Avalonia.Styling.Setter {Property = global::Avalonia.Layout.Layoutable.HeightProperty, Value = 54d});
			context.PopParent();
			__ParentStyles.Add(__xaml_Style3);

			var __xaml_Style4 = new global::Avalonia.Styling.Style();
			context.PushParent(__xaml_Style4);
			// Reads as "TabItem:pointerover /template/ ContentPresenter#PART_ContentPresenter":
			// the named presenter inside the template of a tab item under the pointer.
			__xaml_Style4.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(default(global::Avalonia.Styling.Selector), typeof(global::Avalonia.Controls.TabItem)), ":pointerover")), typeof(global::Avalonia.Controls.Presenters.ContentPresenter)), "PART_ContentPresenter");
			var __xaml_Setter6 = new global::Avalonia.Styling.Setter();
			context.PushParent(__xaml_Setter6);
			__xaml_Setter6.Property = global::Avalonia.Controls.Presenters.ContentPresenter.BackgroundProperty;
			var __xaml_DynamicResourceExtension5 = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(
				@"ThemeAccentBrush4");
			context.ProvideTargetProperty="Value";
			var __xaml_DynamicResourceExtension5_Value =
				__xaml_DynamicResourceExtension5
					.ProvideValue(context);
			context.ProvideTargetProperty=null;
			__xaml_Setter6.Value = __xaml_DynamicResourceExtension5_Value;
			context.PopParent();
			__xaml_Style4.Setters.Add(__xaml_Setter6);
			context.PopParent();
			__ParentStyles.Add(__xaml_Style4);

			var __xaml_Style5 = new global::Avalonia.Styling.Style();
			context.PushParent(__xaml_Style5);
			// The same presenter, chosen when the tab item has the :selected class.
			__xaml_Style5.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(default(global::Avalonia.Styling.Selector), typeof(global::Avalonia.Controls.TabItem)), ":selected")), typeof(global::Avalonia.Controls.Presenters.ContentPresenter)), "PART_ContentPresenter");
			var __xaml_Setter7 = new global::Avalonia.Styling.Setter();
			context.PushParent(__xaml_Setter7);
			__xaml_Setter7.Property = global::Avalonia.Controls.Presenters.ContentPresenter.BackgroundProperty;
			var __xaml_DynamicResourceExtension6 = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(
				@"ThemeAccentBrush2");
			context.ProvideTargetProperty="Value";
			var __xaml_DynamicResourceExtension6_Value =
				__xaml_DynamicResourceExtension6
					.ProvideValue(context);
			context.ProvideTargetProperty=null;
			__xaml_Setter7.Value = __xaml_DynamicResourceExtension6_Value;
			context.PopParent();
			__xaml_Style5.Setters.Add(__xaml_Setter7);
			context.PopParent();
			__ParentStyles.Add(__xaml_Style5);

			var __xaml_Style6 = new global::Avalonia.Styling.Style();
			context.PushParent(__xaml_Style6);
			// The two Class calls are chained, so both :selected and :pointerover must hold. This
			// style is added after the plain selected style, so for a hovered selected tab its
			// brush wins over that style's brush for the same property.
			__xaml_Style6.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(default(global::Avalonia.Styling.Selector), typeof(global::Avalonia.Controls.TabItem)), ":selected"), ":pointerover")), typeof(global::Avalonia.Controls.Presenters.ContentPresenter)), "PART_ContentPresenter");
			var __xaml_Setter8 = new global::Avalonia.Styling.Setter();
			context.PushParent(__xaml_Setter8);
			__xaml_Setter8.Property = global::Avalonia.Controls.Presenters.ContentPresenter.BackgroundProperty;
			var __xaml_DynamicResourceExtension7 = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(
				@"ThemeAccentBrush4");
			context.ProvideTargetProperty="Value";
			var __xaml_DynamicResourceExtension7_Value =
				__xaml_DynamicResourceExtension7
					.ProvideValue(context);
			context.ProvideTargetProperty=null;
			__xaml_Setter8.Value = __xaml_DynamicResourceExtension7_Value;
			context.PopParent();
			__xaml_Style6.Setters.Add(__xaml_Setter8);
			context.PopParent();
			__ParentStyles.Add(__xaml_Style6);

			var __xaml_Style7 = new global::Avalonia.Styling.Style();
			context.PushParent(__xaml_Style7);
			// The selector is the same as the earlier selected style, but this one sets
			// BorderBrush rather than Background. Both styles apply to a selected tab, each
			// setting its own property.
			__xaml_Style7.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(default(global::Avalonia.Styling.Selector), typeof(global::Avalonia.Controls.TabItem)), ":selected")), typeof(global::Avalonia.Controls.Presenters.ContentPresenter)), "PART_ContentPresenter");
			var __xaml_Setter9 = new global::Avalonia.Styling.Setter();
			context.PushParent(__xaml_Setter9);
			__xaml_Setter9.Property = global::Avalonia.Controls.Presenters.ContentPresenter.BorderBrushProperty;
			var __xaml_DynamicResourceExtension8 = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(
				@"HighlightForegroundBrush");
			context.ProvideTargetProperty="Value";
			var __xaml_DynamicResourceExtension8_Value =
				__xaml_DynamicResourceExtension8
					.ProvideValue(context);
			context.ProvideTargetProperty=null;
			__xaml_Setter9.Value = __xaml_DynamicResourceExtension8_Value;
			context.PopParent();
			__xaml_Style7.Setters.Add(__xaml_Setter9);
			context.PopParent();
			__ParentStyles.Add(__xaml_Style7);

			context.PopParent();
			// Closes out the same way as the slider method: the name scope is attached only for a
			// StyledElement root, and Complete always runs.
			global::Avalonia.StyledElement __root = (object)_NonLoadingStyles as global::Avalonia.StyledElement;
			if (__root != null) {
				global::Avalonia.Controls.NameScope.SetNameScope(__root, context.AvaloniaNameScope);
			}
			context.AvaloniaNameScope.Complete();
		}

		/// <summary>
		/// Wraps the populate call around a new, empty collection, so the result holds the seven
		/// tab styles in the order they were added.
		/// </summary>
		public static global::Avalonia.Styling.Styles BuildTabControlStyles(global::System.IServiceProvider sp) {
			var _NonLoadingStyles = new global::Avalonia.Styling.Styles();
			PopulateTabControlStyles(sp, _NonLoadingStyles);
			return _NonLoadingStyles;
		}

		/// <summary>
		/// Appends a base TextBlock style followed by three class-based styles. The class styles
		/// are added later, so where they set a property the base style also sets, their value
		/// applies to matching text blocks.
		/// </summary>
		public static void PopulateTextBlockStyles(global::System.IServiceProvider sp, global::Avalonia.Styling.Styles _NonLoadingStyles) {
			var context = new XamlIlContext.Context<global::Avalonia.Styling.Styles>(sp, new object[] { TextBlockStyleSource.Singleton }, @"avares://Citrus.Avalonia/Theme/TextBlockStyles.xaml");
			context.RootObject = _NonLoadingStyles;
			context.IntermediateRoot = _NonLoadingStyles;
			var __ParentStyles = _NonLoadingStyles;
			context.PushParent(__ParentStyles);

			var __xaml_Style1 = new global::Avalonia.Styling.Style();
			context.PushParent(__xaml_Style1);
			__xaml_Style1.Selector = global::Avalonia.Styling.Selectors.OfType(default(global::Avalonia.Styling.Selector), typeof(global::Avalonia.Controls.TextBlock));
			var __xaml_Setter1 = new global::Avalonia.Styling.Setter();
			context.PushParent(__xaml_Setter1);
			__xaml_Setter1.Property = global::Avalonia.Controls.TextBlock.FontFamilyProperty;
			// The font family string is converted with the context as service provider, so the
			// converter can use the context's services while resolving the name.
			var __convertFontFamily = new global::Avalonia.Markup.Xaml.Converters.FontFamilyTypeConverter();
			__xaml_Setter1.Value = (global::Avalonia.Media.FontFamily)__convertFontFamily.ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, @"Ubuntu");
			context.PopParent();
			__xaml_Style1.Setters.Add(__xaml_Setter1);
			// Base text size is 14 units, as a double.
			__xaml_Style1.Setters.Add(new global::Avalonia.Styling.Setter {Property = global::Avalonia.Controls.TextBlock.FontSizeProperty, Value = 14d});
			context.PopParent();
			__ParentStyles.Add(__xaml_Style1);

			var __xaml_Style2 = new global::Avalonia.Styling.Style();
			context.PushParent(__xaml_Style2);
			// Matches only text blocks that carry the Heading class. Because it comes after the
			// base style, its size of 15 replaces the base 14 for those blocks.
			__xaml_Style2.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(default(global::Avalonia.Styling.Selector), typeof(global::Avalonia.Controls.TextBlock)), "Heading");
			// Read as left, top, right, bottom: 10 units above the heading and 5 below, with
			// nothing at the sides.
			__xaml_Style2.Setters.Add(new global::Avalonia.Styling.Setter {Property = global::Avalonia.Layout.Layoutable.MarginProperty, Value = global::Avalonia.Thickness.Parse("0 10 0 5")});
			__xaml_Style2.Setters.Add(new global::Avalonia.Styling.Setter {Property = global::Avalonia.Controls.TextBlock.FontWeightProperty, Value = global::Avalonia.Media.FontWeight.SemiBold});
			var __xaml_Setter2 = new global::Avalonia.Styling.Setter();
			context.PushParent(__xaml_Setter2);
			__xaml_Setter2.Property = global::Avalonia.Controls.TextBlock.ForegroundProperty;
			var __xaml_DynamicResourceExtension1 = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(
				@"ThemeForegroundBrush");
			context.ProvideTargetProperty="Value";
			var __xaml_DynamicResourceExtension1_Value =
				__xaml_DynamicResourceExtension1
					.ProvideValue(context);
			context.ProvideTargetProperty=null;
			__xaml_Setter2.Value = __xaml_DynamicResourceExtension1_Value;
			context.PopParent();
			__xaml_Style2.Setters.Add(__xaml_Setter2);
			__xaml_Style2.Setters.Add(new global::Avalonia.Styling.Setter {Property = global::Avalonia.Controls.TextBlock.FontSizeProperty, Value = 15d});
			context.PopParent();
			__ParentStyles.Add(__xaml_Style2);

			var __xaml_Style3 = new global::Avalonia.Styling.Style();
			context.PushParent(__xaml_Style3);
			// Text blocks with the Caption class change only their foreground brush, keeping the
			// base font family and size.
			__xaml_Style3.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(default(global::Avalonia.Styling.Selector), typeof(global::Avalonia.Controls.TextBlock)), "Caption");
			var __xaml_Setter3 = new global::Avalonia.Styling.Setter();
			context.PushParent(__xaml_Setter3);
			__xaml_Setter3.Property = global::Avalonia.Controls.TextBlock.ForegroundProperty;
			var __xaml_DynamicResourceExtension2 = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(
				@"ThemeControlHighBrush");
			context.ProvideTargetProperty="Value";
			var __xaml_DynamicResourceExtension2_Value =
				__xaml_DynamicResourceExtension2
					.ProvideValue(context);
			context.ProvideTargetProperty=null;
			__xaml_Setter3.Value = __xaml_DynamicResourceExtension2_Value;
			context.PopParent();
			__xaml_Style3.Setters.Add(__xaml_Setter3);
			context.PopParent();
			__ParentStyles.Add(__xaml_Style3);

			var __xaml_Style4 = new global::Avalonia.Styling.Style();
			context.PushParent(__xaml_Style4);
			// Text blocks with the Accent class likewise change only their foreground, using a
			// different theme key.
			__xaml_Style4.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(default(global::Avalonia.Styling.Selector), typeof(global::Avalonia.Controls.TextBlock)), "Accent");
			var __xaml_Setter4 = new global::Avalonia.Styling.Setter();
			context.PushParent(__xaml_Setter4);
			__xaml_Setter4.Property = global::Avalonia.Controls.TextBlock.ForegroundProperty;
			var __xaml_DynamicResourceExtension3 = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(
				@"HighlightBrush");
			context.ProvideTargetProperty="Value";
			var __xaml_DynamicResourceExtension3_Value =
				__xaml_DynamicResourceExtension3
					.ProvideValue(context);
			context.ProvideTargetProperty=null;
			__xaml_Setter4.Value = __xaml_DynamicResourceExtension3_Value;
			context.PopParent();
			__xaml_Style4.Setters.Add(__xaml_Setter4);
			context.PopParent();
			__ParentStyles.Add(__xaml_Style4);

			context.PopParent();
			// Same closing steps as the other two populate methods.
			global::Avalonia.StyledElement __root = (object)_NonLoadingStyles as global::Avalonia.StyledElement;
			if (__root != null) {
				global::Avalonia.Controls.NameScope.SetNameScope(__root, context.AvaloniaNameScope);
			}
			context.AvaloniaNameScope.Complete();
		}

		/// <summary>
		/// Returns a new collection holding exactly the four text block styles, base style first.
		/// </summary>
		public static global::Avalonia.Styling.Styles BuildTextBlockStyles(global::System.IServiceProvider sp) {
			var _NonLoadingStyles = new global::Avalonia.Styling.Styles();
			PopulateTextBlockStyles(sp, _NonLoadingStyles);
			return _NonLoadingStyles;
		}
	}
}
