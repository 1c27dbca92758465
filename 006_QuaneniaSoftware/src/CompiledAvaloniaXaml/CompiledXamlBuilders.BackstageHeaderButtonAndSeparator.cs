/*
 * Builds Avalonia control themes and templates in code for a ribbon backstage header button and a
 * header separator. The button theme sets default brushes, padding and a screen-tip binding, and
 * installs a template factory that gives each templated control its own name scope before calling
 * the template builder. The template stacks a bordered icon-and-label grid with a thin selection
 * bar that starts hidden. A nested pointer-over style in the theme shows that bar by its
 * PART_SelectionElement name, so the template name and the selector must stay in step. The
 * separator theme draws a one-unit-high rectangle filled with the control's Background.
 */
using System;
using System.ComponentModel.Design;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using BarControlService = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarControlService;
using DynamicImage = QuaneniaSoftware.UI.Avalonia.Controls.DynamicImage;
using IconPresenter = QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IconPresenter;
using RibbonBackstageHeaderButton = QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstageHeaderButton;
using RibbonBackstageHeaderSeparator = QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstageHeaderSeparator;
using ScaledThicknessExtension = QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension;
using ThemeResourceExtension = QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension;
using ThemeResourceKind = QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind;

namespace CompiledAvaloniaXaml
{
    public partial class CompiledXamlBuilders
    {
        private partial class BarMenuBuilders
        {
            // QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstageHeaderButton
            public static object BuildBackstageHeaderButtonTheme(IServiceProvider serviceProvider)
            {
                // Every setter value is resolved through serviceProvider once, when the theme is
                // built, rather than each time a control is styled.
                var theme = new ControlTheme();
                theme.TargetType = typeof(RibbonBackstageHeaderButton);
                theme.Add(new Setter() { Property = TemplatedControl.BackgroundProperty, Value = new ImmutableSolidColorBrush(16777215) });
                // The selection bar's fill is bound to BorderBrush in the template, so this
                // resource also colours that bar.
                theme.Add(new Setter() { Property = TemplatedControl.BorderBrushProperty, Value = new ThemeResourceExtension(ThemeResourceKind.BackstageHeaderActions_Border_Brush).ProvideValue(serviceProvider) });
                theme.Add(new Setter() { Property = BarControlService.IsLabelVisibleProperty, Value = true });
                theme.Add(new Setter() { Property = TemplatedControl.ForegroundProperty, Value = new ThemeResourceExtension(ThemeResourceKind.ControlForegroundBrush).ProvideValue(serviceProvider) });
                theme.Add(new Setter() { Property = TemplatedControl.PaddingProperty, Value = new ScaledThicknessExtension("1+12,1+6").ProvideValue(serviceProvider) });

                // Self-relative path to Title, one-way, so ScreenTipHeader follows the button's
                // own Title and edits to the tip never flow back.
                var screenTipHeaderBinding = new CompiledBindingExtension(new CompiledBindingPathBuilder().Self().Property(RibbonBackstageHeaderButton.TitleProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).Build()) { Mode = BindingMode.OneWay };
                theme.Add(new Setter() { Property = RibbonBackstageHeaderButton.ScreenTipHeaderProperty, Value = (object)screenTipHeaderBinding.ProvideValue(serviceProvider) });

                theme.Add(new Setter()
                {
                    Property = TemplatedControl.TemplateProperty,
                    Value = new FuncControlTemplate((templatedParent, nameScope) =>
                    {
                        // The container falls back to the theme's provider for every other service
                        // and adds the name scope of this one templated instance, so each button
                        // registers its template parts in its own scope.
                        var templateServices = new ServiceContainer(serviceProvider);
                        templateServices.AddService(typeof(INameScope), nameScope);
                        return (Control)BuildBackstageHeaderButtonTemplate(templateServices);
                    })
                });

