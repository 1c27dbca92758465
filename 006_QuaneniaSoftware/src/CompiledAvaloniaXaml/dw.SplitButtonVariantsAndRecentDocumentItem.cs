/*
 * Builds Avalonia control themes in code: two for BarSplitButton and one for RecentDocumentItem,
 * plus a factory for the converter that the RecentDocumentItem theme uses. Every builder takes the
 * caller's service provider and uses it to resolve theme resources, scaled values, bindings and
 * base themes at the moment the theme is built. Each call returns a new theme. Build_170 calls
 * Build_171 before anything else, because the converter it returns is stored in the theme's
 * resources and is also used by the tooltip binding. The pin button's template content is built
 * through a function pointer to Build_172.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace CompiledAvaloniaXaml
{
	public partial class dw
	{
		private partial class XamlClosure_1
		{
			/// <summary>
			/// Integer casts used only as lookup keys for ControlThemeExtension and
			/// ThemeResourceExtension; their meaning is set by those enums, not here.
			/// </summary>
			private const ControlThemeKind BarSplitButtonBaseThemeKind = (ControlThemeKind)263;
			private const ThemeResourceKind LargeSplitButtonBackgroundKind = (ThemeResourceKind)37;
			private const ThemeResourceKind LargeSplitButtonBorderBrushKind = (ThemeResourceKind)53;
			private const ThemeResourceKind PinButtonForegroundKind = (ThemeResourceKind)1;
			private const ThemeResourceKind PinButtonForegroundPointerOverKind = (ThemeResourceKind)3;
			private const ThemeResourceKind RecentDocumentBackgroundPointerOverKind = (ThemeResourceKind)82;
			private const ThemeResourceKind RecentDocumentBackgroundPressedKind = (ThemeResourceKind)84;
			private const ThemeResourceKind RecentDocumentForegroundDisabledKind = (ThemeResourceKind)5;

			/// <summary>
			/// Returns a theme that only inherits the base split-button theme and adds no setters,
			/// so controls using it look exactly like the base theme.
			/// </summary>
			public static object Build_168(IServiceProvider serviceProvider)
			{
				var theme = new ControlTheme { TargetType = typeof(BarSplitButton) };
				// The explicit cast throws InvalidCastException if the extension returns a
				// non-null value that is not a ControlTheme.
				theme.BasedOn = (ControlTheme)new ControlThemeExtension(BarSplitButtonBaseThemeKind).ProvideValue(serviceProvider);
				return theme;
			}

			/// <summary>
			/// Large variant: it starts from the same base theme as Build_168 and then overrides
			/// shape, size, padding and brushes.
			/// </summary>
			public static object Build_169(IServiceProvider serviceProvider)
			{
				var theme = new ControlTheme { TargetType = typeof(BarSplitButton) };
				theme.BasedOn = (ControlTheme)new ControlThemeExtension(BarSplitButtonBaseThemeKind).ProvideValue(serviceProvider);

				// Each scaled extension receives its string expression as written and resolves it
				// through the service provider when the theme is built.
				theme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new ScaledCornerRadiusExtension("1").ProvideValue(serviceProvider)));
				// The large size is set through the property declared on BarPopupButton, not on
				// BarSplitButton itself.
				theme.Setters.Add(new Setter(BarPopupButton.VariantSizeProperty, VariantSize.Large));
				theme.Setters.Add(new Setter(Layoutable.MinWidthProperty, new ScaledDoubleExtension("4+80").ProvideValue(serviceProvider)));
				theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new ScaledThicknessExtension("1+4").ProvideValue(serviceProvider)));
				theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ThemeResourceExtension(LargeSplitButtonBackgroundKind).ProvideValue(serviceProvider)));
				theme.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, new ThemeResourceExtension(LargeSplitButtonBorderBrushKind).ProvideValue(serviceProvider)));

				return theme;
			}

			/// <summary>
			/// Marked unsafe only because it takes the address of Build_172 for the deferred
			/// template factory.
			/// </summary>
			public static unsafe object Build_170(IServiceProvider serviceProvider)
			{
				var theme = new ControlTheme { TargetType = typeof(RecentDocumentItem) };

				// Must run before locationBinding is created. The same converter instance goes
				// into the resources under "DisplayLocationConverter" and is also assigned
				// directly as the binding's Converter.
				var displayLocationConverter = Build_171(serviceProvider);
				theme.Resources.Add("DisplayLocationConverter", displayLocationConverter);

				// The background and border start transparent, so a row shows no fill until the
				// active or pressed styles below paint the template's "border".
				theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(Colors.Transparent)));
				theme.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(Colors.Transparent)));
				theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0, 0, 0, 0)));
				theme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(5, 5, 5, 5)));

				// Ancestor level 0 selects the nearest RecentDocumentControl above the item, so
				// every item in that control shares its OpenCommand.
				var openCommandBinding = new CompiledBindingExtension(new CompiledBindingPathBuilder()
					.Ancestor(typeof(RecentDocumentControl), 0)
					.Property(RecentDocumentControl.OpenCommandProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
					.Build());
				theme.Setters.Add(new Setter(Button.CommandProperty, openCommandBinding.ProvideValue(serviceProvider)));

				var selfBinding = new CompiledBindingExtension(new CompiledBindingPathBuilder()
					.Self()
					.Build());
				// The item passes itself as the command parameter, so the shared command receives
				// the item that was clicked.
				theme.Setters.Add(new Setter(Button.CommandParameterProperty, selfBinding.ProvideValue(serviceProvider)));

				var keyTipTextBinding = new CompiledBindingExtension(new CompiledBindingPathBuilder()
					.Ancestor(typeof(RecentDocumentControl), 0)
					.Property(RecentDocumentControl.KeyTipTextProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
					.Build());
				theme.Setters.Add(new Setter(KeyTipService.KeyTipTextProperty, keyTipTextBinding.ProvideValue(serviceProvider)));

				// The tooltip shows the item's Location passed through the converter with the
				// string parameter "True"; how that parameter is read is up to the converter.
				var locationBinding = new CompiledBindingExtension(new CompiledBindingPathBuilder()
					.Self()
					.Property(RecentDocumentItem.LocationProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
					.Build())
				{
					Converter = (IValueConverter)displayLocationConverter,
					ConverterParameter = "True",
				};
				theme.Setters.Add(new Setter(ToolTip.TipProperty, locationBinding.ProvideValue(serviceProvider)));
				theme.Setters.Add(new Setter(ToolTip.PlacementProperty, PlacementMode.Pointer));

				// A nested theme given to the item through PinButtonThemeProperty, not applied to
				// every Button. Opacity 0 hides the pin button until a style below sets it to 1,
				// and IsTabStop false keeps it out of keyboard tab order.
				var pinButtonTheme = new ControlTheme { TargetType = typeof(Button) };
				pinButtonTheme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(Colors.Transparent)));
				pinButtonTheme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0, 0, 0, 0)));
				pinButtonTheme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new ThemeResourceExtension(PinButtonForegroundKind).ProvideValue(serviceProvider)));
				pinButtonTheme.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 0, 0)));
				pinButtonTheme.Setters.Add(new Setter(Visual.OpacityProperty, 0d));
				pinButtonTheme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(7, 7, 7, 7)));
				pinButtonTheme.Setters.Add(new Setter(InputElement.IsTabStopProperty, false));
				// The template content is deferred: Build_172 runs each time the template is
				// instantiated, using the service provider captured here.
				pinButtonTheme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
				{
					TargetType = typeof(Button),
					Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_172, serviceProvider),
				}));

				var pinButtonPointerOverStyle = new Style(x => x.Nesting().Class(":pointerover"));
				pinButtonPointerOverStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new ThemeResourceExtension(PinButtonForegroundPointerOverKind).ProvideValue(serviceProvider)));
				pinButtonTheme.Children.Add(pinButtonPointerOverStyle);

				theme.Setters.Add(new Setter(RecentDocumentItem.PinButtonThemeProperty, pinButtonTheme));

				// Matches while the item has keyboard focus inside it or the pointer is over it.
				// Both cases highlight the template part named "border" and reveal the part named
				// "pinButton". The template must keep these names and types, or the selectors
				// match nothing.
				var activeStyle = new Style(x => Selectors.Or(
					x.Nesting().Class(":focus-within"),
					x.Nesting().Class(":pointerover")));

				var activeBorderStyle = new Style(x => x.Nesting().Template().OfType(typeof(Border)).Name("border"));
				activeBorderStyle.Setters.Add(new Setter(Border.BackgroundProperty, new ThemeResourceExtension(RecentDocumentBackgroundPointerOverKind).ProvideValue(serviceProvider)));
				activeStyle.Children.Add(activeBorderStyle);

				var activePinButtonStyle = new Style(x => x.Nesting().Template().OfType(typeof(Button)).Name("pinButton"));
				activePinButtonStyle.Setters.Add(new Setter(Visual.OpacityProperty, 1d));
				activeStyle.Children.Add(activePinButtonStyle);

				theme.Children.Add(activeStyle);

				// Keeps the pin button fully visible on pinned items even when the item is neither
				// focused nor hovered.
				var pinnedStyle = new Style(x => x.Nesting().PropertyEquals(RecentDocumentItem.IsPinnedProperty, true).Template().OfType(typeof(Button)).Name("pinButton"));
				pinnedStyle.Setters.Add(new Setter(Visual.OpacityProperty, 1d));
				theme.Children.Add(pinnedStyle);

				// Added after activeStyle, so when a pressed item is also hovered, this later
				// style's Background takes precedence over the hover background.
				var pressedStyle = new Style(x => x.Nesting().Class(":pressed").Template().OfType(typeof(Border)).Name("border"));
				pressedStyle.Setters.Add(new Setter(Border.BackgroundProperty, new ThemeResourceExtension(RecentDocumentBackgroundPressedKind).ProvideValue(serviceProvider)));
				theme.Children.Add(pressedStyle);

				// Only the foreground changes when disabled; the background keeps whatever the
				// other styles set.
				var disabledStyle = new Style(x => x.Nesting().Class(":disabled"));
				disabledStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new ThemeResourceExtension(RecentDocumentForegroundDisabledKind).ProvideValue(serviceProvider)));
				theme.Children.Add(disabledStyle);

				return theme;
			}

			/// <summary>
			/// Returns a new converter on every call; Build_170 calls it once per theme it builds.
			/// </summary>
			public static object Build_171(IServiceProvider serviceProvider)
			{
				return new RecentDocumentDisplayLocationConverter();
			}
		}
	}
}
