/*
 * Builds two Avalonia UI objects for an overflow button: a control template tree rooted in a
 * Border, and a ControlTheme for RibbonGroupOverflowButton. BuildBorderTemplate creates Border,
 * then a Grid, then three children. It pushes each element onto the context's parent stack while
 * that element is configured, and pops them in reverse order, so markup extensions resolved
 * through the context see the right parent. ApplyTemplateValue lets those extension results be
 * either bound or set directly. BuildOverflowButtonTheme layers setters onto a resolved base theme
 * and defers building the popup indicator until its DataTemplate is used.
 */
using Avalonia;
using Avalonia.Data;

namespace CompiledAvaloniaXaml
{
    public partial class CompiledXamlBuilders
    {
        private partial class BarMenuBuilders
        {
            /// <summary>
            /// Returns the root Border as the template result. Each PushParent has a matching
            /// PopParent and each BeginInit a matching EndInit, and inner controls finish before
            /// outer ones, so removing or reordering one unbalances the stack or the
            /// initialisation.
            /// </summary>
            public static object BuildBorderTemplate(global::System.IServiceProvider serviceProvider)
            {
                // A fresh context is created per call; its IntermediateRoot is the Border, which
                // is also the returned object.
                var context = CreateContext(serviceProvider);
                context.IntermediateRoot = new global::Avalonia.Controls.Border();
                var result = context.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)result).BeginInit();
                global::Avalonia.Controls.Border border = (global::Avalonia.Controls.Border)result;
                // The Border stays on the parent stack until the final PopParent, so every child
                // below is configured with it underneath.
                context.PushParent(border);
                border.Name = "border";
                // Registering the name puts the element in the template's name scope, where it can
                // be looked up by that exact string.
                context.AvaloniaNameScope.Register("border", border);
                // TemplateBinding ties the Border's appearance to the templated control's own
                // properties, so setting Background, BorderBrush and the rest on the button
                // reaches this Border. Padding lands on Decorator.Padding, which insets the Grid
                // child.
                border.Bind(global::Avalonia.Controls.Border.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                border.Bind(global::Avalonia.Controls.Border.BorderBrushProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                border.Bind(global::Avalonia.Controls.Border.BorderThicknessProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                border.Bind(global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
                border.Bind(global::Avalonia.Controls.Decorator.PaddingProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());

                global::Avalonia.Controls.Grid contentPanel = new global::Avalonia.Controls.Grid();
                ((global::System.ComponentModel.ISupportInitialize)contentPanel).BeginInit();
                // The Grid is the Border's single child and holds the icon, the label and the
                // hidden text.
                border.Child = contentPanel;
                context.PushParent(contentPanel);
                contentPanel.Name = "contentPanel";
                context.AvaloniaNameScope.Register("contentPanel", contentPanel);
                // Rows are Auto, Star, Auto. Nothing is placed in row 0, so it measures to zero
                // height, and row 1 takes whatever height the two Auto rows leave.
                global::Avalonia.Controls.RowDefinitions rowDefinitions = new global::Avalonia.Controls.RowDefinitions();
                rowDefinitions.Capacity = 3;
                rowDefinitions.Add(new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(0d, global::Avalonia.Controls.GridUnitType.Auto)));
                rowDefinitions.Add(new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(1d, global::Avalonia.Controls.GridUnitType.Star)));
                rowDefinitions.Add(new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(0d, global::Avalonia.Controls.GridUnitType.Auto)));
                contentPanel.RowDefinitions = rowDefinitions;
                // Columns are Auto then Star. The icon column is as wide as the icon plus its
                // margin, and the label column gets the rest; for example, 100 units of content
                // width minus a 16-unit icon and its margin.
                global::Avalonia.Controls.ColumnDefinitions columnDefinitions = new global::Avalonia.Controls.ColumnDefinitions();
                columnDefinitions.Capacity = 2;
                columnDefinitions.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0d, global::Avalonia.Controls.GridUnitType.Auto)));
                columnDefinitions.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(1d, global::Avalonia.Controls.GridUnitType.Star)));
                contentPanel.ColumnDefinitions = columnDefinitions;

                // No column is set, so the icon sits in column 0, row 1.
                global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IconPresenter image = new global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IconPresenter();
                ((global::System.ComponentModel.ISupportInitialize)image).BeginInit();
                contentPanel.Children.Add(image);
                context.PushParent(image);
                image.Name = "image";
                context.AvaloniaNameScope.Register("image", image);
                image.SetValue(global::Avalonia.Controls.Grid.RowProperty, 1, global::Avalonia.Data.BindingPriority.Template);
                var imageMarginExtension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension("0.25");
                // The target property is set just before ProvideValue so the extension knows it is
                // producing a Margin. It is cleared right after so a later extension never sees a
                // stale target.
                context.ProvideTargetProperty = global::Avalonia.Layout.Layoutable.MarginProperty;
                object imageMargin = imageMarginExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                // The extension may return a binding or a plain Thickness; ApplyTemplateValue
                // handles both.
                ApplyTemplateValue(image, global::Avalonia.Layout.Layoutable.MarginProperty, imageMargin);
                // The icon is fixed at 16 by 16, so the Auto column's width is 16 plus the
                // horizontal margin.
                image.SetValue(global::Avalonia.Layout.Layoutable.WidthProperty, 16d, global::Avalonia.Data.BindingPriority.Template);
                image.SetValue(global::Avalonia.Layout.Layoutable.HeightProperty, 16d, global::Avalonia.Data.BindingPriority.Template);
                image.SetValue(global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, global::Avalonia.Layout.HorizontalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
                image.SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
                // The icon follows the button's IconResolvedProperty. This goes through
                // ApplyTemplateValue, which binds when the value is an IBinding.
                ApplyTemplateValue(image, global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IconPresenter.ValueProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.IconResolvedProperty).ProvideValue());
                global::Avalonia.Styling.Styles imageStyles = image.Styles;
                // Styles on image.Styles apply to the presenter and to its descendants. The Is
                // selector matches Image and its subclasses, and Uniform with DownOnly lets a
                // larger image shrink to fit the 16 by 16 box but never enlarges a smaller one.
                global::Avalonia.Styling.Style imageStyle = new global::Avalonia.Styling.Style {Selector = global::Avalonia.Styling.Selectors.Is(null, typeof(global::Avalonia.Controls.Image))};
                ((global::Avalonia.Styling.StyleBase)imageStyle).Add(new global::Avalonia.Styling.Setter {Property = global::Avalonia.Controls.Image.StretchProperty, Value = global::Avalonia.Media.Stretch.Uniform});
                ((global::Avalonia.Styling.StyleBase)imageStyle).Add(new global::Avalonia.Styling.Setter {Property = global::Avalonia.Controls.Image.StretchDirectionProperty, Value = global::Avalonia.Media.StretchDirection.DownOnly});
                imageStyles.Add(imageStyle);
                // This is the same Styles collection as imageStyles, fetched again; the second
                // style is appended after the first.
                global::Avalonia.Styling.Styles dynamicImageStyles = image.Styles;
                global::Avalonia.Styling.Style dynamicImageStyle = new global::Avalonia.Styling.Style {Selector = global::Avalonia.Styling.Selectors.Is(null, typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.DynamicImage))};
                ((global::Avalonia.Styling.StyleBase)dynamicImageStyle).Add(new global::Avalonia.Styling.Setter {Property = global::QuaneniaSoftware.UI.Avalonia.Controls.DynamicImage.DisabledOpacityProperty, Value = 0.4D});
                dynamicImageStyles.Add(dynamicImageStyle);
                // The parent is popped before EndInit, matching the order used for every child
                // here.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)image).EndInit();

                // The label sits in row 1, column 1, beside the icon, so both share the Star row.
                global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.TwoLineLabel label = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.TwoLineLabel();
                ((global::System.ComponentModel.ISupportInitialize)label).BeginInit();
                contentPanel.Children.Add(label);
                context.PushParent(label);
                label.Name = "label";
                context.AvaloniaNameScope.Register("label", label);
                label.SetValue(global::Avalonia.Controls.Grid.RowProperty, 1, global::Avalonia.Data.BindingPriority.Template);
                label.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 1, global::Avalonia.Data.BindingPriority.Template);
                // Same pattern as the icon margin: the target property is set, the extension
                // resolves, the target is cleared, then the result is applied.
                var labelMarginExtension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension("0.5+2,0,0,0");
                context.ProvideTargetProperty = global::Avalonia.Layout.Layoutable.MarginProperty;
                object labelMargin = labelMarginExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                ApplyTemplateValue(label, global::Avalonia.Layout.Layoutable.MarginProperty, labelMargin);
                label.SetValue(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.TwoLineLabel.HasPopupProperty, true, global::Avalonia.Data.BindingPriority.Template);
                // Label visibility follows the attached IsLabelVisible value on the templated
                // control. Hiding the label removes it from layout, but the Star column still
                // takes the remaining width.
                label.Bind(global::Avalonia.Visual.IsVisibleProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarControlService.IsLabelVisibleProperty).ProvideValue());
                // The displayed text comes from the button's LabelProperty.
                label.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.TwoLineLabel.TextProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.LabelProperty).ProvideValue());
                label.SetValue(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.TwoLineLabel.UseSingleLineProperty, true, global::Avalonia.Data.BindingPriority.Template);
                label.SetValue(global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, global::Avalonia.Layout.HorizontalAlignment.Left, global::Avalonia.Data.BindingPriority.Template);
                label.SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)label).EndInit();

                // The TextBlock goes in row 2, column 1, with text "Gg" and a theme font size.
                // Opacity is 0 and IsVisible is false, so Avalonia neither draws it nor gives it
                // layout space while those values hold; row 2 then measures to zero.
                global::Avalonia.Controls.TextBlock fauxLabel = new global::Avalonia.Controls.TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)fauxLabel).BeginInit();
                contentPanel.Children.Add(fauxLabel);
                context.PushParent(fauxLabel);
                fauxLabel.Name = "fauxLabel";
                context.AvaloniaNameScope.Register("fauxLabel", fauxLabel);
                fauxLabel.SetValue(global::Avalonia.Controls.Grid.RowProperty, 2, global::Avalonia.Data.BindingPriority.Template);
                fauxLabel.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 1, global::Avalonia.Data.BindingPriority.Template);
                fauxLabel.SetValue(global::Avalonia.Controls.TextBlock.TextProperty, "Gg", global::Avalonia.Data.BindingPriority.Template);
                // The font size is resolved through the context the same way as the margins, with
                // TextBlock.FontSizeProperty as the target.
                var fontSizeExtension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.FontSizeMedium);
                context.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.FontSizeProperty;
                object fontSize = fontSizeExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                ApplyTemplateValue(fauxLabel, global::Avalonia.Controls.TextBlock.FontSizeProperty, fontSize);
                fauxLabel.SetValue(global::Avalonia.Visual.OpacityProperty, 0d, global::Avalonia.Data.BindingPriority.Template);
                fauxLabel.SetValue(global::Avalonia.Visual.IsVisibleProperty, false, global::Avalonia.Data.BindingPriority.Template);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)fauxLabel).EndInit();

                // These pop the Grid and then the Border, closing the stack opened at the start,
                // before the root's EndInit.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)contentPanel).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)result).EndInit();
                return result;
            }

            /// <summary>
            /// The unsafe modifier is needed for the function pointer taken to
            /// BuildIndicatorDecorator below.
            /// </summary>
            public static unsafe object BuildOverflowButtonTheme(global::System.IServiceProvider serviceProvider)
            {
                var context = CreateContext(serviceProvider);
                global::Avalonia.Styling.ControlTheme theme = new global::Avalonia.Styling.ControlTheme();
                context.PushParent(theme);
                theme.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonGroupOverflowButton);
                // BasedOn is resolved now through the context. The theme inherits the base theme's
                // setters, and the setters added here apply on top of them.
                theme.BasedOn = (global::Avalonia.Styling.ControlTheme)new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ControlThemeExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ControlThemeKind.ButtonBar).ProvideValue(context);
                ((global::Avalonia.Styling.StyleBase)theme).Add(new global::Avalonia.Styling.Setter {Property = global::Avalonia.Layout.Layoutable.MinWidthProperty, Value = 24.0});

                // The setter is pushed before its value is resolved so the padding resource
                // extension sees the setter as its parent.
                global::Avalonia.Styling.Setter paddingSetter = new global::Avalonia.Styling.Setter();
                context.PushParent(paddingSetter);
                paddingSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty;
                paddingSetter.Value = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ButtonDropdownPadding).ProvideValue(context);
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)theme).Add(paddingSetter);

                // The popup indicator template is a DataTemplate nested inside a setter. Both are
                // pushed in turn, so the stack is theme, then setter, then template while the
                // content is assigned.
                global::Avalonia.Styling.Setter indicatorSetter = new global::Avalonia.Styling.Setter();
                context.PushParent(indicatorSetter);
                indicatorSetter.Property = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.PopupIndicatorTemplateProperty;
                global::Avalonia.Markup.Xaml.Templates.DataTemplate indicatorTemplate = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
                context.PushParent(indicatorTemplate);
                // The content is a deferred factory wrapping a pointer to BuildIndicatorDecorator
                // with the current context. BuildIndicatorDecorator runs when the template is
                // built, not when the theme is built.
                indicatorTemplate.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)&BuildIndicatorDecorator, context);
                context.PopParent();
                indicatorSetter.Value = indicatorTemplate;
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)theme).Add(indicatorSetter);
                // This final pop removes the theme, leaving the stack as it was when the context
                // was created.
                context.PopParent();
                return theme;
            }

            /// <summary>
            /// Applies an extension result at Template priority. A binding is attached with Bind,
            /// and anything else is stored with SetValue, so callers need not know which kind the
            /// extension returned.
            /// </summary>
            private static void ApplyTemplateValue(global::Avalonia.AvaloniaObject target, global::Avalonia.AvaloniaProperty property, object value)
            {
                // The IBinding check must come first. Passing a binding object to SetValue would
                // try to store the binding itself as the property value instead of binding to it.
                if (value is global::Avalonia.Data.IBinding binding)
                    target.Bind(property, binding);
                else
                    target.SetValue(property, value, global::Avalonia.Data.BindingPriority.Template);
            }
        }
    }
}