                var pointerOverStyle = new Style();
                // The nesting selector matches the themed control itself, and these setters apply
                // only while it has the :pointerover pseudo-class.
                pointerOverStyle.Selector = Selectors.Class(Selectors.Nesting(null), ":pointerover");
                pointerOverStyle.Add(new Setter() { Property = TemplatedControl.ForegroundProperty, Value = new ThemeResourceExtension(ThemeResourceKind.ControlForegroundBrushPointerOver).ProvideValue(serviceProvider) });
                var selectionElementStyle = new Style();
                // Reaches into the control's template for the Border named PART_SelectionElement,
                // which the template creates hidden, and shows it on hover.
                selectionElementStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(Border)), "PART_SelectionElement");
                selectionElementStyle.Add(new Setter() { Property = Visual.IsVisibleProperty, Value = true });
                pointerOverStyle.Add(selectionElementStyle);
                theme.Add(pointerOverStyle);

                var disabledStyle = new Style();
                disabledStyle.Selector = Selectors.Class(Selectors.Nesting(null), ":disabled");
                disabledStyle.Add(new Setter() { Property = TemplatedControl.ForegroundProperty, Value = new ThemeResourceExtension(ThemeResourceKind.ControlForegroundBrushDisabled).ProvideValue(serviceProvider) });
                theme.Add(disabledStyle);

                return theme;
            }

            public static object BuildBackstageHeaderButtonTemplate(IServiceProvider serviceProvider)
            {
                // The name scope is null when no provider or INameScope is given; the Register
                // calls below are then skipped, but the Name values are still set.
                var nameScope = serviceProvider?.GetService(typeof(INameScope)) as INameScope;
                // The root grid has one cell, so the outer border and the selection bar overlap,
                // with the bar drawn on top.
                var root = new Grid();

                var outerBorder = new Border();
                root.Children.Add(outerBorder);
                outerBorder.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                outerBorder.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                outerBorder.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());

                // The inner border has a BorderThickness but no brush, so it only insets the
                // content by the border width plus Padding.
                var innerBorder = new Border();
                outerBorder.Child = innerBorder;
                innerBorder.Name = "innerBorder";
                nameScope?.Register("innerBorder", innerBorder);
                innerBorder.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                innerBorder.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

