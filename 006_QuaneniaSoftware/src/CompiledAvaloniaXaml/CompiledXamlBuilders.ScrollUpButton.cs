/*
 * Builds, in code, the Avalonia control theme and visual template for the button that scrolls a
 * ribbon gallery up. BuildScrollUpButtonTheme sets base values from theme resources, a glyph
 * template and a localized tooltip. It then attaches nested styles for the focus, hover, press or
 * flyout-open, and disabled states. Its Template setter calls BuildScrollUpButtonTemplate, which
 * returns a Border named "border" around a centered ContentPresenter. The state styles find that
 * border by type and name, so both methods must keep the same name and element type.
 */
using System;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml {

	public partial class CompiledXamlBuilders {

		private partial class BarMenuBuilders {

			/// <summary>
			/// Builds the control theme of the up button that scrolls a ribbon gallery.
			/// </summary>
			public static object BuildScrollUpButtonTheme(IServiceProvider serviceProvider) {
				var theme = new ControlTheme { TargetType = typeof(RibbonGalleryScrollUpButton) };

				theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty,
					new ThemeResourceExtension(ThemeResourceKind.RibbonGalleryScrollButtonBackgroundBrush).ProvideValue(serviceProvider)));
				theme.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty,
					new ThemeResourceExtension(ThemeResourceKind.RibbonGalleryScrollButtonBorderBrush).ProvideValue(serviceProvider)));
				theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1d, 1d, 1d, 1d)));
				// The arrow comes in as a content template, not content; the template's presenter
				// picks it up through its ContentTemplate binding.
				theme.Setters.Add(new Setter(ContentControl.ContentTemplateProperty,
					new GlyphTemplateExtension(GlyphTemplateKind.ScrollUpArrow).ProvideValue(serviceProvider)));
				theme.Setters.Add(new Setter(InputElement.FocusableProperty, false));
				theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty,
					new ThemeResourceExtension(ThemeResourceKind.ButtonForegroundBrush).ProvideValue(serviceProvider)));
				theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty,
					new ScaledThicknessExtension("0.6").ProvideValue(serviceProvider)));
				// The tooltip text is read from the localized string resources; this extension's
				// ProvideValue takes no service provider.
				theme.Setters.Add(new Setter(ToolTip.TipProperty,
					new SRExtension(SRName.UIBarGalleryScrollUpButtonText).ProvideValue()));
				// The builder runs each time the template is applied, so every button gets its own
				// border and presenter; the templated control argument is ignored and only the
				// name scope is passed on.
				theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty,
					new FuncControlTemplate((control, nameScope) => BuildScrollUpButtonTemplate(nameScope))));

				// The Not clause keeps this from matching while the pointer is over the button, so
				// the focus background and the hover style never apply together.
				var focusWithinStyle = new Style(x => x.Nesting().Class(":focus-within").Not(y => y.Class(":pointerover")).Template().OfType<Border>().Name("border"));
				focusWithinStyle.Setters.Add(new Setter(Border.BackgroundProperty,
					new ThemeResourceExtension(ThemeResourceKind.ButtonBackgroundBrushPointerOver).ProvideValue(serviceProvider)));
				theme.Children.Add(focusWithinStyle);

				var pointerOverStyle = new Style(x => x.Nesting().Class(":pointerover").Template().OfType<Border>().Name("border"));
				pointerOverStyle.Setters.Add(new Setter(Border.BackgroundProperty,
					new ThemeResourceExtension(ThemeResourceKind.ButtonBackgroundBrushPointerOver).ProvideValue(serviceProvider)));
				pointerOverStyle.Setters.Add(new Setter(Border.BorderBrushProperty,
					new ThemeResourceExtension(ThemeResourceKind.ButtonBorderBrushPointerOver).ProvideValue(serviceProvider)));
				theme.Children.Add(pointerOverStyle);

				// Or lets the pressed and flyout-open states share one set of brushes.
				var pressedStyle = new Style(x => Selectors.Or(
					x.Nesting().Class(":pressed").Template().OfType<Border>().Name("border"),
					x.Nesting().Class(":flyout-open").Template().OfType<Border>().Name("border")));
				pressedStyle.Setters.Add(new Setter(Border.BackgroundProperty,
					new ThemeResourceExtension(ThemeResourceKind.ButtonBackgroundBrushPressed).ProvideValue(serviceProvider)));
				pressedStyle.Setters.Add(new Setter(Border.BorderBrushProperty,
					new ThemeResourceExtension(ThemeResourceKind.ButtonBorderBrushPressed).ProvideValue(serviceProvider)));
				theme.Children.Add(pressedStyle);

				// Foreground is set on the border as TextElement.Foreground, so it is inherited by
				// the glyph shown inside the presenter.
				var disabledStyle = new Style(x => x.Nesting().Class(":disabled").Template().OfType<Border>().Name("border"));
				disabledStyle.Setters.Add(new Setter(TextElement.ForegroundProperty,
					new ThemeResourceExtension(ThemeResourceKind.ButtonForegroundBrushDisabled).ProvideValue(serviceProvider)));
				theme.Children.Add(disabledStyle);

				return theme;
			}

			/// <summary>
			/// Builds the visual tree of the up button that scrolls a ribbon gallery.
			/// </summary>
			public static Control BuildScrollUpButtonTemplate(INameScope nameScope) {
				var border = new Border { Name = "border" };
				// When nameScope is null, the border is only named, not registered.
				nameScope?.Register("border", border);

				// These template bindings pass the control's theme-set values to the border, while
				// the state styles set background and border brush on the border itself.
				border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
				border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
				border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
				border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
				border.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));

				var presenter = new ContentPresenter();
				border.Child = presenter;
				presenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty));
				// Both alignments are set at template priority and center the glyph inside the
				// border's padding.
				presenter.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
				presenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

				return border;
			}

		}

	}

}
