/*
 * Builds the BarButton theme on top of the BarButtonBase theme, resolving brushes and base themes
 * through markup extensions against the given service provider. Root setters fix resting colors,
 * then nested styles restyle the template part named "border" for each pseudo-class state. The
 * Expander and Large themes reuse this theme as BasedOn. Later styles win where selectors tie, so
 * their order decides the look when states overlap.
 */
using System;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
 
namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;
 
/// <summary>
/// Provides a default theme and its associated template for the <see cref="BarButton"/> control.
/// </summary>
public partial class BarButtonTheme : ControlTheme
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BarButtonTheme"/> class.
	/// </summary>
	/// <param name="serviceProvider">The service provider used to resolve markup extension values.</param>
	public BarButtonTheme(IServiceProvider serviceProvider)
		: base(typeof(BarButton))
	{
		// Inherits everything the base theme defines; setters here override it.
		BasedOn = GetControlTheme(ControlThemeKind.BarButtonBase, serviceProvider);

		Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
		Add(new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
		Add(new Setter(TemplatedControl.ForegroundProperty, GetThemeResource(ThemeResourceKind.BarButtonForeground, serviceProvider)));
		// Placed first so the hover and pressed styles below, which also set the border brush,
		// take over while they apply.
		Add(new Style(x => x.Nesting().Class(":checked").Template().OfType<Border>().Name("border"))
		{
			Setters =
			{
				new Setter(Border.BorderBrushProperty, GetThemeResource(ThemeResourceKind.BarButtonCheckedBorder, serviceProvider)),
			}
		});
		// Excluding pointer-over leaves the hover style in charge when both hold, so a focused,
		// hovered button still gets the hover border.
		Add(new Style(x => x.Nesting().Class(":focus-within").Not(y => y.Class(":pointerover")).Template().OfType<Border>().Name("border"))
		{
			Setters =
			{
				new Setter(Border.BackgroundProperty, GetThemeResource(ThemeResourceKind.ContentBackgroundHoverColor, serviceProvider)),
			}
		});
		Add(new Style(x => x.Nesting().Class(":pointerover").Template().OfType<Border>().Name("border"))
		{
			Setters =
			{
				new Setter(Border.BackgroundProperty, GetThemeResource(ThemeResourceKind.ContentBackgroundHoverColor, serviceProvider)),
				new Setter(Border.BorderBrushProperty, GetThemeResource(ThemeResourceKind.BarButtonPointerOverBorder, serviceProvider)),
			}
		});
		// Follows the hover style, so a pressed button or one with its flyout open shows pressed
		// colors even under the pointer.
		Add(new Style(x => Selectors.Or(
			x.Nesting().Class(":pressed").Template().OfType<Border>().Name("border"),
			x.Nesting().Class(":flyout-open").Template().OfType<Border>().Name("border")))
		{
			Setters =
			{
				new Setter(Border.BackgroundProperty, GetThemeResource(ThemeResourceKind.ContentBackgroundPressedColor, serviceProvider)),
				new Setter(Border.BorderBrushProperty, GetThemeResource(ThemeResourceKind.BarButtonPressedBorder, serviceProvider)),
			}
		});
		// Text foreground set on the border is inherited by text inside it, muting the content
		// while disabled.
		Add(new Style(x => x.Nesting().Class(":disabled").Template().OfType<Border>().Name("border"))
		{
			Setters =
			{
				new Setter(TextElement.ForegroundProperty, GetThemeResource(ThemeResourceKind.TextForegroundMutedColor, serviceProvider)),
			}
		});
	}

	/// <summary>
	/// Resolves the control theme of the specified kind.
	/// </summary>
	private static ControlTheme GetControlTheme(ControlThemeKind kind, IServiceProvider serviceProvider)
		=> (ControlTheme)new ControlThemeExtension(kind).ProvideValue(serviceProvider);

	/// <summary>
	/// Resolves the theme resource of the specified kind.
	/// </summary>
	private static object GetThemeResource(ThemeResourceKind kind, IServiceProvider serviceProvider)
		=> new ThemeResourceExtension(kind).ProvideValue(serviceProvider);
}