                var contentGrid = new Grid();
                innerBorder.Child = contentGrid;
                var iconColumn = new ColumnDefinition();
                // The icon column takes its content's width, and the star column gives the label
                // all remaining width.
                iconColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0.0, GridUnitType.Auto), BindingPriority.Template);
                contentGrid.ColumnDefinitions.Add(iconColumn);
                var labelColumn = new ColumnDefinition();
                labelColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(1.0, GridUnitType.Star), BindingPriority.Template);
                contentGrid.ColumnDefinitions.Add(labelColumn);

                // With no Grid.Column set, the icon stays in column 0.
                var image = new IconPresenter();
                contentGrid.Children.Add(image);
                image.Name = "image";
                nameScope?.Register("image", image);
                // The 16×16 icon has 2 units on its left and 7 on its right, before the label.
                image.SetValue(Layoutable.MarginProperty, new Thickness(2.0, 0.0, 7.0, 0.0), BindingPriority.Template);
                image.SetValue(Layoutable.WidthProperty, 16.0, BindingPriority.Template);
                image.SetValue(Layoutable.HeightProperty, 16.0, BindingPriority.Template);
                image.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                image.Bind(IconPresenter.IconProperty, new TemplateBinding(RibbonBackstageHeaderButton.SmallIconProperty).ProvideValue());
                // These styles live on the presenter, so they reach only images inside it: Uniform
                // with DownOnly scales larger images down to fit 16×16 but never enlarges smaller
                // ones.
                var imageStyle = new Style();
                imageStyle.Selector = Selectors.Is<Image>(null);
                imageStyle.Add(new Setter() { Property = Image.StretchProperty, Value = Stretch.Uniform });
                imageStyle.Add(new Setter() { Property = Image.StretchDirectionProperty, Value = StretchDirection.DownOnly });
                image.Styles.Add(imageStyle);
                var dynamicImageStyle = new Style();
                dynamicImageStyle.Selector = Selectors.Is<DynamicImage>(null);
                // Icons shown as DynamicImage get a disabled opacity of 0.4.
                dynamicImageStyle.Add(new Setter() { Property = DynamicImage.DisabledOpacityProperty, Value = 0.4 });
                image.Styles.Add(dynamicImageStyle);

                var label = new TextBlock();
                contentGrid.Children.Add(label);
                label.Name = "label";
                nameScope?.Register("label", label);
                label.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                label.Bind(TextBlock.TextProperty, new TemplateBinding(RibbonBackstageHeaderButton.LabelProperty).ProvideValue());
                // Wrapping lets a long label break onto further lines inside the star column
                // instead of widening the button.
                label.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
                label.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

                // Must keep the PART_SelectionElement name, as the theme's pointer-over style
                // selects it by that name and type.
                var selectionElement = new Border();
                root.Children.Add(selectionElement);
                selectionElement.Name = "PART_SelectionElement";
                nameScope?.Register("PART_SelectionElement", selectionElement);
                // Left-aligned and 2 units wide with margins, this gives a short vertical bar 4
                // units shorter than the button at top and bottom.
                selectionElement.SetValue(Layoutable.MarginProperty, new Thickness(2.0, 4.0, 2.0, 4.0), BindingPriority.Template);
                selectionElement.SetValue(Layoutable.WidthProperty, 2.0, BindingPriority.Template);
                // The bar's fill follows the control's BorderBrush, not its Background.
                selectionElement.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                var cornerRadius = new ThemeResourceExtension(ThemeResourceKind.CornerRadius_Medium).ProvideValue(serviceProvider);
                // The theme resource may yield either a binding or a ready CornerRadius; anything
                // else leaves the bar's corner radius at its default.
                if (cornerRadius is IBinding cornerRadiusBinding)
                    selectionElement.Bind(Border.CornerRadiusProperty, cornerRadiusBinding);
                else if (cornerRadius is CornerRadius cornerRadiusValue)
                    selectionElement.SetValue(Border.CornerRadiusProperty, cornerRadiusValue, BindingPriority.Template);
                selectionElement.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left, BindingPriority.Template);
                // Hidden at template priority; the theme's pointer-over style sets it to true
                // while the pointer is over the button.
                selectionElement.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                return root;
            }

            // QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstageHeaderSeparator
            public static object BuildBackstageHeaderSeparatorTheme(IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme();
                theme.TargetType = typeof(RibbonBackstageHeaderSeparator);
                // The separator's colour comes from Background, which the template rectangle fills
                // with.
                theme.Add(new Setter() { Property = TemplatedControl.BackgroundProperty, Value = new ThemeResourceExtension(ThemeResourceKind.SeparatorBrush).ProvideValue(serviceProvider) });
                // A fixed height of 1 makes the separator a single thin line, whatever its
                // content.
                theme.Add(new Setter() { Property = Layoutable.HeightProperty, Value = 1.0 });
                theme.Add(new Setter() { Property = Layoutable.MarginProperty, Value = new ScaledThicknessExtension("1+10,1+4").ProvideValue(serviceProvider) });
                // Each templated separator gets a new rectangle; this template registers no named
                // parts.
                theme.Add(new Setter() { Property = TemplatedControl.TemplateProperty, Value = new FuncControlTemplate((templatedParent, nameScope) => (Control)BuildSeparatorTemplateRectangle(serviceProvider)) });
                return theme;
            }

            public static object BuildSeparatorTemplateRectangle(IServiceProvider serviceProvider)
            {
                var rectangle = new Rectangle();
                // The fill is template-bound, so changing the separator's Background restyles the
                // line.
                rectangle.Bind(Shape.FillProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                return rectangle;
            }
        }
    }
}
