/*
 * Builds in code the visual tree of a bar button's control template: a root Panel holding a main
 * Border, which wraps a Grid with an icon and a label, plus a second Border layered over it for
 * the checked state. Each element is started with BeginInit, attached to its parent, pushed onto
 * the context's parent stack, named and registered where it has a name, set up, then popped and
 * finished with EndInit, so pushes and pops must stay paired and nested. Properties that follow
 * the templated control go through BindToTemplate. Values produced by markup extensions go through
 * SetDynamicValue.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace CompiledAvaloniaXaml {
    public partial class CompiledXamlBuilders {
        private partial class BarMenuBuilders {
            /// <summary>
            /// Returns the finished root Panel. The context made from serviceProvider carries the
            /// parent stack, the name scope and the target property that the markup extensions
            /// below read.
            /// </summary>
            public static object BuildTemplate(IServiceProvider serviceProvider)
            {
                var context = CreateContext(serviceProvider);
                var root = new Panel();
                context.IntermediateRoot = root;
                ((ISupportInitialize)root).BeginInit();
                context.PushParent(root);

                // Main border
                var border = new Border();
                ((ISupportInitialize)border).BeginInit();
                root.Children.Add(border);
                context.PushParent(border);
                border.Name = "border";
                // Registering the name is what lets the ElementName binding on checkedBorder find
                // this element later, so this must happen before that binding is built.
                context.AvaloniaNameScope.Register("border", border);
                // These five bindings make the main border take its background, brush, thickness,
                // corners and padding from the templated control.
                BindToTemplate(border, Border.BackgroundProperty, TemplatedControl.BackgroundProperty);
                BindToTemplate(border, Border.BorderBrushProperty, TemplatedControl.BorderBrushProperty);
                BindToTemplate(border, Border.BorderThicknessProperty, TemplatedControl.BorderThicknessProperty);
                BindToTemplate(border, Border.CornerRadiusProperty, TemplatedControl.CornerRadiusProperty);
                BindToTemplate(border, Decorator.PaddingProperty, TemplatedControl.PaddingProperty);

                // Content panel
                var contentPanel = new Grid();
                ((ISupportInitialize)contentPanel).BeginInit();
                border.Child = contentPanel;
                context.PushParent(contentPanel);
                contentPanel.Name = "contentPanel";
                context.AvaloniaNameScope.Register("contentPanel", contentPanel);
                // Row 0 and column 0 size to content, and row 1 and column 1 take the rest. Both
                // children below sit in row 1, so in this template the auto row holds nothing.
                contentPanel.RowDefinitions = new RowDefinitions {
                    new RowDefinition(new GridLength(0d, GridUnitType.Auto)),
                    new RowDefinition(new GridLength(1d, GridUnitType.Star))
                };
                contentPanel.ColumnDefinitions = new ColumnDefinitions {
                    new ColumnDefinition(new GridLength(0d, GridUnitType.Auto)),
                    new ColumnDefinition(new GridLength(1d, GridUnitType.Star))
                };

                // Icon
                var image = new IconPresenter();
                ((ISupportInitialize)image).BeginInit();
                contentPanel.Children.Add(image);
                context.PushParent(image);
                image.Name = "image";
                context.AvaloniaNameScope.Register("image", image);
                image.SetValue(Grid.RowProperty, 1);
                // The target property is set only around ProvideValue so the extension sees which
                // property it serves, and it is cleared afterwards so no later call sees a stale
                // target.
                context.ProvideTargetProperty = Layoutable.MarginProperty;
                // The extension may return a plain value or a binding, which is why
                // SetDynamicValue applies it instead of SetValue.
                object imageMargin = new ScaledThicknessExtension("0.25").ProvideValue(context);
                context.ProvideTargetProperty = null;
                SetDynamicValue(image, Layoutable.MarginProperty, imageMargin);
                // The icon is boxed at 16 by 16 and centred in the auto-sized first column.
                image.SetValue(Layoutable.WidthProperty, 16d);
                image.SetValue(Layoutable.HeightProperty, 16d);
                image.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                image.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center);
                BindToTemplate(image, IconPresenter.IconSourceProperty, BarButton.IconResolvedProperty);

                // This style is scoped to the presenter. Uniform stretch with DownOnly lets a
                // larger image shrink to fit the 16 by 16 box while keeping its proportions, but
                // never enlarges a smaller one.
                var imageStyle = new Style { Selector = Selectors.Is(null, typeof(global::Avalonia.Controls.Image)) };
                imageStyle.Add(new Setter(global::Avalonia.Controls.Image.StretchProperty, Stretch.Uniform));
                imageStyle.Add(new Setter(global::Avalonia.Controls.Image.StretchDirectionProperty, StretchDirection.DownOnly));
                image.Styles.Add(imageStyle);

                // A DynamicImage inside the presenter gets a disabled opacity of 0.4.
                var dynamicImageStyle = new Style { Selector = Selectors.Is(null, typeof(DynamicImage)) };
                dynamicImageStyle.Add(new Setter(DynamicImage.DisabledOpacityProperty, 0.4d));
                image.Styles.Add(dynamicImageStyle);

                // Popping before EndInit mirrors the push, so the context's parent goes back to
                // contentPanel for the label.
                context.PopParent();
                ((ISupportInitialize)image).EndInit();

                // Label
                var layoutTransform = new LayoutTransformControl();
                ((ISupportInitialize)layoutTransform).BeginInit();
                contentPanel.Children.Add(layoutTransform);
                context.PushParent(layoutTransform);
                layoutTransform.Name = "layoutTransform";
                context.AvaloniaNameScope.Register("layoutTransform", layoutTransform);
                layoutTransform.SetValue(Grid.RowProperty, 1);
                layoutTransform.SetValue(Grid.ColumnProperty, 1);
                // The label's container is shown or hidden through the attached IsLabelVisible
                // value on the templated control.
                BindToTemplate(layoutTransform, Visual.IsVisibleProperty, BarControlService.IsLabelVisibleProperty);

                var label = new TwoLineLabel();
                ((ISupportInitialize)label).BeginInit();
                layoutTransform.Child = label;
                context.PushParent(label);
                label.Name = "label";
                context.AvaloniaNameScope.Register("label", label);
                context.ProvideTargetProperty = Layoutable.MarginProperty;
                object labelMargin = new ScaledThicknessExtension("0.5+2,0,0,0").ProvideValue(context);
                context.ProvideTargetProperty = null;
                SetDynamicValue(label, Layoutable.MarginProperty, labelMargin);
                BindToTemplate(label, TwoLineLabel.TextProperty, BarButton.LabelProperty);
                // The label is forced to one line and pinned left and vertically centred in the
                // star column.
                label.SetValue(TwoLineLabel.UseSingleLineProperty, true);
                label.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left);
                label.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center);
                context.PopParent();
                ((ISupportInitialize)label).EndInit();

                // These three pops unwind the nesting in reverse order, leaving root as the
                // current parent before checkedBorder is added.
                context.PopParent();
                ((ISupportInitialize)layoutTransform).EndInit();
                context.PopParent();
                ((ISupportInitialize)contentPanel).EndInit();
                context.PopParent();
                ((ISupportInitialize)border).EndInit();

                // Checked border
                var checkedBorder = new Border();
                ((ISupportInitialize)checkedBorder).BeginInit();
                // Added after the main border, it is drawn on top of it inside the same Panel
                // cell.
                root.Children.Add(checkedBorder);
                context.PushParent(checkedBorder);
                checkedBorder.Name = "checkedBorder";
                context.AvaloniaNameScope.Register("checkedBorder", checkedBorder);

                // The path reads BorderBrush from the element named border, so the overlay uses
                // whatever brush the main border got from the templated control.
                var borderBrushBinding = new CompiledBindingExtension(
                    new CompiledBindingPathBuilder()
                        .ElementName(context.AvaloniaNameScope, "border")
                        .Property(Border.BorderBrushProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                        .Build());
                context.ProvideTargetProperty = Border.BorderBrushProperty;
                var borderBrush = borderBrushBinding.ProvideValue(context);
                context.ProvideTargetProperty = null;
                // The extension's result is cast to BindingBase and bound, rather than passed
                // through SetDynamicValue.
                checkedBorder.Bind(Border.BorderBrushProperty, (BindingBase)borderBrush);

                context.ProvideTargetProperty = Border.BorderThicknessProperty;
                // The overlay's thickness comes from the theme resource for checked bar borders
                // instead of the control's own BorderThickness.
                object checkedThickness = new ThemeResourceExtension(ThemeResourceKind.BarCheckedBorderThickness).ProvideValue(context);
                context.ProvideTargetProperty = null;
                SetDynamicValue(checkedBorder, Border.BorderThicknessProperty, checkedThickness);

                // Sharing the control's corner radius keeps the overlay's outline on the main
                // border's shape.
                BindToTemplate(checkedBorder, Border.CornerRadiusProperty, TemplatedControl.CornerRadiusProperty);
                // The overlay starts hidden.
                checkedBorder.SetValue(Visual.IsVisibleProperty, false);
                context.PopParent();
                ((ISupportInitialize)checkedBorder).EndInit();

                context.PopParent();
                ((ISupportInitialize)root).EndInit();
                // Root is popped last, which empties what this method pushed, before the tree is
                // returned.
                return root;
            }

            /// <summary>
            /// Wraps a TemplateBinding to the templated parent's property and binds the target to
            /// it, so the target follows that property as it changes.
            /// </summary>
            private static void BindToTemplate(AvaloniaObject target, AvaloniaProperty property, AvaloniaProperty templateProperty)
            {
                target.Bind(property, new TemplateBinding(templateProperty).ProvideValue());
            }

            private static void SetDynamicValue(AvaloniaObject target, AvaloniaProperty property, object value)
            {
                // A binding result is attached with Bind so it keeps updating, and any other
                // result is stored once with SetValue.
                if (value is BindingBase binding)
                    target.Bind(property, binding);
                else
                    target.SetValue(property, value);
            }
        }
    }
}
