/*
 * Builds Avalonia visuals and themes in code rather than from markup. BuildShadowChrome assembles
 * a screen tip layout: a ShadowChrome holds a Border, which holds a four-row Grid for the header,
 * the content, a hidden separator line and the footer, and nearly all of it is fed by template
 * bindings from the templated control. BuildToolBarTheme returns a ControlTheme for
 * StandaloneToolBar whose brushes and corner radius come from theme resources. Its items panel and
 * control template are not built at once; they store pointers to BuildToolBarPanel and Build_123,
 * which the runtime helper calls later with a service provider.
 */
using System;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;

public partial class CompiledXamlBuilders
{
    private partial class BarMenuBuilders
    {
        /// <summary>
        /// Each element is opened with BeginInit, attached to its parent and configured, then the
        /// elements are closed child-first (presenters, then grid, border and chrome), in reverse
        /// of the order they were opened.
        /// </summary>
        public static object BuildShadowChrome(IServiceProvider serviceProvider)
        {
            // The name scope may be missing. The Register calls use ?. so parts still get their
            // Name property but are then not registered in any scope.
            var nameScope = (INameScope)serviceProvider.GetService(typeof(INameScope));

            var chrome = new ShadowChrome();
            chrome.BeginInit();
            // A Self() path, so the chrome's margin follows its own ShadowThickness rather than a
            // value on the templated control.
            var marginBinding = new CompiledBindingExtension(
                new CompiledBindingPathBuilder()
                    .Self()
                    .Property(ShadowChrome.ShadowThicknessProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                    .Build());
            chrome.Bind((AvaloniaProperty)Layoutable.MarginProperty, marginBinding.ProvideValue(serviceProvider));

            var border = new Border();
            border.BeginInit();
            chrome.Child = border;
            // The border takes its background, brush, thickness, corner radius and padding from
            // the templated control, so the look is set on the control or its theme rather than
            // here.
            border.Bind((AvaloniaProperty)Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
            border.Bind((AvaloniaProperty)Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
            border.Bind((AvaloniaProperty)Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
            border.Bind((AvaloniaProperty)Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
            border.Bind((AvaloniaProperty)Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

            var grid = new Grid();
            grid.BeginInit();
            border.Child = grid;
            // Row 0 auto-sizes the header, row 1 takes the remaining height for the content, and
            // rows 2 and 3 auto-size the separator and the footer. The header presenter sets no
            // Grid.Row, so it falls into row 0 by default.
            grid.RowDefinitions = new RowDefinitions("Auto,*,Auto,Auto");

            var headerPresenter = new ContentPresenter();
            headerPresenter.BeginInit();
            grid.Children.Add(headerPresenter);
            headerPresenter.Name = "headerPresenter";
            nameScope?.Register("headerPresenter", headerPresenter);
            headerPresenter.Bind((AvaloniaProperty)ContentPresenter.ContentProperty, new TemplateBinding(ScreenTip.HeaderProperty).ProvideValue());
            headerPresenter.Bind((AvaloniaProperty)ContentPresenter.ContentTemplateProperty, new TemplateBinding(ScreenTip.HeaderTemplateProperty).ProvideValue());
            // String headers wrap inside the available width instead of widening the tip; the
            // content and footer presenters do the same.
            headerPresenter.SetValue(ContentPresenter.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
            headerPresenter.EndInit();

            var contentPresenter = new ContentPresenter();
            contentPresenter.BeginInit();
            grid.Children.Add(contentPresenter);
            contentPresenter.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
            contentPresenter.Bind((AvaloniaProperty)ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
            contentPresenter.Bind((AvaloniaProperty)ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty).ProvideValue());
            // The control's content alignment values become the presenter's own alignment inside
            // row 1.
            contentPresenter.Bind((AvaloniaProperty)Layoutable.HorizontalAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty).ProvideValue());
            contentPresenter.Bind((AvaloniaProperty)Layoutable.VerticalAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty).ProvideValue());
            contentPresenter.SetValue(ContentPresenter.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
            contentPresenter.EndInit();

            var footerSeparator = new Rectangle();
            footerSeparator.BeginInit();
            grid.Children.Add(footerSeparator);
            footerSeparator.Name = "footerSeparator";
            nameScope?.Register("footerSeparator", footerSeparator);
            footerSeparator.SetValue(Grid.RowProperty, 2, BindingPriority.Template);
            footerSeparator.SetValue(Layoutable.MarginProperty, new Thickness(-3d, 6d, -3d, 3d), BindingPriority.Template);
            footerSeparator.SetValue(Layoutable.HeightProperty, 1d, BindingPriority.Template);
            // Hidden from the start; nothing in this method turns it on. It is registered under
            // its name, like the header presenter.
            footerSeparator.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            // The theme resource can come back either as a binding, which is bound so the fill
            // follows it, or as a plain value, which is set at Template priority.
            object fill = new ThemeResourceExtension(ThemeResourceKind.TextControlPlaceholderBrush).ProvideValue(serviceProvider);
            if (fill is BindingBase fillBinding)
            {
                footerSeparator.Bind(Shape.FillProperty, fillBinding);
            }
            else
            {
                footerSeparator.SetValue(Shape.FillProperty, fill, BindingPriority.Template);
            }
            footerSeparator.EndInit();

            var footerPresenter = new ContentPresenter();
            footerPresenter.BeginInit();
            grid.Children.Add(footerPresenter);
            footerPresenter.SetValue(Grid.RowProperty, 3, BindingPriority.Template);
            footerPresenter.Bind((AvaloniaProperty)ContentPresenter.ContentProperty, new TemplateBinding(ScreenTip.FooterProperty).ProvideValue());
            footerPresenter.Bind((AvaloniaProperty)ContentPresenter.ContentTemplateProperty, new TemplateBinding(ScreenTip.FooterTemplateProperty).ProvideValue());
            footerPresenter.SetValue(ContentPresenter.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
            footerPresenter.EndInit();

            grid.EndInit();
            border.EndInit();
            chrome.EndInit();
            return chrome;
        }

        /// <summary>
        /// Marked unsafe because it takes function pointers to static builder methods for the
        /// deferred templates.
        /// </summary>
        public static unsafe object BuildToolBarTheme(IServiceProvider serviceProvider)
        {
            var theme = new ControlTheme { TargetType = typeof(StandaloneToolBar) };

            theme.Add(new Setter(TemplatedControl.BackgroundProperty,
                new ThemeResourceExtension(ThemeResourceKind.StandaloneToolBarBackgroundBrush).ProvideValue(serviceProvider)));
            theme.Add(new Setter(TemplatedControl.BorderBrushProperty,
                new ThemeResourceExtension(ThemeResourceKind.StandaloneToolBarBorderBrush).ProvideValue(serviceProvider)));
            // The only fixed appearance value in the theme; background, brush and corner radius
            // come from theme resources.
            theme.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1d, 1d, 1d, 1d)));
            theme.Add(new Setter(TemplatedControl.CornerRadiusProperty,
                new ThemeResourceExtension(ThemeResourceKind.StandaloneToolBarCornerRadius).ProvideValue(serviceProvider)));
            // Together with IsTabStop false, this keeps the bar itself out of focus and Tab
            // navigation.
            theme.Add(new Setter(InputElement.FocusableProperty, false));
            theme.Add(new Setter(InputElement.IsTabStopProperty, false));
            // Stores a pointer to BuildToolBarPanel, so a new panel is created each time the
            // template is used rather than once here.
            theme.Add(new Setter(ItemsControl.ItemsPanelProperty, new ItemsPanelTemplate
            {
                Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>(
                    (nint)(delegate*<IServiceProvider, object>)&BuildToolBarPanel, serviceProvider)
            }));
            theme.Add(new Setter(StandaloneToolBar.OverflowButtonToolTipProperty,
                new SRExtension(SRName.UIStandaloneToolBarOverflowButtonText).ProvideValue()));
            theme.Add(new Setter(TemplatedControl.PaddingProperty,
                new ScaledThicknessExtension("0.5").ProvideValue(serviceProvider)));
            // The control template is likewise deferred to Build_123 and built only when a toolbar
            // applies it.
            theme.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
            {
                Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>(
                    (nint)(delegate*<IServiceProvider, object>)&Build_123, serviceProvider)
            }));

            // Matches the toolbar itself only while HasShadow equals true. Turning clipping off
            // lets anything drawn outside the bar's bounds stay visible.
            var shadowStyle = new Style
            {
                Selector = Selectors.PropertyEquals(Selectors.Nesting(null), StandaloneToolBar.HasShadowProperty, true)
            };
            shadowStyle.Add(new Setter(Visual.ClipToBoundsProperty, false));

            // Matches a ShadowChrome named "shadow" inside the toolbar's template. Because it is
            // nested in shadowStyle, elevation 3 applies only while HasShadow is true.
            var shadowChromeStyle = new Style
            {
                Selector = Selectors.Name(
                    Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(ShadowChrome)),
                    "shadow")
            };
            shadowChromeStyle.Add(new Setter(ShadowChrome.ElevationProperty, 3));

            shadowStyle.Add((IStyle)shadowChromeStyle);
            theme.Add((IStyle)shadowStyle);

            return theme;
        }

        /// <summary>
        /// Called through the items panel template. Each call returns a new panel with no settings,
        /// so no two toolbars share a panel instance.
        /// </summary>
        public static object BuildToolBarPanel(IServiceProvider serviceProvider)
        {
            var panel = new StandaloneToolBarPanel();
            panel.BeginInit();
            panel.EndInit();
            return panel;
        }
    }
}
