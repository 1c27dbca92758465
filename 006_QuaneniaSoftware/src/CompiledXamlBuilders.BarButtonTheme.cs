/*
 * Builds, in code, the Avalonia control theme for BarButton. It sets base border, corner and
 * padding values from theme resources, and binds the screen tip header one-way to the button's own
 * Title. It installs a template whose content comes from BuildTemplate, then adds nested styles
 * keyed on pseudo-classes. Those styles restyle named template parts: image, label, contentPanel,
 * layoutTransform and checkedBorder. Each nested selector matches a part by both type and name, so
 * BuildTemplate must produce parts with exactly those names and types, or the matching setters
 * simply never apply.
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
using Avalonia.Media;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;

public partial class CompiledXamlBuilders {

    private partial class BarMenuBuilders {

        /// <summary>
        /// Every markup extension below is evaluated through ProvideValue with this same
        /// serviceProvider, and the template lambda captures it too.
        /// </summary>
        public static object BuildBarButtonTheme(IServiceProvider serviceProvider) {
            var theme = new ControlTheme(typeof(BarButton));

            theme.Add(new Setter(TemplatedControl.BorderThicknessProperty,
                new ThemeResourceExtension(ThemeResourceKind.ControlBorderThickness).ProvideValue(serviceProvider)));
            theme.Add(new Setter(TemplatedControl.CornerRadiusProperty,
                new ThemeResourceExtension(ThemeResourceKind.ControlCornerRadius).ProvideValue(serviceProvider)));
            // The minimum width is a fixed 24 rather than a theme resource, so it does not follow
            // the resource-driven padding or border values.
            theme.Add(new Setter(Layoutable.MinWidthProperty, 24d));
            theme.Add(new Setter(TemplatedControl.PaddingProperty,
                new ThemeResourceExtension(ThemeResourceKind.ControlPadding).ProvideValue(serviceProvider)));

            // The path starts at Self, so the binding source is the BarButton the theme is applied
            // to, not its DataContext.
            var screenTipHeaderBinding = new CompiledBindingExtension(
                new CompiledBindingPathBuilder()
                    .Self()
                    .Property(BarButton.TitleProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                    .Build());
            // One-way means changes to Title flow into ScreenTipHeader, but nothing written to
            // ScreenTipHeader is pushed back to Title.
            screenTipHeaderBinding.Mode = BindingMode.OneWay;
            theme.Add(new Setter(BarButton.ScreenTipHeaderProperty, screenTipHeaderBinding.ProvideValue(serviceProvider)));

            var template = new ControlTemplate();
            // The lambda ignores the provider it is handed and calls BuildTemplate with the
            // provider captured when the theme was built, so every templated instance uses that
            // one.
            template.Content = (Func<IServiceProvider, object>)(_ => BuildTemplate(serviceProvider));
            theme.Add(new Setter(TemplatedControl.TemplateProperty, template));

            // Simplified layout mode
            var simplifiedStyle = new Style(x => x.Nesting().Class(":layout-mode-simplified"));
            simplifiedStyle.Add(new Setter(TemplatedControl.PaddingProperty,
                new ThemeResourceExtension(ThemeResourceKind.ControlPaddingCompact).ProvideValue(serviceProvider)));
            // Template() moves the selector from the button into its template, so this reaches the
            // IconPresenter named image inside it.
            var simplifiedImageStyle = new Style(x => x.Nesting().Template().OfType(typeof(IconPresenter)).Name("image"));
            simplifiedImageStyle.Add(new Setter(Layoutable.MarginProperty,
                new ScaledThicknessExtension("0.25-3").ProvideValue(serviceProvider)));
            simplifiedImageStyle.Add(new Setter(Layoutable.WidthProperty, 24d));
            simplifiedImageStyle.Add(new Setter(Layoutable.HeightProperty, 24d));
            simplifiedStyle.Add(simplifiedImageStyle);
            theme.Add(simplifiedStyle);

            // Large variant
            var largeStyle = new Style(x => x.Nesting().Class(":variant-large"));
            var largeContentPanelStyle = new Style(x => x.Nesting().Template().OfType(typeof(Grid)).Name("contentPanel"));
            largeContentPanelStyle.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            largeStyle.Add(largeContentPanelStyle);
            var largeImageStyle = new Style(x => x.Nesting().Template().OfType(typeof(IconPresenter)).Name("image"));
            // These two setters move the image to row 0, column 1 of its containing Grid,
            // overriding the template's placement; the vertical style repeats the same values.
            largeImageStyle.Add(new Setter(Grid.RowProperty, 0));
            largeImageStyle.Add(new Setter(Grid.ColumnProperty, 1));
            largeImageStyle.Add(new Setter(Layoutable.MarginProperty,
                new ScaledThicknessExtension("0,0.75,0,0.75").ProvideValue(serviceProvider)));
            largeImageStyle.Add(new Setter(Layoutable.WidthProperty, 32d));
            largeImageStyle.Add(new Setter(Layoutable.HeightProperty, 32d));
            largeStyle.Add(largeImageStyle);
            var largeLabelStyle = new Style(x => x.Nesting().Template().OfType(typeof(TwoLineLabel)).Name("label"));
            largeLabelStyle.Add(new Setter(Layoutable.MarginProperty,
                new ScaledThicknessExtension("0.5,0,0.5,0").ProvideValue(serviceProvider)));
            // In the large variant the label is allowed to use two lines.
            largeLabelStyle.Add(new Setter(TwoLineLabel.UseSingleLineProperty, false));
            largeLabelStyle.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            largeStyle.Add(largeLabelStyle);
            theme.Add(largeStyle);

            // Image only
            var imageOnlyStyle = new Style(x => x.Nesting().Class(":image-only"));
            // This sets the BarControlService.IsLabelVisible attached property on the button
            // itself instead of touching the label part directly.
            imageOnlyStyle.Add(new Setter(BarControlService.IsLabelVisibleProperty, false));
            theme.Add(imageOnlyStyle);

            // Label only
            var labelOnlyStyle = new Style(x => x.Nesting().Class(":label-only"));
            var labelOnlyImageStyle = new Style(x => x.Nesting().Template().OfType(typeof(IconPresenter)).Name("image"));
            // With the image hidden, the label's margin is zeroed below so no spacing is left
            // where the image would sit.
            labelOnlyImageStyle.Add(new Setter(Visual.IsVisibleProperty, false));
            labelOnlyStyle.Add(labelOnlyImageStyle);
            var labelOnlyLabelStyle = new Style(x => x.Nesting().Template().OfType(typeof(TwoLineLabel)).Name("label"));
            labelOnlyLabelStyle.Add(new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 0, 0)));
            labelOnlyStyle.Add(labelOnlyLabelStyle);
            theme.Add(labelOnlyStyle);

            // Checked
            var checkedStyle = new Style(x => x.Nesting().Class(":checked").Template().OfType(typeof(Border)).Name("checkedBorder"));
            checkedStyle.Add(new Setter(Visual.IsVisibleProperty, true));
            theme.Add(checkedStyle);

            // Vertical orientation
            var verticalStyle = new Style(x => x.Nesting().Class(":layout-orientation-vertical"));
            var verticalContentPanelStyle = new Style(x => x.Nesting().Template().OfType(typeof(Grid)).Name("contentPanel"));
            verticalContentPanelStyle.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            verticalStyle.Add(verticalContentPanelStyle);
            var verticalImageStyle = new Style(x => x.Nesting().Template().OfType(typeof(IconPresenter)).Name("image"));
            verticalImageStyle.Add(new Setter(Grid.RowProperty, 0));
            verticalImageStyle.Add(new Setter(Grid.ColumnProperty, 1));
            verticalStyle.Add(verticalImageStyle);
            var verticalLayoutTransformStyle = new Style(x => x.Nesting().Template().OfType(typeof(LayoutTransformControl)).Name("layoutTransform"));
            verticalLayoutTransformStyle.Add(new Setter(Layoutable.MarginProperty,
                new ScaledThicknessExtension("0,0.5+2,0,0").ProvideValue(serviceProvider)));
            verticalLayoutTransformStyle.Add(new Setter(LayoutTransformControl.LayoutTransformProperty,
                new TransformConverter().ConvertFrom(null, CultureInfo.InvariantCulture, "rotate(90deg)")));
            verticalStyle.Add(verticalLayoutTransformStyle);
            var verticalLabelStyle = new Style(x => x.Nesting().Template().OfType(typeof(TwoLineLabel)).Name("label"));
            verticalLabelStyle.Add(new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 0, 0)));
            verticalStyle.Add(verticalLabelStyle);
            theme.Add(verticalStyle);

            // The returned ControlTheme targets BarButton.
            return theme;
        }
    }
}
