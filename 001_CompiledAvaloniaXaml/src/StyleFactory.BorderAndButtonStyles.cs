/*
 * Builds Avalonia styles in code for a "Card" border and for buttons. Each area has a Populate
 * method that appends rules to a caller's Styles collection, and a Build method that wraps it in a
 * new collection. Colours are looked up by resource key through DynamicResourceExtension, so they
 * follow whichever resources are in scope. Sizes are parsed from strings.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
	internal partial class StyleFactory
	{
		public static void PopulateBorderStyles(IServiceProvider serviceProvider, Styles styles)
		{
			// The four values of "2 1 2 4" are left, top, right and bottom, so the bottom edge is
			// drawn thickest.
			styles.Add(new Style(x => x.OfType<Border>().Class("Card"))
			{
				Setters =
				{
					new Setter(Decorator.PaddingProperty, Thickness.Parse("20")),
					new Setter(Border.CornerRadiusProperty, CornerRadius.Parse("5")),
					new Setter(Border.BorderThicknessProperty, Thickness.Parse("2 1 2 4")),
					new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("ThemeBorderMidBrush")),
					new Setter(Border.BackgroundProperty, new DynamicResourceExtension("ThemeCardBrush")),
					new Setter(Layoutable.MarginProperty, Thickness.Parse("7"))
				}
			});
		}

		/// <summary>
		/// Each call creates new Style objects, so two returned collections share no rules.
		/// </summary>
		public static Styles BuildBorderStyles(IServiceProvider serviceProvider)
		{
			var styles = new Styles();
			PopulateBorderStyles(serviceProvider, styles);
			return styles;
		}

		public static void PopulateButtonStyles(IServiceProvider serviceProvider, Styles styles)
		{
			// The "0 5" margin has two values: no horizontal margin and 5 above and below.
			styles.Add(new Style(x => x.OfType<Button>())
			{
				Setters =
				{
					new Setter(TemplatedControl.BorderThicknessProperty, Thickness.Parse("0")),
					new Setter(TemplatedControl.PaddingProperty, Thickness.Parse("14")),
					new Setter(Layoutable.MarginProperty, Thickness.Parse("0 5")),
					new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("HighlightBrush"))
				}
			});

			// Child() matches only a TextBlock that is a direct child of the Button.
			styles.Add(new Style(x => x.OfType<Button>().Child().OfType<TextBlock>())
			{
				Setters =
				{
					new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("HighlightForegroundBrush"))
				}
			});

			// Template() reaches into the button's control template, so the corner radius lands on
			// the inner ContentPresenter rather than on the Button itself.
			styles.Add(new Style(x => x.OfType<Button>().Template().OfType<ContentPresenter>())
			{
				Setters =
				{
					new Setter(ContentPresenter.CornerRadiusProperty, CornerRadius.Parse("5"))
				}
			});

			styles.Add(new Style(x => x.OfType<Button>().Class(":pointerover"))
			{
				Setters =
				{
					new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("HighlightHoverBrush"))
				}
			});

			// While pressed, the presenter's own background is set back to HighlightBrush,
			// overriding the hover colour given to the Button.
			styles.Add(new Style(x => x.OfType<Button>().Class(":pressed").Template().OfType<ContentPresenter>())
			{
				Setters =
				{
					new Setter(ContentPresenter.BackgroundProperty, new DynamicResourceExtension("HighlightBrush"))
				}
			});

			// The Primary rules come after the plain Button rules, so their setters replace the
			// base background on buttons with class Primary.
			styles.Add(new Style(x => x.OfType<Button>().Class("Primary"))
			{
				Setters =
				{
					new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("ThemeAccentBrush"))
				}
			});

			styles.Add(new Style(x => x.OfType<Button>().Class("Primary").Child().OfType<TextBlock>())
			{
				Setters =
				{
					new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("HighlightForegroundBrush"))
				}
			});

			styles.Add(new Style(x => x.OfType<Button>().Class("Primary").Template().OfType<ContentPresenter>())
			{
				Setters =
				{
					new Setter(ContentPresenter.CornerRadiusProperty, CornerRadius.Parse("5"))
				}
			});

			// This rule matches only when the button has both the Primary class and the
			// pointer-over state.
			styles.Add(new Style(x => x.OfType<Button>().Class("Primary").Class(":pointerover"))
			{
				Setters =
				{
					new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("ThemeAccentBrush4"))
				}
			});

			styles.Add(new Style(x => x.OfType<Button>().Class("Primary").Class(":pressed").Template().OfType<ContentPresenter>())
			{
				Setters =
				{
					new Setter(ContentPresenter.BackgroundProperty, new DynamicResourceExtension("ThemeAccentBrush"))
				}
			});
		}

		public static Styles BuildButtonStyles(IServiceProvider serviceProvider)
		{
			var styles = new Styles();
			PopulateButtonStyles(serviceProvider, styles);
			return styles;
		}
	}
}
