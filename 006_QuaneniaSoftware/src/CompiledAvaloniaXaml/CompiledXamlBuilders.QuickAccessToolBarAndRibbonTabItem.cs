/*
 * Builds the ribbon quick access toolbar's template tree and the ribbon tab item's control theme.
 * BuildRibbonQuickAccessToolBar creates a Border that holds an inline panel with an items
 * presenter, a customize button and an overflow button; that button's flyout holds a grid with a
 * scrollable overflow panel and a second customize button. The builders push each element that
 * gets children onto the context's parent stack and pop them in reverse order. BeginInit and
 * EndInit bracket each control's setup. BuildRibbonTabItemTheme adds setters to a ControlTheme and
 * defers the items panel to BuildRibbonTabItemPanel and the template to Build_115.
 */
using Avalonia;

namespace CompiledAvaloniaXaml
{
    public partial class CompiledXamlBuilders {
        private partial class BarMenuBuilders {
            /// <summary>
            /// Returns the Border root of the toolbar template. Most properties use
            /// TemplateBinding, so they follow the templated toolbar instead of holding fixed
            /// values. Fixed values use BindingPriority.Template, which in Avalonia ranks below
            /// local values, so a value set directly on a part still overrides them.
            /// </summary>
            public static object BuildRibbonQuickAccessToolBar(global::System.IServiceProvider serviceProvider) {
                var context = CreateContext(serviceProvider);
                // The Border is stored as the context's intermediate root before any child is
                // built. The same object is cast, filled in and returned at the end.
                context.IntermediateRoot = new global::Avalonia.Controls.Border();
                object root = context.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)(root)).BeginInit();
                var border = (global::Avalonia.Controls.Border)root;
                // This is the first of six PushParent calls in this method, each matched by a
                // PopParent at the end in reverse order. The stack is back at its starting depth
                // on return. Parts that get no children, such as the items presenter and the
                // customize buttons, are never pushed.
                context.PushParent(border);
                // These four template bindings pass the toolbar's Background, BorderBrush,
                // BorderThickness and Padding to the border, so the chrome follows whatever is set
                // on the toolbar.
                border.Bind(global::Avalonia.Controls.Border.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                border.Bind(global::Avalonia.Controls.Border.BorderBrushProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                border.Bind(global::Avalonia.Controls.Border.BorderThicknessProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                border.Bind(global::Avalonia.Controls.Decorator.PaddingProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());

                // Children are added in the order presenter, inline customize button, overflow
                // button, and that order is the panel's child order.
                var inlinePanel = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.OverflowingItemsControlInlinePanel();
                ((global::System.ComponentModel.ISupportInitialize)(inlinePanel)).BeginInit();
                border.Child = inlinePanel;
                context.PushParent(inlinePanel);

                var itemsPresenter = new global::Avalonia.Controls.Presenters.ItemsPresenter();
                ((global::System.ComponentModel.ISupportInitialize)(itemsPresenter)).BeginInit();
                inlinePanel.Children.Add(itemsPresenter);
                // The presenter itself is not a tab stop, so Tab does not stop on this container.
                itemsPresenter.SetValue(global::Avalonia.Input.InputElement.IsTabStopProperty, false, global::Avalonia.Data.BindingPriority.Template);
                // The presenter lays out items with whatever ItemsPanel the toolbar supplies.
                itemsPresenter.Bind(global::Avalonia.Controls.Presenters.ItemsPresenter.ItemsPanelProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ItemsControl.ItemsPanelProperty).ProvideValue());
                ((global::System.ComponentModel.ISupportInitialize)(itemsPresenter)).EndInit();

                var inlineCustomizeButton = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonQuickAccessToolBarCustomizeButton();
                ((global::System.ComponentModel.ISupportInitialize)(inlineCustomizeButton)).BeginInit();
                inlinePanel.Children.Add(inlineCustomizeButton);
                // The control's Name and its name-scope key are the same string, so it can be
                // looked up by that name in this template's name scope. The two must match if
                // either is changed.
                inlineCustomizeButton.Name = "PART_InlineCustomizeButton";
                context.AvaloniaNameScope.Register("PART_InlineCustomizeButton", inlineCustomizeButton);
                // A left-only margin of 2 units; top, right and bottom are zero.
                inlineCustomizeButton.SetValue(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Thickness(2, 0, 0, 0), global::Avalonia.Data.BindingPriority.Template);
                // The key tip comes from the toolbar's CustomizeButtonKeyTipText. The customize
                // button in the overflow flyout gets no key tip binding.
                inlineCustomizeButton.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.KeyTipTextProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonQuickAccessToolBar.CustomizeButtonKeyTipTextProperty).ProvideValue());
                // The overflow customize button further down binds to the same
                // IsCustomizeButtonVisible property, so both buttons show or hide together.
                inlineCustomizeButton.Bind(global::Avalonia.Visual.IsVisibleProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonQuickAccessToolBar.IsCustomizeButtonVisibleProperty).ProvideValue());
                // This button gets OverflowVisibilityMode.Never as an attached value, while the
                // overflow button below gets Always. The inline panel reads both values.
                inlineCustomizeButton.SetValue(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.OverflowingItemsControlInlinePanel.OverflowVisibilityModeProperty, global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.OverflowVisibilityMode.Never, global::Avalonia.Data.BindingPriority.Template);
                inlineCustomizeButton.Bind(global::Avalonia.Controls.ToolTip.TipProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonQuickAccessToolBar.CustomizeButtonToolTipProperty).ProvideValue());
                // This binding and the next two pass IsInWindowTitleBar, RootBarControl and
                // IsActive from the toolbar to the button. The overflow button repeats the same
                // three bindings.
                inlineCustomizeButton.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarControlService.IsInWindowTitleBarProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonQuickAccessToolBar.IsInWindowTitleBarProperty).ProvideValue());
                inlineCustomizeButton.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarControlService.RootBarControlProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarControlService.RootBarControlProperty).ProvideValue());
                inlineCustomizeButton.Bind(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsActiveProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsActiveProperty).ProvideValue());
                ((global::System.ComponentModel.ISupportInitialize)(inlineCustomizeButton)).EndInit();

                // The overflow button is pushed as a parent because its flyout and all the
                // flyout's content are built beneath it.
                var inlineOverflowButton = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonQuickAccessToolBarOverflowButton();
                ((global::System.ComponentModel.ISupportInitialize)(inlineOverflowButton)).BeginInit();
                inlinePanel.Children.Add(inlineOverflowButton);
                context.PushParent(inlineOverflowButton);
                inlineOverflowButton.Name = "PART_InlineOverflowButton";
                context.AvaloniaNameScope.Register("PART_InlineOverflowButton", inlineOverflowButton);
                inlineOverflowButton.SetValue(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Thickness(2, 0, 0, 0), global::Avalonia.Data.BindingPriority.Template);
                inlineOverflowButton.SetValue(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.OverflowingItemsControlInlinePanel.OverflowVisibilityModeProperty, global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.OverflowVisibilityMode.Always, global::Avalonia.Data.BindingPriority.Template);
                inlineOverflowButton.Bind(global::Avalonia.Controls.ToolTip.TipProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonQuickAccessToolBar.OverflowButtonToolTipProperty).ProvideValue());
                inlineOverflowButton.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarControlService.IsInWindowTitleBarProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonQuickAccessToolBar.IsInWindowTitleBarProperty).ProvideValue());
                inlineOverflowButton.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarControlService.RootBarControlProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarControlService.RootBarControlProperty).ProvideValue());
                inlineOverflowButton.Bind(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsActiveProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsActiveProperty).ProvideValue());

                // The flyout is built while the overflow button is the current parent. It is
                // attached to the button's Flyout property only after its whole content is
                // finished and it has been popped.
                var flyout = new global::Avalonia.Controls.Flyout();
                context.PushParent(flyout);
                // ProvideTargetProperty names OverlayDismissEventPassThrough only for the
                // ShouldProvideOption call and is reset to null right after, so later ProvideValue
                // calls do not see a stale target. The result of the Desktop form-factor check is
                // the value stored on the flyout.
                context.ProvideTargetProperty = global::Avalonia.Controls.Primitives.PopupFlyoutBase.OverlayDismissEventPassThroughProperty;
                var overlayDismissEventPassThrough = global::Avalonia.Markup.Xaml.MarkupExtensions.OnFormFactorExtension.ShouldProvideOption(context, global::Avalonia.Platform.FormFactorType.Desktop);
                context.ProvideTargetProperty = null;
                flyout.SetValue(global::Avalonia.Controls.Primitives.PopupFlyoutBase.OverlayDismissEventPassThroughProperty, overlayDismissEventPassThrough, global::Avalonia.Data.BindingPriority.Template);

                // The keyboard navigation container is the flyout's content, and the grid is its
                // single child.
                var navigationContainer = new global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.CustomKeyboardNavigationContainer();
                ((global::System.ComponentModel.ISupportInitialize)(navigationContainer)).BeginInit();
                flyout.Content = navigationContainer;
                context.PushParent(navigationContainer);

                var grid = new global::Avalonia.Controls.Grid();
                ((global::System.ComponentModel.ISupportInitialize)(grid)).BeginInit();
                navigationContainer.Child = grid;
                context.PushParent(grid);
                // There are two columns: a star column that takes the remaining width and an Auto
                // column sized to its content. The capacity of 2 matches the two Add calls. The
                // overflow presenter sets no Grid.Column, so it stays in column 0, and the
                // customize button is placed in column 1.
                var columnDefinitions = new global::Avalonia.Controls.ColumnDefinitions();
                columnDefinitions.Capacity = 2;
                columnDefinitions.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(1, global::Avalonia.Controls.GridUnitType.Star)));
                columnDefinitions.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0, global::Avalonia.Controls.GridUnitType.Auto)));
                grid.ColumnDefinitions = columnDefinitions;
                // A uniform margin of 2 units on all four sides.
                grid.SetValue(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Thickness(2, 2, 2, 2), global::Avalonia.Data.BindingPriority.Template);
                // The grid can take focus but is not a tab stop, and its FocusAdorner is null, so
                // no focus visual is drawn when it is focused.
                grid.SetValue(global::Avalonia.Input.InputElement.FocusableProperty, true, global::Avalonia.Data.BindingPriority.Template);
                grid.SetValue(global::Avalonia.Controls.Control.FocusAdornerProperty, (global::Avalonia.Controls.ITemplate<global::Avalonia.Controls.Control>)null, global::Avalonia.Data.BindingPriority.Template);
                grid.SetValue(global::Avalonia.Input.KeyboardNavigation.IsTabStopProperty, false, global::Avalonia.Data.BindingPriority.Template);
                // The theme resource extension can return either a binding or a plain value. A
                // binding is applied with Bind. Any other result is cast to IBrush: null passes
                // through, but a non-brush object throws InvalidCastException.
                var foregroundResource = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.Brush);
                context.ProvideTargetProperty = global::Avalonia.Controls.Documents.TextElement.ForegroundProperty;
                var foreground = foregroundResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                if (foreground is global::Avalonia.Data.IBinding foregroundBinding)
                    grid.Bind(global::Avalonia.Controls.Documents.TextElement.ForegroundProperty, foregroundBinding);
                else
                    grid.SetValue(global::Avalonia.Controls.Documents.TextElement.ForegroundProperty, (global::Avalonia.Media.IBrush)foreground, global::Avalonia.Data.BindingPriority.Template);

                // The presenter holds the overflow panel, and its IsAnimationEnabled follows the
                // toolbar's value. It is not pushed as a parent even though it gets a child.
                var overflowPresenter = new global::QuaneniaSoftware.UI.Avalonia.Controls.ScrollableOverflowPresenter();
                ((global::System.ComponentModel.ISupportInitialize)(overflowPresenter)).BeginInit();
                grid.Children.Add(overflowPresenter);
                overflowPresenter.Bind(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsAnimationEnabledProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsAnimationEnabledProperty).ProvideValue());
                var overflowPanel = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonQuickAccessToolBarOverflowPanel();
                ((global::System.ComponentModel.ISupportInitialize)(overflowPanel)).BeginInit();
                overflowPresenter.Child = overflowPanel;
                // The overflow panel is named and registered under the same key as its Name, like
                // the other parts.
                overflowPanel.Name = "PART_OverflowPanel";
                context.AvaloniaNameScope.Register("PART_OverflowPanel", overflowPanel);
                ((global::System.ComponentModel.ISupportInitialize)(overflowPanel)).EndInit();
                ((global::System.ComponentModel.ISupportInitialize)(overflowPresenter)).EndInit();

                // This second customize button lives inside the flyout. It shares only the
                // visibility and tooltip bindings with the inline one; it has no key tip, overflow
                // mode, title bar, root bar or IsActive bindings.
                var overflowCustomizeButton = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonQuickAccessToolBarCustomizeButton();
                ((global::System.ComponentModel.ISupportInitialize)(overflowCustomizeButton)).BeginInit();
                grid.Children.Add(overflowCustomizeButton);
                overflowCustomizeButton.Name = "PART_OverflowCustomizeButton";
                context.AvaloniaNameScope.Register("PART_OverflowCustomizeButton", overflowCustomizeButton);
                overflowCustomizeButton.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 1, global::Avalonia.Data.BindingPriority.Template);
                overflowCustomizeButton.SetValue(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Thickness(2, 0, 0, 0), global::Avalonia.Data.BindingPriority.Template);
                overflowCustomizeButton.Bind(global::Avalonia.Visual.IsVisibleProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonQuickAccessToolBar.IsCustomizeButtonVisibleProperty).ProvideValue());
                overflowCustomizeButton.Bind(global::Avalonia.Controls.ToolTip.TipProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonQuickAccessToolBar.CustomizeButtonToolTipProperty).ProvideValue());
                ((global::System.ComponentModel.ISupportInitialize)(overflowCustomizeButton)).EndInit();

                // These pops unwind grid, navigation container and flyout, in that order. Each
                // EndInit runs only after that control's children are complete.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(grid)).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(navigationContainer)).EndInit();
                context.PopParent();
                // The flyout is assigned only after it is fully built and popped off the stack, so
                // the button never holds a half-built flyout.
                inlineOverflowButton.SetValue(global::Avalonia.Controls.Button.FlyoutProperty, flyout, global::Avalonia.Data.BindingPriority.Template);
                // The remaining pops unwind the overflow button, inline panel and border, and the
                // root's EndInit runs last.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(inlineOverflowButton)).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(inlinePanel)).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(root)).EndInit();
                // The caller receives the Border, with every named part registered in the
                // context's name scope.
                return root;
            }
            /// <summary>
            /// The method is unsafe because it passes the addresses of static builder methods as
            /// function pointers. It returns a ControlTheme for RibbonTabItem made of a background
            /// setter, an items panel setter, a template setter and one nested style.
            /// </summary>
            public static unsafe object BuildRibbonTabItemTheme(global::System.IServiceProvider serviceProvider) {
                var context = CreateContext(serviceProvider);
                var theme = new global::Avalonia.Styling.ControlTheme();
                context.PushParent(theme);
                theme.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonTabItem);
                // The background brush is built from a packed color value and is immutable, so one
                // instance can be shared by every tab item the theme is applied to.
                theme.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty, Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215u)
                } );
                // The ItemsPanelTemplate gets a deferred factory that points at
                // BuildRibbonTabItemPanel and captures this context. The panel is created through
                // that factory each time the template is used, not here.
                theme.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Controls.ItemsControl.ItemsPanelProperty, Value = new global::Avalonia.Markup.Xaml.Templates.ItemsPanelTemplate() { Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)(&BuildRibbonTabItemPanel), context)
                }
                } );

                // The template setter and its ControlTemplate are pushed while they are built, so
                // the deferred factory for Build_115 captures a context whose parents include
                // them. Both are popped before the setter is added to the theme.
                var templateSetter = new global::Avalonia.Styling.Setter();
                context.PushParent(templateSetter);
                templateSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
                var template = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
                context.PushParent(template);
                template.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)(&Build_115), context);
                context.PopParent();
                templateSetter.Value = template;
                context.PopParent();
                theme.Add(templateSetter);

                // Read inside out, the selector matches the nesting parent only when its
                // GroupLabelMode equals Always. It then goes into that parent's template and picks
                // a RibbonTabItemOverflowButton named PART_OverflowButton. Only such buttons get
                // the setters below.
                var overflowButtonStyle = new global::Avalonia.Styling.Style();
                context.PushParent(overflowButtonStyle);
                overflowButtonStyle.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.PropertyEquals(global::Avalonia.Styling.Selectors.Nesting(null), global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonTabItem.GroupLabelModeProperty, global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGroupLabelMode.Always)), typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonTabItemOverflowButton)), "PART_OverflowButton");
                var minHeightSetter = new global::Avalonia.Styling.Setter();
                context.PushParent(minHeightSetter);
                minHeightSetter.Property = global::Avalonia.Layout.Layoutable.MinHeightProperty;
                // The expression string is passed to ScaledDoubleExtension as it stands. The
                // target property comes from XamlIlHelpers.ic() for this one ProvideValue call and
                // is reset to null afterwards.
                var minHeight = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledDoubleExtension("1.5+32");
                context.ProvideTargetProperty = XamlIlHelpers.ic();
                var minHeightValue = minHeight.ProvideValue(context);
                context.ProvideTargetProperty = null;
                minHeightSetter.Value = minHeightValue;
                context.PopParent();
                overflowButtonStyle.Add(minHeightSetter);
                // Under the same condition, the overflow button is aligned to the top instead of
                // being stretched or centered.
                overflowButtonStyle.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, Value = global::Avalonia.Layout.VerticalAlignment.Top
                } );
                context.PopParent();
                theme.Add(overflowButtonStyle);
                // This pops the theme, the last parent pushed in this method, so the stack is back
                // at its starting depth before the theme is returned.
                context.PopParent();
                return theme;
            }
            /// <summary>
            /// Creates a RibbonTabItemPanel with no properties set, brackets it with BeginInit and
            /// EndInit, and returns it. It is reached through the ItemsPanelTemplate factory, so
            /// each call gives a new panel instance.
            /// </summary>
            public static object BuildRibbonTabItemPanel(global::System.IServiceProvider serviceProvider) {
                var context = CreateContext(serviceProvider);
                context.IntermediateRoot = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonTabItemPanel();
                object panel = context.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)(panel)).BeginInit();
                ((global::System.ComponentModel.ISupportInitialize)(panel)).EndInit();
                return panel;
            }
        }
    }
}
