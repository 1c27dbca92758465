/*
 * Builds two control themes for bar controls from an IServiceProvider, one for BarMenuItem and one
 * for BarPopupButton. Each method creates a context from the provider and starts a ControlTheme
 * based on another theme looked up by kind. It then adds setters whose values come from markup
 * extensions evaluated against that same context. The BarPopupButton theme also supplies a control
 * template whose tree BuildPopupTemplate builds later. It then adds nested styles keyed on
 * pseudo-classes that resize, move or hide the template's named parts.
 */
using System;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace CompiledAvaloniaXaml
{
	public partial class CompiledXamlBuilders
	{
		private partial class BarMenuBuilders
		{
			/// <summary>
			/// Builds the theme for <see cref="BarMenuItem"/>.
			/// </summary>
			public static object BuildBarMenuItemTheme2(IServiceProvider serviceProvider)
			{
				// The one context is passed to every ProvideValue call below, so the base theme,
				// the binding and any resources all resolve through the provider given to this
				// method.
				var context = CreateContext(serviceProvider);
				// BasedOn pulls in the Regular kind's theme, and the setters added here are
				// layered on top of it.
				var themeResource = new ControlTheme
				{
					TargetType = typeof(BarMenuItem),
					BasedOn = (ControlTheme)new ControlThemeExtension(ControlThemeKind.Regular).ProvideValue(context),
				};

				// The path starts at Self, so the binding reads Label from the BarMenuItem being
				// styled rather than from its DataContext.
				var labelBinding = new CompiledBindingExtension
				{
					Path = new CompiledBindingPathBuilder().Self().Property(BarMenuItem.LabelProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).Build(),
					Mode = BindingMode.OneWay,
				};
				// OneWay means a change to Label updates the header, while writes to Header never
				// flow back into Label.
				themeResource.Add(new Setter(HeaderedSelectingItemsControl.HeaderProperty, labelBinding.ProvideValue(context)));

				return themeResource;
			}

			/// <summary>
			/// Builds the theme for <see cref="BarPopupButton"/>.
			/// </summary>
			public static unsafe object BuildBarPopupButtonTheme(IServiceProvider serviceProvider)
			{
				var context = CreateContext(serviceProvider);
				var themeResource = new ControlTheme
				{
					TargetType = typeof(BarPopupButton),
					BasedOn = (ControlTheme)new ControlThemeExtension(ControlThemeKind.ThinBarChild).ProvideValue(context),
				};

				// The popup indicator template is resolved once, when this theme is built, and
				// becomes the setter value for every button the theme styles.
				themeResource.Add(new Setter(BarPopupButtonBase.PopupIndicatorTemplateProperty, new GlyphTemplateExtension(GlyphTemplateKind.PopupIndicator).ProvideValue(context)));

				// Binds the button's own Title one-way, so the screen tip header follows the
				// title.
				var titleBinding = new CompiledBindingExtension(new CompiledBindingPathBuilder().Self().Property(BarPopupButton.TitleProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).Build())
				{
					Mode = BindingMode.OneWay,
				};
				themeResource.Add(new Setter(BarPopupButton.ScreenTipHeaderProperty, titleBinding.ProvideValue(context)));

				// The template content is not built here: the deferred factory keeps a pointer to
				// BuildPopupTemplate plus this context and calls it when a button applies the
				// template. Taking that function pointer is why the method is marked unsafe.
				themeResource.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
				{
					Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((IntPtr)(delegate*<IServiceProvider, object>)&BuildPopupTemplate, context),
				}));

				// Simplified layout mode
				var simplifiedStyle = new Style(x => x.Nesting().Class(":layout-mode-simplified"));
				// Under :layout-mode-simplified the padding comes from a theme resource instead of
				// the base theme.
				simplifiedStyle.Add(new Setter(TemplatedControl.PaddingProperty, new ThemeResourceExtension(ThemeResourceKind.BarPopupButtonSimplifiedPadding).ProvideValue(context)));
				// Template() makes the selector reach into the applied template and match only the
				// IconPresenter named image; the setters take effect only if the template has such
				// a part.
				var simplifiedImageStyle = new Style(x => x.Nesting().Template().OfType<IconPresenter>().Name("image"));
				simplifiedImageStyle.Add(new Setter(Layoutable.MarginProperty, new ScaledThicknessExtension("0.25-3").ProvideValue(context)));
				// The icon is fixed at 24 by 24 in simplified mode, against 32 by 32 in the large
				// variant below.
				simplifiedImageStyle.Add(new Setter(Layoutable.WidthProperty, 24.0));
				simplifiedImageStyle.Add(new Setter(Layoutable.HeightProperty, 24.0));
				simplifiedStyle.Add(simplifiedImageStyle);
				themeResource.Add(simplifiedStyle);

				// Large variant
				var largeStyle = new Style(x => x.Nesting().Class(":variant-large"));
				// Centers contentPanel horizontally in the large variant, as the vertical
				// orientation does too.
				var largeContentPanelStyle = new Style(x => x.Nesting().Template().OfType<Grid>().Name("contentPanel"));
				largeContentPanelStyle.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
				largeStyle.Add(largeContentPanelStyle);
				var largeImageStyle = new Style(x => x.Nesting().Template().OfType<IconPresenter>().Name("image"));
				// Places the icon in row 0, column 1 of contentPanel.
				largeImageStyle.Add(new Setter(Grid.RowProperty, 0));
				largeImageStyle.Add(new Setter(Grid.ColumnProperty, 1));
				largeImageStyle.Add(new Setter(Layoutable.MarginProperty, new ScaledThicknessExtension("0,0.75,0,0.75").ProvideValue(context)));
				largeImageStyle.Add(new Setter(Layoutable.WidthProperty, 32.0));
				largeImageStyle.Add(new Setter(Layoutable.HeightProperty, 32.0));
				largeStyle.Add(largeImageStyle);
				var largeLabelStyle = new Style(x => x.Nesting().Template().OfType<TwoLineLabel>().Name("label"));
				largeLabelStyle.Add(new Setter(Layoutable.MarginProperty, new ScaledThicknessExtension("0.5,0,0.5,0").ProvideValue(context)));
				// In the large variant the main label is set to two-line mode with HasPopup, while
				// the separate popupLabel part is hidden below.
				largeLabelStyle.Add(new Setter(TwoLineLabel.HasPopupProperty, true));
				largeLabelStyle.Add(new Setter(TwoLineLabel.UseSingleLineProperty, false));
				largeLabelStyle.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
				largeStyle.Add(largeLabelStyle);
				var largePopupLabelStyle = new Style(x => x.Nesting().Template().OfType<TwoLineLabel>().Name("popupLabel"));
				largePopupLabelStyle.Add(new Setter(Visual.IsVisibleProperty, false));
				largeStyle.Add(largePopupLabelStyle);
				themeResource.Add(largeStyle);

				// Image only
				var imageOnlyStyle = new Style(x => x.Nesting().Class(":image-only"));
				// Unlike the other states, this sets the attached IsLabelVisible on the button
				// itself rather than styling a template part.
				imageOnlyStyle.Add(new Setter(BarControlService.IsLabelVisibleProperty, false));
				themeResource.Add(imageOnlyStyle);

				// Label only
				var labelOnlyStyle = new Style(x => x.Nesting().Class(":label-only"));
				var labelOnlyImageStyle = new Style(x => x.Nesting().Template().OfType<IconPresenter>().Name("image"));
				labelOnlyImageStyle.Add(new Setter(Visual.IsVisibleProperty, false));
				labelOnlyStyle.Add(labelOnlyImageStyle);
				var labelOnlyLabelStyle = new Style(x => x.Nesting().Template().OfType<TwoLineLabel>().Name("label"));
				// The label loses its margin once the icon is hidden.
				labelOnlyLabelStyle.Add(new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 0, 0)));
				labelOnlyStyle.Add(labelOnlyLabelStyle);
				themeResource.Add(labelOnlyStyle);

				// Vertical orientation
				var verticalStyle = new Style(x => x.Nesting().Class(":layout-orientation-vertical"));
				var verticalContentPanelStyle = new Style(x => x.Nesting().Template().OfType<Grid>().Name("contentPanel"));
				verticalContentPanelStyle.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
				verticalStyle.Add(verticalContentPanelStyle);
				var verticalImageStyle = new Style(x => x.Nesting().Template().OfType<IconPresenter>().Name("image"));
				verticalImageStyle.Add(new Setter(Grid.RowProperty, 0));
				verticalImageStyle.Add(new Setter(Grid.ColumnProperty, 1));
				verticalStyle.Add(verticalImageStyle);
				var verticalLayoutTransformStyle = new Style(x => x.Nesting().Template().OfType<LayoutTransformControl>().Name("layoutTransform"));
				verticalLayoutTransformStyle.Add(new Setter(Layoutable.MarginProperty, new ScaledThicknessExtension("0,0.5+2,0,0").ProvideValue(context)));
				// The transform string is parsed with the invariant culture, so the 90 degree
				// rotation of layoutTransform is read the same way under any UI culture.
				verticalLayoutTransformStyle.Add(new Setter(LayoutTransformControl.LayoutTransformProperty, (ITransform)new TransformConverter().ConvertFrom(context, CultureInfo.InvariantCulture, "rotate(90deg)")));
				verticalStyle.Add(verticalLayoutTransformStyle);
				var verticalLabelStyle = new Style(x => x.Nesting().Template().OfType<TwoLineLabel>().Name("label"));
				// In vertical orientation the label margin is cleared, since the rotated
				// layoutTransform part carries its own margin.
				verticalLabelStyle.Add(new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 0, 0)));
				verticalStyle.Add(verticalLabelStyle);
				themeResource.Add(verticalStyle);

				// The finished theme is returned as object, holding the base setters first and
				// then the five pseudo-class styles in the order they were added.
				return themeResource;
			}
		}
	}
}
