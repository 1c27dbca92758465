/*
 * Builds Avalonia visual trees for ribbon tab rows: a Border-rooted template whose bindings read
 * RibbonTabItem properties, and a ControlTheme for RibbonTabRowToolBar. Build_116 ties the other
 * builders together. Its setters wrap Build_117 and Build_118 in template factories, so each
 * templated control gets a freshly built panel and presenter rather than shared instances. Every
 * builder receives the same service provider, which Build_115 also passes to a markup extension
 * when it computes a margin.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace CompiledAvaloniaXaml
{
    public partial class dw
    {
        private partial class XamlClosure_1 {
            /// <summary>
            /// Returns a Border that is visible only while the templated parent's IsSelected is
            /// true. Named parts are registered in a NameScope attached to the border, so the
            /// templated control can find PART_OverflowPresenter, PART_ItemsPresenter and
            /// PART_OverflowButton by name.
            /// </summary>
            public static object Build_115(IServiceProvider fx) {
                var border = new Border();
                var nameScope = new NameScope();
                NameScope.SetNameScope(border, nameScope);
                border.Name = "border";
                nameScope.Register("border", border);
                border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
                border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
                border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
                border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
                border.Bind(Visual.IsVisibleProperty, new TemplateBinding(RibbonTabItem.IsSelectedProperty));
                border.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));

                // Child order matters: the scrollable overflow presenter comes first and the
                // overflow button second.
                var stackPanel = new ConstrainedStackPanel();
                border.Child = stackPanel;

                var overflowPresenter = new ScrollableOverflowPresenter();
                stackPanel.Children.Add(overflowPresenter);
                overflowPresenter.Name = "PART_OverflowPresenter";
                nameScope.Register("PART_OverflowPresenter", overflowPresenter);
                // The value is set at Style priority, so a local value or a higher-priority
                // binding on the presenter overrides it.
                overflowPresenter.SetValue(ScrollableOverflowPresenter.UseInfiniteConstraintProperty, false, BindingPriority.Style);
                overflowPresenter.Bind(ThemeProperties.IsAnimationEnabledProperty, new TemplateBinding(ThemeProperties.IsAnimationEnabledProperty));

                var itemsPresenter = new ItemsPresenter();
                overflowPresenter.Child = itemsPresenter;
                itemsPresenter.Name = "PART_ItemsPresenter";
                nameScope.Register("PART_ItemsPresenter", itemsPresenter);
                // The panel comes from the templated parent's ItemsPanel, so whatever panel its
                // theme supplies ends up inside the scrollable presenter.
                itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty));

                var overflowButton = new RibbonTabItemOverflowButton();
                stackPanel.Children.Add(overflowButton);
                overflowButton.Name = "PART_OverflowButton";
                nameScope.Register("PART_OverflowButton", overflowButton);
                // The margin string is resolved through the extension using the builder's service
                // provider.
                var margin = new ScaledThicknessExtension("0.5+2,0.25+2,0,0.25+2").ProvideValue(fx);
                XamlDynamicSetters.jj(overflowButton, BindingPriority.Style, margin);
                // The button is shown only when the templated parent sets IsOverflowButtonVisible.
                overflowButton.Bind(Visual.IsVisibleProperty, new TemplateBinding(RibbonTabItem.IsOverflowButtonVisibleProperty));
                XamlDynamicSetters.kl(overflowButton, BindingPriority.Style, new TemplateBinding(RibbonTabItem.OverflowButtonToolTipProperty));
                // Forwards the root bar control so the button resolves the same one as its
                // templated parent.
                overflowButton.Bind(BarControlService.RootBarControlProperty, new TemplateBinding(BarControlService.RootBarControlProperty));

                return border;
            }

            public static object Build_116(IServiceProvider fx) {
                var theme = new ControlTheme() {
                    TargetType = typeof(RibbonTabRowToolBar)
                };
                // FuncTemplate defers Build_117 until a panel is requested, so each toolbar gets
                // its own RibbonTabRowToolBarPanel.
                theme.Setters.Add(new Setter(ItemsControl.ItemsPanelProperty, new FuncTemplate<Panel?>(() => Build_117(fx) as Panel)));
                // The templatedParent and scope arguments are ignored; Build_118 registers no
                // named parts.
                theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate((templatedParent, scope) => Build_118(fx) as Control)));
                return theme;
            }

            public static object Build_117(IServiceProvider fx) {
                var panel = new RibbonTabRowToolBarPanel();
                return panel;
            }

            /// <summary>
            /// The toolbar template is a single unnamed ItemsPresenter that forwards the ItemsPanel
            /// and the animation flag from the templated control.
            /// </summary>
            public static object Build_118(IServiceProvider fx) {
                var presenter = new ItemsPresenter();
                presenter.Bind(ThemeProperties.IsAnimationEnabledProperty, new TemplateBinding(ThemeProperties.IsAnimationEnabledProperty));
                presenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty));
                return presenter;
            }
        }
    }
}
