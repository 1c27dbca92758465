/*
 * Builds Avalonia objects in code for bar menus and ribbon buttons: a three-dot indicator
 * decorator and two control themes derived from the ribbon button theme. Every builder passes its
 * service provider to markup extensions that resolve scaled sizes, glyph templates and the base
 * theme. SetMarkupValue applies an extension result to a property, either binding it or storing
 * it. Each control is wrapped in BeginInit/EndInit, and children finish initialization before
 * their parent. The customize button theme's template hands content creation to BuildPopupPanel.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;

public partial class CompiledXamlBuilders
{
    private partial class BarMenuBuilders
    {
        public static object BuildIndicatorDecorator(IServiceProvider serviceProvider)
        {
            // Decorator
            var decorator = new Decorator();
            ((ISupportInitialize)decorator).BeginInit();
            // A scaled extension result may be a binding rather than a number, so it goes through
            // SetMarkupValue instead of a direct assignment.
            SetMarkupValue(decorator, Layoutable.MarginProperty,
                new ScaledThicknessExtension("0.25").ProvideValue(serviceProvider));
            // The fixed minimums keep the indicator at least 16 by 16 even when the scaled dots
            // and spacing come out smaller.
            decorator.MinWidth = 16d;
            decorator.MinHeight = 16d;

            // Decorator.Child
            var panel = new StackPanel();
            ((ISupportInitialize)panel).BeginInit();
            // The panel is attached while it is still initializing, and its EndInit runs before
            // the decorator's.
            decorator.Child = panel;
            panel.HorizontalAlignment = HorizontalAlignment.Center;
            panel.Orientation = Orientation.Horizontal;
            SetMarkupValue(panel, StackPanel.SpacingProperty,
                new ScaledDoubleExtension("0.25+2").ProvideValue(serviceProvider));
            panel.UseLayoutRounding = true;
            panel.VerticalAlignment = VerticalAlignment.Center;

            // StackPanel.Children
            Ellipse CreateDot()
            {
                // This local function creates a new ellipse on each call because a control can
                // have only one parent.
                var ellipse = new Ellipse();
                ((ISupportInitialize)ellipse).BeginInit();
                SetMarkupValue(ellipse, Layoutable.WidthProperty,
                    new ScaledDoubleExtension("0.25+1").ProvideValue(serviceProvider));
                SetMarkupValue(ellipse, Layoutable.HeightProperty,
                    new ScaledDoubleExtension("0.25+1").ProvideValue(serviceProvider));
                // Fill follows the ellipse's own Foreground value, so the dots take on the host's
                // text color and change with it.
                ellipse.Bind(Shape.FillProperty, ellipse.GetObservable(TextElement.ForegroundProperty));
                ((ISupportInitialize)ellipse).EndInit();
                return ellipse;
            }

            // The three calls give three separate dots, laid out horizontally with the scaled
            // spacing.
            panel.Children.Add(CreateDot());
            panel.Children.Add(CreateDot());
            panel.Children.Add(CreateDot());

            ((ISupportInitialize)panel).EndInit();
            ((ISupportInitialize)decorator).EndInit();
            return decorator;
        }

        public static object BuildRibbonOptionsButtonTheme(IServiceProvider serviceProvider)
        {
            // ControlTheme
            var theme = new ControlTheme();
            theme.TargetType = typeof(RibbonOptionsButton);
            // BasedOn brings in every setter from the ribbon button theme. Only padding and the
            // popup indicator glyph are changed here.
            theme.BasedOn = (ControlTheme)new ControlThemeExtension(ControlThemeKind.RibbonButtonTheme)
                .ProvideValue(serviceProvider);

            // ControlTheme.Setters
            theme.Setters.Add(new Setter
            {
                Property = TemplatedControl.PaddingProperty,
                Value = new ScaledThicknessExtension("0.75").ProvideValue(serviceProvider),
            });
            theme.Setters.Add(new Setter
            {
                Property = BarPopupButtonBase.PopupIndicatorTemplateProperty,
                Value = new GlyphTemplateExtension(GlyphTemplateKind.RibbonOptionsButtonPopupIndicator)
                    .ProvideValue(serviceProvider),
            });
            return theme;
        }

        /// <summary>
        /// This theme matches the options theme, but adds a 28 by 28 minimum size and its own glyph
        /// and control template.
        /// </summary>
        public static object BuildRibbonCustomizeButtonTheme(IServiceProvider serviceProvider)
        {
            // ControlTheme
            var theme = new ControlTheme();
            theme.TargetType = typeof(RibbonQuickAccessToolBarCustomizeButton);
            theme.BasedOn = (ControlTheme)new ControlThemeExtension(ControlThemeKind.RibbonButtonTheme)
                .ProvideValue(serviceProvider);

            // ControlTheme.Setters
            theme.Setters.Add(new Setter
            {
                Property = Layoutable.MinHeightProperty,
                Value = 28d,
            });
            theme.Setters.Add(new Setter
            {
                Property = Layoutable.MinWidthProperty,
                Value = 28d,
            });
            theme.Setters.Add(new Setter
            {
                Property = TemplatedControl.PaddingProperty,
                Value = new ScaledThicknessExtension("0.75").ProvideValue(serviceProvider),
            });
            theme.Setters.Add(new Setter
            {
                Property = BarPopupButtonBase.PopupIndicatorTemplateProperty,
                Value = new GlyphTemplateExtension(GlyphTemplateKind.RibbonQuickAccessToolBarCustomizeButtonPopupIndicator)
                    .ProvideValue(serviceProvider),
            });

            // ControlTemplate
            var template = new ControlTemplate();
            // The template content is not built here. Each time the template is applied, the
            // deferred factory calls BuildPopupPanel with the same service provider, so each
            // templated control gets its own tree.
            template.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(BuildPopupPanel, serviceProvider);
            theme.Setters.Add(new Setter
            {
                Property = TemplatedControl.TemplateProperty,
                Value = template,
            });
            return theme;
        }

        /// <summary>
        /// A BindingBase is attached with Bind so that it tracks its source. Any other value,
        /// including null, is stored as a local value with SetValue.
        /// </summary>
        private static void SetMarkupValue(AvaloniaObject target, AvaloniaProperty property, object value)
        {
            if (value is BindingBase binding)
                target.Bind(property, binding);
            else
                target.SetValue(property, value);
        }
    }
}
